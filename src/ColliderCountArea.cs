using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Counts the solid (non-trigger) colliders inside the area.
	/// </summary>
	public class ColliderCountArea : Area
	{
		private List<Collider> colliders = new List<Collider>();

		/// <summary>
		/// Colliders destroyed or switched off inside never report an exit, so they are dropped here.
		/// </summary>
		public int collidersCount
		{
			get
			{
				colliders.RemoveAll(x => x == null || !x.gameObject.activeInHierarchy);
				return colliders.Count;
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (!other.isTrigger && !colliders.Contains(other))
			{
				colliders.Add(other);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			colliders.Remove(other);
		}

		private void OnDisable()
		{
			colliders.Clear();
		}
	}
}
