/*
 * Activates each frame in which the current level has earned at least one star.
 */
namespace BugAcademy
{
	public class ProgressActivator : Activator
	{
		void Update()
		{
			Activate(LevelProgress.currentLevelProgress.stars > 0);
		}
	}
}
