/*
 * Activates while the fire's strength is at least threshold, calling Activate only when that
 * result changes.
 */
namespace BugAcademy
{
	public class FireActivator : Activator
	{
		public Fire fire;
		public float threshold;

		bool oldActivated;

		void Update()
		{
			if (fire != null)
			{
				bool active = fire.strength >= threshold;
				if (active != oldActivated)
				{
					Activate(active);
					oldActivated = active;
				}
			}
		}
	}
}
