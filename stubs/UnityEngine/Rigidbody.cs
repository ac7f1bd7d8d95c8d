// Stand-in for UnityEngine.Rigidbody and UnityEngine.ConstantForce (engine placeholder): a body keeps velocity and
// angular velocity; forces change them at once by ForceMode (Force/Acceleration over Time.fixedDeltaTime); Physics.Simulate
// moves the transform. Inertia is taken as the mass (no inertia tensor); no collisions.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		const float sleepThreshold = 0.005f;
		Vector3 _velocity, _angularVelocity;
		Vector3? _centerOfMass;
		bool sleeping;

		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; if (value != Vector3.zero) sleeping = false; }
		}
		public Vector3 angularVelocity
		{
			get { return _angularVelocity; }
			set { _angularVelocity = value; if (value != Vector3.zero) sleeping = false; }
		}

		/// Local centre of mass; the transform's origin until set.
		public Vector3 centerOfMass
		{
			get { return _centerOfMass ?? Vector3.zero; }
			set { _centerOfMass = value; }
		}
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

		public void Sleep() { sleeping = true; _velocity = Vector3.zero; _angularVelocity = Vector3.zero; }
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { sleeping = false; }

		Vector3 Change(Vector3 value, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return value / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return value * Time.fixedDeltaTime;
				case ForceMode.Impulse: return value / m;
				default: return value;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			_velocity += Change(force, mode);
			sleeping = false;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			_angularVelocity += Change(torque, mode);
			sleeping = false;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// One fixed step: gravity, drag, then position and rotation from the velocities.
		internal void Integrate(float step)
		{
			if (isKinematic || sleeping)
				return;
			if (useGravity)
				_velocity += Physics.gravity * step;
			_velocity *= Mathf.Clamp01(1f - drag * step);
			_angularVelocity *= Mathf.Clamp01(1f - angularDrag * step);
			transform.position += _velocity * step;
			float speed = _angularVelocity.magnitude;
			if (speed > 0f)
			{
				// Turns about the centre of mass.
				Vector3 pivot = worldCenterOfMass;
				Quaternion turn = Quaternion.AngleAxis(speed * step * Mathf.Rad2Deg, _angularVelocity / speed);
				transform.rotation = turn * transform.rotation;
				transform.position += pivot - worldCenterOfMass;
			}
			// Mass-normalised kinetic energy below the threshold puts the body to sleep, as the engine does.
			if (0.5f * (_velocity.sqrMagnitude + _angularVelocity.sqrMagnitude) < sleepThreshold && (!useGravity || Physics.gravity == Vector3.zero))
				Sleep();
		}
	}

	public class ConstantForce : Behaviour
	{
		public Vector3 force { get; set; }
		public Vector3 relativeForce { get; set; }
		public Vector3 torque { get; set; }
		public Vector3 relativeTorque { get; set; }

		internal void Apply(Rigidbody body, float step)
		{
			if (body.isKinematic) return;
			float m = body.mass > 0f ? body.mass : 1f;
			body.velocity += (force + transform.TransformDirection(relativeForce)) / m * step;
			body.angularVelocity += (torque + transform.TransformDirection(relativeTorque)) / m * step;
		}
	}
}
