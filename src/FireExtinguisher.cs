using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// A mosquito's spray: every frame it lowers what it reaches (fires, pots) by strength per
	/// second. While ignoreFireCount is above zero it leaves fires alone.
	/// </summary>
	public class FireExtinguisher : MyMonoBehaviour
	{
		public float strength = 1;
		[HideInInspector]
		public int ignoreFireCount;

		/// <summary>
		/// Targets reached and how many of their colliders are inside the spray.
		/// </summary>
		private Dictionary<IExtinguish, int> targets = new Dictionary<IExtinguish, int>();

		private void OnTriggerEnter(Collider other)
		{
			IExtinguish target = other.GetComponentInParent<IExtinguish>();
			if (target != null)
			{
				int count;
				targets.TryGetValue(target, out count);
				targets[target] = count + 1;
			}
		}

		private void OnTriggerExit(Collider other)
		{
			IExtinguish target = other.GetComponentInParent<IExtinguish>();
			int count;
			if (target != null && targets.TryGetValue(target, out count))
			{
				if (count > 1)
				{
					targets[target] = count - 1;
				}
				else
				{
					targets.Remove(target);
				}
			}
		}

		/// <summary>
		/// Exits are not reported while the spray is off, so it starts empty each time it is on.
		/// </summary>
		private void OnDisable()
		{
			targets.Clear();
		}

		private void Update()
		{
			foreach (IExtinguish target in new List<IExtinguish>(targets.Keys))
			{
				if (target is Object targetObject && targetObject == null)
				{
					targets.Remove(target);
				}
				else if (!(target is Fire) || ignoreFireCount <= 0)
				{
					target.Extinguish(strength * Time.deltaTime);
				}
			}
		}
	}
}
