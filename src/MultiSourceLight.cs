/*
 * Drives one Light from a set of registered source lights: each frame it moves to the main source,
 * weights each source by how close it is within half its range, then blends their colors and a
 * saturating intensity with smoothing. Sources join and leave through AddLight and RemoveLight,
 * and with none registered the light is switched off. Nothing is updated while time is stopped.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BugAcademy
{
	[RequireComponent(typeof(Light))]
	public class MultiSourceLight : MyMonoBehaviour
	{
		private Light mainLight;
		[HideInInspector] public Transform mainTransform;
		private List<Light> lights = new List<Light>();
		private float lightIntensityVelocity;
		private Color lightColorVelocity;
		private const float smoothTime = 0.25f;

		private void Awake()
		{
			mainLight = GetComponent<Light>();
		}

		public void AddLight(Light light, bool main)
		{
			if (!lights.Contains(light))
			{
				lights.Add(light);
			}
			if (main)
			{
				mainTransform = light.transform;
			}
		}

		public void RemoveLight(Light light)
		{
			if (lights.Contains(light))
			{
				lights.Remove(light);
			}
		}

		private void Update()
		{
			if (lights.Count > 0)
			{
				if (Time.timeScale > 0)
				{
					if (!mainLight.enabled)
					{
						mainLight.enabled = true;
					}

					if (mainTransform != null)
					{
						mainLight.transform.position = mainTransform.position;
					}

					float intensity = 0;
					Color color = new Color();
					float totalWeight = 0;
					for (int i = 0; i < lights.Count; i++)
					{
						float distance = Helper.LinearMagnitude(mainLight.transform.position - lights[i].transform.position);
						float range = lights[i].range / 2f;

						if (distance < range)
						{
							// Squaring makes the weight fall off quickly, e.g. a source a quarter
							// of the way out gives (1 - 0.25)^2 = 0.5625.
							float factor = 1 - distance / range;
							factor *= factor;
							totalWeight += factor;
							color += lights[i].color * factor;
						}
					}
					// Weight 0 gives 0, weight 1 gives 0.5, and more sources approach but never
					// reach 1.
					intensity = 1f - 1f / (totalWeight + 1);
					float maxChannel = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
					// Dividing by the largest channel sets it to 1 and keeps the hue, so
					// brightness comes from intensity alone.
					if (maxChannel > 0)
					{
						color /= maxChannel;
					}

					// The target is scaled by a random 0.5 to 1.5 each frame, which the smoothing
					// turns into flicker.
					mainLight.intensity = Mathf.SmoothDamp(mainLight.intensity, Mathf.Min(1, intensity) * Random.Range(0.5f, 1.5f), ref lightIntensityVelocity, smoothTime);
					mainLight.color = Helper.SmoothDampColor(mainLight.color, color, ref lightColorVelocity, smoothTime);
				}
			}
			else if (mainLight.enabled)
			{
				mainLight.enabled = false;
			}
		}
	}
}
