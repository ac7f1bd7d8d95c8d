/*
 * A wing body that steers through a ConstantForce rotated by forceAngle about z, plus one-off
 * forces from Move. Invalid vectors are ignored. Update draws a line from the joint's connected
 * body through the wing, scaled by length, with random jitter along the force while the game is
 * unpaused.
 */
using UnityEngine;

namespace BugAcademy
{
	public class Wing : MonoBehaviour
	{
		private Rigidbody rigidBody;
		private ConstantForce constForce;
		private LineRenderer lineRenderer;
		private SpringJoint springJoint;
		public float forceAngle = 0;
		public float length = 1;

		// wing's axis of rotation is z
		private static Vector3 axisVector = Vector3.forward;

		private void Start()
		{
			rigidBody = GetComponent<Rigidbody>();
			constForce = GetComponent<ConstantForce>();
			lineRenderer = GetComponent<LineRenderer>();
			springJoint = GetComponent<SpringJoint>();
		}

		protected virtual void Update()
		{
			if (this.lineRenderer != null && this.springJoint != null && this.springJoint.connectedBody != null)
			{
				this.lineRenderer.useWorldSpace = true;
				this.lineRenderer.SetPosition(0, this.springJoint.connectedBody.transform.position);
				// The end point is the connected body plus the offset to the wing, jittered by up
				// to a quarter of the force direction, times length.
				this.lineRenderer.SetPosition(1, this.springJoint.connectedBody.transform.position + (transform.position - this.springJoint.connectedBody.transform.position + (this.constForce != null && Scene.paused == false ? this.constForce.force.normalized * Random.Range(-0.25f, 0.25f) : Vector3.zero)) * this.length);
			}
		}

		public void Move(Vector3 moveVector)
		{
			if (rigidBody != null && Helper.VectorIsValid(moveVector))
			{
				rigidBody.AddForce(moveVector);
			}
		}

		public void SetConstantForce(Vector3 constantForceVector)
		{
			if (constForce != null && Helper.VectorIsValid(constantForceVector))
			{
				// Example: forceAngle 90 turns a force along +x into one along +y.
				this.constForce.force = Quaternion.AngleAxis(this.forceAngle, axisVector) * constantForceVector;
			}
		}
	}
}
