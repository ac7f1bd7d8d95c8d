/*
 * Inflates a rope-tied balloon and keeps it floating. Inflate stamps the start time, activates the
 * object and places it at the rope's connected anchor. Update then scales it from zero to its
 * starting scale over inflateDuration. FixedUpdate applies a damped upward force, scaled by the
 * same inflation fraction, whenever the balloon sits below its starting height. Enabling and
 * disabling adjust a balloon counter on the GrabObject that owns the rope's connected body.
 */
using UnityEngine;

namespace BugAcademy {
	[RequireComponent(typeof(Rigidbody))]
	public class Balloon : MyMonoBehaviour {

		private Rigidbody rigidbody;

		private Vector3 startPosition;
		private Vector3 startScale;
		public SpringJoint springJoint;
		public LineRenderer lineRenderer;
		private float lineWidthMultiplier;

		private GrabObject grabObject;

		public float inflateDuration = 3f;
		/// <summary>
		/// Zero until Inflate runs, so a balloon active from the start grows from game start time.
		/// </summary>
		private float inflateTime;

		public float strength;
		public float damper;
		public float margin;

		public AudioActiveObject inflateAudioObject;
		

		private void Awake() {
			this.rigidbody = this.GetComponent<Rigidbody>();
			this.startPosition = this.transform.position;
			this.startScale = this.transform.localScale;

			if (this.lineRenderer != null) {
				this.lineWidthMultiplier = this.lineRenderer.widthMultiplier;
			}

			if (this.springJoint != null && this.springJoint.connectedBody != null) {
				
				this.grabObject = this.springJoint.connectedBody.GetComponentInParent<GrabObject>();
			}
		}
		
		private void Update() {

			// Compute and set current scale
			float scaleMultiplier = Mathf.Clamp01((Time.time - this.inflateTime) / this.inflateDuration);
			// For example, with inflateDuration 3, the balloon is at half its starting scale 1.5 s
			// after Inflate.
			this.transform.localScale = this.startScale * scaleMultiplier;
		}

		private void FixedUpdate() {

			// Balloon Float
			float scaleMultiplier = Mathf.Clamp01((Time.time - this.inflateTime) / this.inflateDuration);
			float distance = (this.startPosition - this.transform.position).y;
			if (distance > 0) {
				// Lift ramps with depth below the start up to margin, minus velocity damping,
				// times inflation: margin 2, distance 1 and fraction 0.5 give (0.5·strength −
				// vy·damper)·0.5.
				this.rigidbody.AddForce(new Vector3(0, ((this.margin <= 0f ? 1f : Mathf.Clamp01(distance / this.margin)) * this.strength - this.rigidbody.velocity.y * this.damper) * scaleMultiplier, 0));
			}

			// Rope
			if (this.springJoint != null) {
				this.springJoint.connectedAnchor = this.springJoint.connectedAnchor;
				this.springJoint.anchor = this.springJoint.anchor;
			}

			// Line Renderer
			if (this.lineRenderer != null) {
				this.lineRenderer.widthMultiplier = this.lineWidthMultiplier * scaleMultiplier;
			}
		}

		public void Inflate() {

			this.inflateTime = Time.time;

			this.gameObject.SetActive(true);
			this.transform.localScale = Vector3.zero;

			if (this.springJoint != null) {
				this.springJoint.connectedAnchor = this.springJoint.connectedAnchor;
				this.springJoint.anchor = this.springJoint.anchor;
				this.transform.position = this.springJoint.connectedBody.transform.TransformPoint(this.springJoint.connectedAnchor);
			}

			if (this.inflateAudioObject != null) {
				this.inflateAudioObject.Play(1, 1, this.transform);
			}
		}

		private void OnEnable() {

			if (this.grabObject != null) {

				// Paired with the decrement on disable so the count tracks enabled balloons.
				this.grabObject.balloonsAttachedCount += 1;
			}
		}

		private void OnDisable() {

			if (this.grabObject != null) {

				this.grabObject.balloonsAttachedCount -= 1;
			}
		}



	}
}
