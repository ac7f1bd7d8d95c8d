/*
 * Re-inflates a deactivated balloon after a random delay between waitDurationMin and
 * waitDurationMax, rolled once when the balloon is first seen inactive.
 */
using UnityEngine;

namespace BugAcademy {
	public class BalloonSelfInflate : MyMonoBehaviour {

		public Balloon balloon;
		
		public float waitDurationMin;
		public float waitDurationMax;
		private float waitDuration;
		private float? waitStartTime;


		private void Update() {

			if (this.balloon != null && !this.balloon.gameObject.activeSelf) {

				if (!this.waitStartTime.HasValue) {

					this.waitStartTime = Time.time;
					this.waitDuration = Random.Range(this.waitDurationMin, this.waitDurationMax);

				} else if (Time.time - this.waitStartTime.Value > this.waitDuration) {

					this.balloon.Inflate();
					// Clearing the timer lets the next deactivation roll a fresh delay.
					this.waitStartTime = null;
				}
			}
		}
	}
}
