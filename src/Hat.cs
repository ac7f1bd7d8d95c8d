namespace BugAcademy
{
	/// <summary>
	/// One hat model; a HatPlacer shows the hat whose hatId is chosen.
	/// </summary>
	public class Hat : MyMonoBehaviour
	{
		public enum HatId
		{
			None = 0,
			Graduation = 1,
			Crown = 2,
			TopHat = 3,
			Cowboy = 4,
			Party = 5,
			Viking = 6,
		}

		public HatId hatId;
	}
}
