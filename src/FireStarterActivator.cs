/*
 * Every interval seconds, up to count rounds, sets one randomly chosen fire with zero strength to
 * full strength. It activates once all rounds have run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public class FireStarterActivator : Activator
	{
		public List<Fire> fires;
		public int count;
		public float interval;
		float time;

		int index = 0;

		void Update()
		{
			if (index < count)
			{
				if (Time.time - time > interval)
				{
					List<Fire> cold = new List<Fire>();
					foreach (Fire fire in fires)
					{
						if (fire.strength == 0f)
						{
							cold.Add(fire);
						}
					}

					// A round with no cold fire still counts toward count.
					if (cold.Count > 0)
					{
						cold[Random.Range(0, cold.Count)].strength = 1.0f;
					}

					index ++;
					time = Time.time;
				}
			}
			Activate(index >= count);
		}
	}
}
