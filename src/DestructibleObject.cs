/*
 * Base for breakable objects. Each subclass decides in OnCollisionEnter when to call Destroy.
 * Destroy notifies listeners, detaches and plays the destruction particles and audio at
 * destructionTransform, then deactivates or destroys the GameObject. Awake routes collisions from
 * the listed CollisionEnterObject components to the same handler, so overrides of Awake must call
 * the base.
 */
using UnityEngine;

namespace BugAcademy
{
	public abstract class DestructibleObject : MyMonoBehaviour
	{
		public delegate void DestructibleObjectDelegate(DestructibleObject destructibleObject);
		
		[Header("Destructible Object")]
		public CollisionEnterObject[] collisionObjects;
		public ParticleSystem destructionParticles;
		public AudioActiveObject destructionAudio;
		public Transform destructionTransform;
		public bool disableNotDestroy;
		public int destructionPoints;
		public DestructibleObjectDelegate onDestroyed;

		public virtual void Awake()
		{
			if (collisionObjects != null)
			{
				for (int i = 0; i < collisionObjects.Length; i++)
				{
					// Assignment replaces any earlier callback, so each collision object reports
					// to one handler only.
					collisionObjects[i].onCollisionEnter = OnCollisionEnter;
				}
			}

			if (destructionTransform == null)
			{
				destructionTransform = transform;
			}
		}

		protected abstract void OnCollisionEnter(Collision collision);

		public virtual void Destroy()
		{
			if (this.onDestroyed != null)
			{
				this.onDestroyed(this);
			}


			if (destructionParticles != null)
			{
				this.destructionParticles.gameObject.SetActive(true);
				// Unparenting keeps the effect playing after this GameObject is disabled or
				// destroyed.
				destructionParticles.transform.SetParent(null, true);
				destructionParticles.transform.position = this.destructionTransform.position;
				destructionParticles.Play();

				var destructionMain = destructionParticles.main;
				// Once the particles stop, they are cleaned up the same way as their owner:
				// disabled or destroyed.
				destructionMain.stopAction = disableNotDestroy ? ParticleSystemStopAction.Disable : ParticleSystemStopAction.Destroy;
			}

			if (destructionAudio != null)
			{
				destructionAudio.Play(1, 1, destructionTransform);
			}

			if (disableNotDestroy)
			{
				gameObject.SetActive(false);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
}
