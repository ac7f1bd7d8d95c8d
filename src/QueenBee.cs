/*
 * Lets the queen aim and launch her nearest unfired DroneBee. Pressing action3 picks the bee, and
 * holding it aims from mouse or stick input while time slows. Releasing within two seconds fires;
 * a longer hold cancels. Update also drives the time scale, the physics step, the aiming arrow and
 * the follow camera's zoom flag. TakeAHit sacrifices one drone bee if one exists, otherwise it
 * explodes and destroys the queen.
 */
using UnityEngine;
using Rewired;

namespace BugAcademy
{
	public class QueenBee : Fly
	{
		// QUEEN BEE //////////////////////////////////////////////////////////

		[Header("Queen Bee")]
		public AimingArrow aimingArrow;
		[HideInInspector]
		public bool aiming = false;
		private DroneBee aimingBee;
		private float aimingTime;
		private float aimingDirection;
		private const float aimingDuration = 2;
		private const float aimingSlowdown = 0.1f;
		private float timeScale = 1;
		private float timeScaleChangeTime = 0.25f;
		private float timeScaleVelocity;
		private Vector3 mouseAimingVector;
		private float fixedTimeStep;
		private FollowCamera followCamera;
		public AudioActiveObject explosionAudio;
		public ParticleSystem explosionParticles;

		// BUG ////////////////////////////////////////////////////////////////

		public override BugType bugType
		{
			get
			{
				return BugType.Bee;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			this.followCamera = Camera.main.GetComponent<FollowCamera>();
		}

		private void Start()
		{
			fixedTimeStep = Time.fixedDeltaTime;
		}

		protected override void Update()
		{
			base.Update();

			if (controls != null && player != null && Scene.paused == false && Physics.autoSimulation)
			{
				if (controls.action3Key)
				{
					// Mouse aiming
					if (controls.mouseVector.sqrMagnitude > 1)
					{
						// Mouse deltas are summed over the hold, and deltas of length 1 or less
						// are ignored.
						mouseAimingVector += controls.mouseVector;
					}

					Rewired.Controller lastActiveController = controls.rePlayer.controllers.GetLastActiveController();

					// Controller or KB+M aiming
					if ((lastActiveController.type == ControllerType.Keyboard || lastActiveController.type == ControllerType.Mouse) && mouseAimingVector.sqrMagnitude > 1)
					{
						aimingDirection = Mathf.Atan2(mouseAimingVector.y, mouseAimingVector.x);
					}
					else if (controls.moveVector.sqrMagnitude > 0.5f * 0.5f)
					{
						aimingDirection = Mathf.Atan2(controls.moveVector.y, controls.moveVector.x);
					}
				}

				if (controls.action3KeyDown)
				{
					DroneBee aimingBee = GetFiringBee();
					if (aimingBee != null)
					{
						this.aimingBee = aimingBee;
						this.aimingBee.body.SetState(BugBody.State.Happy, aimingDuration);
						this.aiming = true;

						// Each new aim starts pointing along +x with an empty mouse sum.
						this.aimingDirection = 0;
						mouseAimingVector = Vector3.zero;
					}
					else
					{
						this.aiming = false;
					}
				}
				else if (aiming)
				{
					// Aiming ends when action3 is released or time runs out; a timed-out aim ends
					// without firing.
					if (controls.action3Key == false || aimingTime > aimingDuration)
					{
						if (this.aimingBee != null && this.aimingBee.isDestroyed == false && aimingTime <= aimingDuration)
						{
							this.aimingBee.Fire(aimingDirection);
						}
						aiming = false;
					}
				}

				// Aim time uses unscaled time, so the two-second limit holds regardless of the
				// slowdown.
				aimingTime = aiming ? aimingTime + Time.unscaledDeltaTime : 0;

				// The time scale stays at 0.1 for the first half of the aim, then rises linearly
				// to 1 at two seconds. For example, aimingTime 1.5 gives normalized 0.5 and a
				// target of 0.55. When not aiming, the target is 1.
				var aimingTimeNormalized = aimingTime > 0 ? Mathf.Clamp01((aimingTime / aimingDuration) * 2 - 1) : 1;
				var newTimeScale = aimingSlowdown + aimingTimeNormalized * (1 - aimingSlowdown);
				timeScale = Mathf.SmoothDamp(timeScale, newTimeScale, ref timeScaleVelocity, timeScaleChangeTime, float.MaxValue, Time.unscaledDeltaTime);
				Time.timeScale = timeScale;
				// Scaling the physics step with the time scale keeps the number of physics steps
				// per real second constant.
				Time.fixedDeltaTime = fixedTimeStep * timeScale;

				this.aimingArrow.Rotate(aimingDirection);

				if (this.aimingBee != null && this.aimingBee.isDestroyed == false)
				{
					this.aimingArrow.transform.position = this.aimingBee.mainRigidbody.transform.position;
				}

				var aimingAlpha = 1 - ((this.timeScale - aimingSlowdown) / (1 - aimingSlowdown));
				this.aimingArrow.SetAlpha(this.aimingArrow.circle.material, aimingAlpha);
				this.aimingArrow.SetAlpha(this.aimingArrow.arrow.material, aimingAlpha);

				if (this.followCamera != null)
				{
					this.followCamera.maxFovBeeAim = this.aiming;
				}
			}
		}

		private DroneBee GetFiringBee()
		{
			// Returns the closest bug that is a DroneBee, is not the main bug and has not fired,
			// or null if there is none.
			DroneBee minFiringBee = null;
			float minFiringBeeSqrMagnitude = float.MaxValue;
			foreach (var bug in player.bugs)
			{
				if (bug.IsMainBug() == false && bug is DroneBee && (bug as DroneBee).fired == false)
				{
					float sqrMagnitude = (this.mainRigidbody.transform.position - bug.mainRigidbody.transform.position).sqrMagnitude;
					if (minFiringBee == null || sqrMagnitude < minFiringBeeSqrMagnitude)
					{
						minFiringBee = bug as DroneBee;
						minFiringBeeSqrMagnitude = sqrMagnitude;
					}
				}
			}

			return minFiringBee;
		}

		protected override float GetMoveForceStrength()
		{
			return this.aiming ? 0 : base.GetMoveForceStrength();
		}

		// take a hit
		public void TakeAHit()
		{
			if (player != null)
			{
				foreach (var bug in player.bugs)
				{
					// Only the first drone bee found is sacrificed, and the queen survives this
					// hit.
					if (bug != null && bug != this && bug is DroneBee)
					{
						(bug as DroneBee).DestroyWithExplosion();
						return;
					}
				}
			}

			if (this.explosionParticles != null)
			{
				// The effect is moved up to the queen's parent so it is no longer a child of this
				// object when Destroy runs.
				this.explosionParticles.transform.SetParent(transform.parent);
				this.explosionParticles.transform.position = this.mainRigidbody.transform.position;
				this.explosionParticles.Play();
			}

			if (this.explosionAudio != null)
			{
				this.explosionAudio.Play(1, 1, this.mainRigidbody.transform);
			}

			Destroy();
		}
	}
}
