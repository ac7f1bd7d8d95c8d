using System;
using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Full-screen transition panels: the iris that closes before a scene switch and opens the new
	/// scene, and the level-start countdown. Timed on unscaled time, since physics is stopped and
	/// the time scale may be changed while they play.
	/// </summary>
	public class AnimatedPanels : MyMonoBehaviour
	{
		private enum Panel { None, IrisOut, IrisIn, Countdown }

		public GameObject irisPanel;
		public GameObject countdownPanel;
		public float irisDuration = 0.5f;
		/// <summary>
		/// In seconds: the level hides its instructions at 1.5 and restarts physics at 15 of 22.
		/// </summary>
		public float countdownDuration = 22f;

		private Panel playing = Panel.None;
		private bool irisClosed = false;
		private float elapsed;
		private float duration;
		private Action onDone;
		private Action<float> onProgress;

		public bool isPlaying
		{
			get { return playing != Panel.None; }
		}

		/// <summary>
		/// onClosed runs once the iris has closed. Further requests while it closes, or once it is
		/// closed, are ignored, so callers may ask every frame.
		/// </summary>
		public void PlayIrisIn(Action onClosed)
		{
			if (playing == Panel.IrisIn || irisClosed)
				return;
			Play(Panel.IrisIn, irisDuration, onClosed, null);
		}

		public void PlayIrisOut()
		{
			Play(Panel.IrisOut, irisDuration, null, null);
		}

		/// <summary>
		/// onProgress gets 0..1 over the countdown every frame, onDone runs at its end.
		/// </summary>
		public void PlayLevelCountdown(Action onDone, Action<float> onProgress)
		{
			Play(Panel.Countdown, countdownDuration, onDone, onProgress);
		}

		private void Play(Panel panel, float duration, Action onDone, Action<float> onProgress)
		{
			playing = panel;
			irisClosed = false;
			elapsed = 0f;
			this.duration = duration;
			this.onDone = onDone;
			this.onProgress = onProgress;
			UpdatePanels();
		}

		private void Update()
		{
			if (playing == Panel.None)
				return;
			elapsed += Time.unscaledDeltaTime;
			float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			if (onProgress != null)
				onProgress(progress);
			if (progress >= 1f)
			{
				Action done = onDone;
				irisClosed = playing == Panel.IrisIn;
				playing = Panel.None;
				onDone = null;
				onProgress = null;
				UpdatePanels();
				if (done != null)
					done();
			}
		}

		private void UpdatePanels()
		{
			if (irisPanel != null)
				irisPanel.SetActive(irisClosed || playing == Panel.IrisIn || playing == Panel.IrisOut);
			if (countdownPanel != null)
				countdownPanel.SetActive(playing == Panel.Countdown);
		}
	}
}
