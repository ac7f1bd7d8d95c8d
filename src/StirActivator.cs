/*
 * Activates while the stir area's total stir is at least threshold, calling Activate only when
 * that result changes.
 */
namespace BugAcademy
{
	public class StirActivator : Activator
	{
		public StirArea stirArea;
		public float threshold;

		bool oldActivated;

		void Update()
		{
			if (stirArea != null)
			{
				bool active = stirArea.totalStir >= threshold;
				if (active != oldActivated)
				{
					Activate(active);
					oldActivated = active;
				}
			}
		}
	}
}
