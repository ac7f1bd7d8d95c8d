/*
 * Destroys this object when hit by a fired DroneBee while enabled, and also explodes that bee when
 * destroyBee is set.
 */
using UnityEngine;

namespace BugAcademy
{
	public class BeeDestructibleObject : DestructibleObject
	{
		public bool destroyBee;

		protected override void OnCollisionEnter(Collision collision)
		{
			if (this.enabled)
			{
				DroneBee droneBee = collision.gameObject.GetComponentInParent<DroneBee>();
				if (droneBee != null && droneBee.fired)
				{
					Destroy();
					if (destroyBee)
					{
						droneBee.DestroyWithExplosion();
					}
				}
			}
		}
	}
}
