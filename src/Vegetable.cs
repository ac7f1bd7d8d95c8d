namespace BugAcademy
{
	/// <summary>
	/// Soup ingredient: fill (0 to 1) is what is left of it; a SoupArea drains it and destroys it
	/// once it is nearly empty.
	/// </summary>
	public class Vegetable : DynamicObject
	{
		public float fill = 1;
	}
}
