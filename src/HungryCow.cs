/*
 * A cow that, while Hungry, catches a pizza entering its trigger, ties it on with spring joints
 * and eats it. After eatingDuration seconds, it destroys both. The state setter switches the two
 * activators, the off-screen marker, the hinge springs and the eating particles, so state should
 * be changed through the property.
 */
using System;
using UnityEngine;

namespace BugAcademy
{
	public class HungryCow : MyMonoBehaviour
	{
		public enum State
		{
			NotHungry,
			Hungry,
			Eating
		}

		public delegate void HungryCowDelegate(HungryCow cow);

		public Activator normalActivator;
		public Activator hungryActivator;
		public OffScreenTarget offScreenTarget;
		public HingeJoint[] hingeJoints;
		public HungryCowDelegate onEat;
		public Rigidbody[] grabRigidbodies;
		public Vector3 grabAnchor;
		public float eatingDuration = 10f;

		private State _state;
		public DynamicObject cowDynamicObject;
		public ParticleSystem eatingParticles;
		private float eatingTimer;

		private Pizza pizza;

		public State state
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
				// The normal activator serves both NotHungry and Eating.
				normalActivator.enabled = _state != State.Hungry;
				hungryActivator.enabled = _state == State.Hungry;
				offScreenTarget.enabled = _state == State.Hungry;
				for (int i = 0; i < hingeJoints.Length; ++i)
				{
					hingeJoints[i].useSpring = _state == State.Hungry;
				}
				if (state == State.Eating)
				{
					eatingParticles.Play();
				}
				else
				{
					eatingParticles.Stop();
				}
			}
		}

		private void Update()
		{
			if (state == State.Eating)
			{
				// The timer advances only while Eating.
				eatingTimer += Time.deltaTime;
				if (eatingTimer > eatingDuration)
				{
					cowDynamicObject.Destroy();
					pizza.dynamicObject.Destroy();
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			// Trigger colliders are ignored; only a solid collider under a pizza counts.
			if (!other.isTrigger && state == State.Hungry)
			{
				var p = other.GetComponentInParent<Pizza>();
				// taken stops a second cow from claiming the same pizza.
				if (p != null && !p.taken)
				{
					pizza = p;
					for (int i = 0; i < grabRigidbodies.Length; ++i)
					{
						// These joints are kept out of the grab list, so they do not count as
						// grabs.
						p.grabObject.Grab(grabRigidbodies[i], grabAnchor, other, null, 0f, false);
					}
					p.taken = true;
					state = State.Eating;
					if (onEat != null)
					{
						onEat(this);
					}
				}
			}
		}
	}
}
