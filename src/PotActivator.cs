/*
 * Activates while the pot's water level is at least threshold, calling Activate only when that
 * result changes.
 */
namespace BugAcademy
{
	public class PotActivator : Activator
	{
		public PotArea pot;
		public float threshold;

		bool oldActivated;

		void Update()
		{
			if (pot != null)
			{
				bool active = pot.waterLevel >= threshold;
				if (active != oldActivated)
				{
					Activate(active);
					oldActivated = active;
				}
			}
		}
	}
}
