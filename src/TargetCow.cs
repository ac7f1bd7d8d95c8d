namespace BugAcademy
{
	/// <summary>
	/// A cow to be delivered into a TargetCowArea, which destroys it through its dynamic object.
	/// </summary>
	public class TargetCow : MyMonoBehaviour
	{
		public DynamicObject dynamicObject;

		private void Awake()
		{
			if (dynamicObject == null)
			{
				dynamicObject = GetComponentInParent<DynamicObject>();
			}
		}
	}
}
