/*
 * Sums strength over all listed fires and activates while the total is at most count. Because
 * lastActive starts as null, the first frame always sends a call, and later frames send one only
 * on change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class FireCountActivator : Activator
	{
		public List<Fire> fires;
		public float count;

		[HideInInspector]
		public float activeFiresCount;

		bool? lastActive = null;

		void Update()
		{
			activeFiresCount = 0;
			foreach (Fire fire in fires)
			{
				activeFiresCount += fire.strength;
			}

			bool active = activeFiresCount <= count;
			if (lastActive == null || active != lastActive.Value)
			{
				Activate(active);
				lastActive = active;
			}
		}
	}
}
