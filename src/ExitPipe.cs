namespace BugAcademy
{
	/// <summary>
	/// Base of the pipes the player leaves a hub through; the subclasses add the spawn point.
	/// </summary>
	public class ExitPipe : MyMonoBehaviour
	{
	}
}
