// Stand-in for UnityEngine.Joint, SpringJoint, HingeJoint, ConfigurableJoint and the JointSpring/JointLimits/JointMotor
// settings (engine placeholder): joints keep their configuration; they are not solved. With autoConfigureConnectedAnchor
// the connected anchor is worked out, as the engine does, from the anchor's world point when the joint is configured.
namespace UnityEngine
{
	public class Joint : Component
	{
		Rigidbody _connectedBody;
		Vector3 _anchor, _connectedAnchor;
		bool _autoConfigure = true, configured;

		public Rigidbody connectedBody
		{
			get { return _connectedBody; }
			set { _connectedBody = value; configured = false; }
		}
		public Vector3 anchor
		{
			get { return _anchor; }
			set { _anchor = value; configured = false; }
		}
		public Vector3 connectedAnchor
		{
			get
			{
				if (_autoConfigure && !configured)
				{
					Vector3 world = transform.TransformPoint(_anchor);
					_connectedAnchor = _connectedBody != null ? _connectedBody.transform.InverseTransformPoint(world) : world;
					configured = true;
				}
				return _connectedAnchor;
			}
			set { _connectedAnchor = value; configured = true; }
		}
		public bool autoConfigureConnectedAnchor
		{
			get { return _autoConfigure; }
			set { _autoConfigure = value; configured = false; }
		}
		public bool enableCollision { get; set; }
		public float breakForce { get; set; } = float.PositiveInfinity;
	}

	public class SpringJoint : Joint
	{
		public float spring { get; set; } = 10f;
		public float damper { get; set; } = 0.2f;
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
	}

	public class HingeJoint : Joint
	{
		public bool useSpring { get; set; }
		public JointSpring spring { get; set; }
		public JointLimits limits { get; set; }
		public bool useMotor { get; set; }
		public JointMotor motor { get; set; }
	}

	public class ConfigurableJoint : Joint
	{
		public Vector3 targetPosition { get; set; }
	}

	public struct JointSpring
	{
		public float targetPosition;
	}

	public struct JointLimits
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	public struct JointMotor
	{
		public float targetVelocity { get; set; }
	}
}
