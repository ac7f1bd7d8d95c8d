/*
 * Holds a rigidbody near the rotation it had at Awake. Each physics step it applies a torque equal
 * to the angle difference times limitForce, minus angular velocity times damping, acting like a
 * spring with friction.
 */
using UnityEngine;

namespace BugAcademy
{
	[RequireComponent(typeof(Rigidbody))]
	public class LimitRotation : MyMonoBehaviour
	{
		private new Rigidbody rigidbody;
		private Vector3 rotationTarget;

		public float limitForce;
		public float damping;

		private void Awake()
		{
			rigidbody = GetComponent<Rigidbody>();
			rotationTarget = transform.eulerAngles;
		}

		protected virtual void FixedUpdate()
		{
			Vector3 force = Helper.EulerAnglesDifference(rotationTarget, transform.eulerAngles) * limitForce - rigidbody.angularVelocity * damping;
			rigidbody.AddTorque(force);
		}
	}
}
