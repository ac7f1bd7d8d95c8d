/*
 * Drives a physics camera that trails a target Rigidbody. FixedUpdate moves a SpringJoint anchor
 * to the target plus the cameraPosition offset. Update aims the camera and eases its field of view
 * with the target's speed, or toward fovMax while maxFovBeeAim is set. SetObjectToFollow picks the
 * target and can snap the camera onto it. Enabling the component pins the joint to zero max
 * distance, and disabling it loosens the joint.
 */
using UnityEngine;

namespace BugAcademy
{
	public class FollowCamera : MyMonoBehaviour
	{
		public Vector3 cameraPosition;
		public Vector3 objectPosition;
		public SpringJoint springJoint;
		private Rigidbody rigidbody;
		private new Camera camera;
		private Rigidbody objectToFollowRigidbody;
		private float cameraVelocity;
		[HideInInspector]
		public bool maxFovBeeAim = false;

		public float fovDuration = 10;
		public float fovMin = 15;
		public float fovMax = 45;

		private float _springStrength = 1;
		public float springStrength
		{
			get
			{
				return _springStrength;
			}

			set
			{
				// Spring and damper scale linearly with the clamped value; for example, strength
				// 0.5 gives spring 5000 and damper 500.
				_springStrength = Mathf.Clamp01(value);
				springJoint.spring = _springStrength * 10000;
				springJoint.damper = _springStrength * 1000;
			}
		}

		private void Awake()
		{
			this.rigidbody = GetComponent<Rigidbody>();
			this.camera = GetComponent<Camera>();
		}

		private void Update()
		{
			if (this.camera != null && this.objectToFollowRigidbody != null)
			{
				if (maxFovBeeAim)
				{
					// Unscaled time keeps the zoom moving while the time scale is slowed. The
					// shorter smooth time makes it settle faster than the speed-based zoom.
					this.camera.fieldOfView = Mathf.SmoothDamp(this.camera.fieldOfView, fovMax, ref this.cameraVelocity, fovDuration * 0.4f, float.PositiveInfinity, Time.unscaledDeltaTime);
				}
				else
				{
					// Speed maps linearly up to 100, then clamps. With the defaults, speed 50
					// gives 15 + 0.5 * 30 = 30 degrees.
					float fov = Mathf.Min(1, this.objectToFollowRigidbody.velocity.magnitude / 100) * (fovMax - fovMin) + fovMin;
					this.camera.fieldOfView = Mathf.SmoothDamp(this.camera.fieldOfView, fov, ref this.cameraVelocity, fovDuration);
				}
			}

			if (this.objectToFollowRigidbody != null)
			{
				// When the camera sits at its anchor, this point equals the target position plus
				// objectPosition.
				transform.LookAt(transform.position - this.cameraPosition + this.objectPosition);
			}
		}

		private void FixedUpdate()
		{
			if (this.objectToFollowRigidbody != null && this.springJoint != null)
			{
				this.springJoint.connectedAnchor = this.objectToFollowRigidbody.transform.position + this.cameraPosition;
			}

			if (rigidbody != null)
			{
				// The body is woken every step so the spring keeps pulling it instead of letting
				// it sleep.
				rigidbody.WakeUp();
			}
		}

		public void SetObjectToFollow(DynamicObject objectToFollow, bool resetPosition)
		{
			this.objectToFollowRigidbody = objectToFollow != null ? objectToFollow.mainRigidbody : null;
			if (resetPosition)
			{
				SetCameraPositionToFollowObject();
			}
		}

		public void SetCameraPositionToFollowObject()
		{
			if (this.objectToFollowRigidbody != null)
			{
				var newPosition = this.objectToFollowRigidbody.transform.position + this.cameraPosition;
				this.springJoint.connectedAnchor = newPosition;
				transform.position = newPosition;
			}
		}

		private void OnDisable()
		{
			this.springJoint.maxDistance = 999999;
		}

		private void OnEnable()
		{
			this.springJoint.maxDistance = 0;
		}
	}
}
