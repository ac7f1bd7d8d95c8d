/*
 * Moves a winged bug by writing one combined force into each wing's ConstantForce every physics
 * step. That force is the move input times GetMoveForceStrength, plus a pull toward bugToFollow.
 * FixedUpdate also caps speed at maxSpeed, and Sleep zeroes the wing forces. Update sets the wing
 * audio volume from how far the scaled velocity differs from the input.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	public abstract class WingedBug : Bug
	{
		// WINGED BUG /////////////////////////////////////////////////////////

		[Header("Winged bug")]
		public List<Wing> wings;
		[HideInInspector]
		public MultiSourceAudio wingsAudio;
		private float wingsAudioVolume;
		private float wingsAudioVolumeVelocity;
		private const float wingsAudioSmoothTime = 0.15f;

		public float moveForceStrength = 100;
		public float pullForceDeadzone = 4;
		public float pullForceStrength = 20;
		public float maxSpeed = 100;

		protected virtual bool PullForceEnabled
		{
			get
			{
				return true;
			}
		}

		// BUG ////////////////////////////////////////////////////////////////

		protected override void Update()
		{
			base.Update();

			if (this.wingsAudio != null)
			{
				if (Scene.paused || this.controls == null)
				{
					this.wingsAudio.Stop(this.mainRigidbody.transform);
				}
				else
				{
					Vector3 speedVector = Helper.Clamp(this.mainRigidbody.velocity / 40, 1);
					float controlsVectorSqrMagnitude;
					Vector3 controlsVector = Helper.Clamp(this.controls.moveVector, 1, out controlsVectorSqrMagnitude);
					// Volume grows with input strength and with the mismatch between scaled
					// velocity and input, so steady flight along the input stays quiet.
					float requestedVolume = controlsVectorSqrMagnitude * (speedVector - controlsVector).sqrMagnitude / 4;
					this.wingsAudioVolume = Mathf.SmoothDamp(this.wingsAudioVolume, requestedVolume, ref this.wingsAudioVolumeVelocity, wingsAudioSmoothTime);
					this.wingsAudio.Play(this.wingsAudioVolume, 1, this.mainRigidbody.transform);
				}
			}
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (this.mainRigidbody != null)
			{
				if (this.mainRigidbody.velocity.sqrMagnitude > maxSpeed * maxSpeed)
				{
					// Rescales velocity to exactly maxSpeed while keeping its direction.
					this.mainRigidbody.velocity *= maxSpeed / this.mainRigidbody.velocity.magnitude;
				}
			}

			Vector3 finalMoveVector = (this.controls == null ? Vector3.zero : controls.moveVector) * GetMoveForceStrength();

			if (PullForceEnabled && IsSleeping == false && bugToFollow != null && bugToFollow.isDestroyed == false && bugToFollow != this)
			{
				Vector3 pullVector = bugToFollow.mainRigidbody.transform.position - this.mainRigidbody.transform.position;
				float pullVectorMagnitude = pullVector.magnitude;
				// Pull grows one unit per unit of distance beyond pullForceDeadzone, capped at 10.
				// With the defaults, a bug 9 away gets 5 * 20 = 100.
				pullVector = pullVector / pullVectorMagnitude * Mathf.Max(0, Mathf.Min(10, pullVectorMagnitude - pullForceDeadzone)) * pullForceStrength;
				finalMoveVector += pullVector;
			}

			foreach (var wing in wings)
			{
				wing.SetConstantForce(finalMoveVector);
			}
		}

		/// <summary>
		/// Subclasses can override this to change or zero the input force; the pull term is
		/// unaffected.
		/// </summary>
		protected virtual float GetMoveForceStrength()
		{
			return this.moveForceStrength;
		}

		public override void Sleep()
		{
			base.Sleep();

			foreach (var wing in wings)
			{
				wing.SetConstantForce(Vector3.zero);
			}
		}
	}
}
