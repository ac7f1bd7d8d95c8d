/*
 * A player-driven cow. Each action press flips the swing between 0 and 1, sets hinge spring
 * targets and requests a jump. The jump is applied in the next FixedUpdate, at most once per
 * jumpDelay. While a player controls it, its first body collision starts a timer that destroys it
 * after destructionDelay.
 */
using UnityEngine;

namespace BugAcademy
{
	public class KnightCow : PlayableCow
	{
		[Header("Knight Cow")]
		public CollisionEnterObject[] bodyCollisionEnterObjects;
		public ActiveObject activeObject;
		public HingeJoint[] joints;
		public float[] angles;
		public float destructionDelay;
		public float jumpStrength;
		public float jumpDelay;
		private float time;
		private bool hit;
		private bool jump;
		private float jumpTimestamp;
		private Player.Controls controls;

		private int swing = -1;

		private void Awake()
		{
			for (int i = 0; i < bodyCollisionEnterObjects.Length; ++i)
			{
				bodyCollisionEnterObjects[i].onCollisionEnter = OnBodyCollisionEnter;
			}
		}

		private void Update()
		{
			if (hit)
			{
				if (Time.time - time > destructionDelay)
				{
					dynamicObject.Destroy();
				}
			}
		}

		public override void UpdateControls(Player.Controls controls)
		{
			this.controls = controls;
			if (controls != null)
			{
				if (controls.action1KeyDown)
				{
					// swing starts at -1, so the first press gives 0.
					swing = (swing + 1) % 2;
					for (int i = 0; i < joints.Length; ++i)
					{
						var spring = joints[i].spring;
						// Example: with angles {a, b} and two joints, swing 0 sets a then b, and
						// swing 1 sets b then a.
						spring.targetPosition = angles[(swing + i) % angles.Length];
						joints[i].spring = spring;
						joints[i].useSpring = true;
					}
					if (activeObject != null)
					{
						activeObject.Activate(true);
					}
					jump = true;
				}
			}
		}

		private void FixedUpdate()
		{
			if (jump)
			{
				if (Time.time - jumpTimestamp > jumpDelay)
				{
					// The push is applied at a fixed point in the cow's local space, so it also
					// turns the body; vertical input is halved, and z is zero.
					dynamicObject.AddForceAtPosition(new Vector3(controls.moveVector.x, controls.moveVector.y * 0.5f, 0f) * jumpStrength, dynamicObject.mainRigidbody.transform.TransformPoint(new Vector3(0.51f, 0f, -0.86f)), ForceMode.VelocityChange);
					jumpTimestamp = Time.time;
				}
			}
			// Cleared every physics step, so a press only counts for the next step, even when
			// jumpDelay blocks it.
			jump = false;
		}

		private void OnBodyCollisionEnter(Collision collision)
		{
			if (player != null)
			{
				// Only the first hit records the time, so later collisions do not postpone
				// destruction.
				if (!hit)
				{
					hit = true;
					time = Time.time;
				}
			}
		}
	}
}
