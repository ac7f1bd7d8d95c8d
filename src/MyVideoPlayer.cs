using UnityEngine;
using UnityEngine.Video;

namespace BugAcademy
{
	public class MyVideoPlayer : MyMonoBehaviour
	{
		public VideoPlayer videoPlayer;
		public Transform volumeTransform;
		public MeshRenderer tvMeshRenderer;
		public Material tvMaterial;
		public float volumeDistanceMin = 32;
		public float volumeDistanceMax = 64;
		public float maxVolume = 0.67f;

		// Start is called before the first frame update
		void Start()
		{
			if (videoPlayer != null)
			{
				// Starts the video at a random point so several screens are not in sync.
				videoPlayer.time = Random.Range(0, (float)videoPlayer.length);
			}
			if (tvMeshRenderer != null)
			{
				// Reading material gives this screen its own copy, so scrolling its offset does not
				// affect other renderers.
				tvMaterial = tvMeshRenderer.material;
				tvMeshRenderer.material = tvMaterial;
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (videoPlayer != null)
			{
				if (videoPlayer.isPlaying && Scene.paused)
				{
					videoPlayer.Pause();
				}
				else if (videoPlayer.isPaused && !Scene.paused)
				{
					videoPlayer.Play();
				}
				if (volumeTransform != null)
				{
					// Only x and y count toward the distance; z is dropped by the Vector2
					// conversion.
					Vector2 offset = transform.position - volumeTransform.position;
					// Full maxVolume up to volumeDistanceMin, silent past volumeDistanceMax; with
					// 32 and 64, a distance of 48 gives half of maxVolume.
					videoPlayer.SetDirectAudioVolume(0, maxVolume * Mathf.Clamp01(1 - (offset.magnitude - volumeDistanceMin) / (volumeDistanceMax - volumeDistanceMin)));
				}
			}

			if (tvMaterial != null)
			{
				tvMaterial.SetTextureOffset("_StaticMaskTex", tvMaterial.GetTextureOffset("_StaticMaskTex") + new Vector2(0, 0.17f) * Time.deltaTime);
			}
		}
	}
}
