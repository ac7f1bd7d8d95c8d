using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// A fire burning with strength 0 to 1 (0 is out); sprays lower it through Extinguish. Flames
	/// and light follow the strength.
	/// </summary>
	public class Fire : MyMonoBehaviour, IExtinguish
	{
		public float strength = 1;
		public ParticleSystem particles;
		public float maxEmission = 50;
		public Light fireLight;
		public float maxLightIntensity = 1;

		public void Extinguish(float amount)
		{
			strength = Mathf.Max(0, strength - amount);
		}

		private void Update()
		{
			strength = Mathf.Clamp01(strength);
			if (particles != null)
			{
				ParticleSystem.EmissionModule emission = particles.emission;
				emission.rateOverTime = new ParticleSystem.MinMaxCurve(maxEmission * strength);
			}
			if (fireLight != null)
			{
				fireLight.intensity = maxLightIntensity * strength;
			}
		}
	}
}
