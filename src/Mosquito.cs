/*
 * Extends a Fly with a fluid tank tracked by fill. Inside fluid, action3's value sets the fill
 * rate. Outside fluid, its complement sets the release power, so letting go of action3 sprays
 * particles, thrusts the body and drives the FireExtinguisher, all scaled by fill. Fill also grows
 * the body and cheek meshes and the Rigidbody mass, and switches between fill and release audio.
 * Pressing action1 in air raises sprintReleaseMultiplier, which decays back toward 1 every frame.
 * Public setters swap the fluid materials and particle colour, and null restores the originals.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace BugAcademy
{
	public class Mosquito : Fly
	{
		// MOSQUITO ///////////////////////////////////////////////////////////

		[Header("Mosquito")]
		public GameObject fillBody;
		public List<GameObject> cheecks;
		public ParticleSystem particles;
		private Renderer particlesRenderer;
		private Material particlesMaterial;
		private ParticleSystem.MinMaxGradient particlesColorDefault;
		public float fill = 0; // in range [0, 1]
		private float mass;
		private float sprintReleaseMultiplier = 1; // >= 1
		private const float sprintReleaseMultiplierIncrease = 0.25f;
		private const float sprintReleaseMultiplierDecrease = 1f;
		[HideInInspector]
		public bool isInsideFluid = false;
		public List<MeshRenderer> meshRenderers;
		/// <summary>
		/// Pairs each renderer with its own instantiated material, which fluidBodyMaterial falls
		/// back to when set to null.
		/// </summary>
		private List<KeyValuePair<MeshRenderer, Material> > meshRenderersAndMaterials;

		public float fillSpeed = 0.25f;
		public float releaseSpeed = 0.5f;
		public float maxBodySize = 3;
		public float maxCheeksSize = 2;
		public float maxMass = 3;
		public float maxReleaseStrength = 300;
		public float maxParticlesSize = 1;
		public float maxParticlesCount = 1000;
		public float fluidReleaseStrengthMod = 1;
		[HideInInspector]
		public float fluidFireExtinguisherStrengthMod = 1;
		public float fluidReleaseSpeedMod = 1;

		public MultiSourceAudio fillAudio;
		public MultiSourceAudio releaseAudio;
		public FireExtinguisher fireExtinguisher;
		private float fireExtinguisherStrength = 0;

		public Material fluidBodyMaterial
		{
			set
			{
				foreach (var meshRendererAndMaterial in meshRenderersAndMaterials)
				{
					meshRendererAndMaterial.Key.material = value != null ? value : meshRendererAndMaterial.Value;
				}
			}
		}

		public Material fluidParticleMaterial
		{
			set
			{
				if (particlesRenderer != null)
				{
					particlesRenderer.material = value != null ? value : particlesMaterial;
				}
			}
		}

		public void SetFluidParticlesColor(ParticleSystem.MinMaxGradient color)
		{
			var colorOverLifetime = this.particles.colorOverLifetime;
			colorOverLifetime.color = color;
		}

		public void SetFluidParticlesColorDefault()
		{
			var colorOverLifetime = this.particles.colorOverLifetime;
			colorOverLifetime.color = particlesColorDefault;
		}

		// BUG ////////////////////////////////////////////////////////////////

		public override BugType bugType
		{
			get
			{
				return BugType.Mosquito;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// The base mass is captured once because FixedUpdate rescales mainRigidbody.mass from
			// fill every step; reading it back each time would compound the scaling.
			this.mass = this.mainRigidbody.mass;

			if (this.particles != null)
			{
				this.particlesRenderer = this.particles.GetComponent<Renderer>();
				this.particlesMaterial = this.particlesRenderer.material;

				this.particlesColorDefault = this.particles.colorOverLifetime.color;

				var emission = this.particles.emission;
				// Emission starts at zero until the release branch of Update sets a rate.
				emission.rateOverTime = new ParticleSystem.MinMaxCurve(0f, 0f);
			}

			this.meshRenderersAndMaterials = new List<KeyValuePair<MeshRenderer, Material>>();
			foreach (var meshRenderer in this.meshRenderers)
			{
				// instantiate material
				meshRenderer.material = Instantiate(meshRenderer.material);
				this.meshRenderersAndMaterials.Add(new KeyValuePair<MeshRenderer, Material>(meshRenderer, meshRenderer.material));
			}

			if (this.fireExtinguisher != null)
			{
				// The inspector strength is kept as the full-power reference, because Update
				// overwrites the extinguisher's strength each frame.
				this.fireExtinguisherStrength = this.fireExtinguisher.strength;
			}
		}

		public override void UpdateControls(Player.Controls controls)
		{
			base.UpdateControls(controls);

			if (this.isInsideFluid == false)
			{
				if (controls != null && controls.action1KeyDown)
				{
					// Each action1 press outside fluid adds 0.25; Update decays the value back
					// toward 1.
					this.sprintReleaseMultiplier += sprintReleaseMultiplierIncrease;
				}
			}
		}

		protected override void Update()
		{
			base.Update();

			if (controls != null)
			{
				// The eased value is computed once per frame and reused for particle size and for
				// body and cheek scale.
				var fillInSineOut = Helper.EaseSineOut(Helper.EaseSineOut(fill));

				if (this.isInsideFluid) // fill
				{
					float fillPower = controls.action3KeyValue;
					// Example: with fillSpeed 0.25 and action3 fully held, an empty tank fills in
					// 4 seconds.
					fill = Mathf.Min(1, fill + fillSpeed * Time.deltaTime * fillPower);

					var emission = this.particles.emission;
					emission.rateOverTime = new ParticleSystem.MinMaxCurve(0f);

					if (this.fillAudio != null)
					{
						// Fill volume fades as the tank nears full, and pitch rises from 1 to 1.25
						// with fill.
						this.fillAudio.Play(fillPower * EaseVolumeFill(1 - fill), 1 + sprintReleaseMultiplierIncrease * fill, this.mainRigidbody.transform);
					}

					if (this.releaseAudio != null)
					{
						this.releaseAudio.Stop(this.mainRigidbody.transform);
					}

					if (this.fireExtinguisher != null)
					{
						this.fireExtinguisher.gameObject.SetActive(false);
					}
				}
				else // release
				{
					// Release power is the complement of action3, so with action3 fully released
					// the mosquito sprays at full power.
					float releasePower = 1 - controls.action3KeyValue;
					// On frames where action1KeyDown is set, the particle rate, maximum size,
					// maximum speed and release volume double.
					float sprintReleasePowerMultiplier = controls.action1KeyDown ? 2 : 1;

					if (this.fill > 0)
					{
						ParticleSystem.EmissionModule emission = this.particles.emission;
						emission.rateOverTime = new ParticleSystem.MinMaxCurve(0f, maxParticlesCount * releasePower * sprintReleasePowerMultiplier);

						ParticleSystem.MainModule main = this.particles.main;
						main.startSize = new ParticleSystem.MinMaxCurve(0f, fillInSineOut * maxParticlesSize * sprintReleasePowerMultiplier);
						main.startSpeed = new ParticleSystem.MinMaxCurve(5f * releasePower, 15f * releasePower * sprintReleasePowerMultiplier);
					}
					else
					{
						var emission = this.particles.emission;
						emission.rateOverTime = new ParticleSystem.MinMaxCurve(0f);
					}

					// Example: with releaseSpeed 0.5, full release and fluidReleaseSpeedMod 1, a
					// full tank empties in 2 seconds.
					fill = Mathf.Max(0, fill - releaseSpeed * fluidReleaseSpeedMod * Time.deltaTime * releasePower);

					if (this.releaseAudio != null)
					{
						this.releaseAudio.Play(releasePower * EaseVolumeFill(fill) * sprintReleasePowerMultiplier, 1 + (1 - fill) * releasePower * 0.5f, this.mainRigidbody.transform);
					}

					if (this.fillAudio != null)
					{
						this.fillAudio.Stop(this.mainRigidbody.transform);
					}

					if (this.fireExtinguisher != null)
					{
						// Extinguisher size and strength fall to zero as either release power or
						// fill reaches zero, and at zero it is deactivated.
						var releaseExtinguishPower = releasePower * fill;
						this.fireExtinguisher.gameObject.SetActive(releaseExtinguishPower > 0);
						this.fireExtinguisher.strength = releaseExtinguishPower * fireExtinguisherStrength * fluidFireExtinguisherStrengthMod;
						this.fireExtinguisher.transform.localScale = Vector3.one * releaseExtinguishPower;
					}
				}

				// Scale runs from 1 when empty to maxBodySize when full.
				this.fillBody.transform.localScale = Vector3.one * (1 + fillInSineOut * (maxBodySize - 1));
				foreach (var cheek in this.cheecks)
				{
					cheek.transform.localScale = Vector3.one * (1 + fillInSineOut * (maxCheeksSize - 1));
				}
			}
			else
			{
				if (this.fireExtinguisher != null)
				{
					this.fireExtinguisher.gameObject.SetActive(false);
				}
			}

			// Decay is proportional to the multiplier. With deltaTime 0.02, a value of 2 drops to
			// 1.96, and it never goes below 1.
			this.sprintReleaseMultiplier = Mathf.Max(1, sprintReleaseMultiplier - sprintReleaseMultiplierDecrease * Time.deltaTime * sprintReleaseMultiplier);
		}

		protected override void FixedUpdate()
		{
			base.FixedUpdate();

			if (controls != null)
			{
				if (this.isInsideFluid == false)
				{
					if (fill > 0)
					{
						var releasePower = 1 - controls.action3KeyValue;
						// Thrust points opposite the emitter's forward axis, steered by move input
						// weighted by sprintReleaseMultiplier. The sum is normalized, then
						// multiplied by the multiplier again, so it changes both direction and
						// magnitude.
						this.mainRigidbody.AddForceAtPosition((controls.moveVector * sprintReleaseMultiplier + this.particles.transform.TransformDirection(Vector3.back)).normalized * maxReleaseStrength * fluidReleaseStrengthMod * releasePower * sprintReleaseMultiplier, this.mainRigidbody.transform.TransformPoint(Vector3.zero));
					}
				}
			}

			// Example: base mass 1, maxMass 3 and fill 0.5 give mass 2.
			this.mainRigidbody.mass = mass * (1 + fill * (maxMass - 1));
		}


		/// FireExtinguisher ///

		public int extinguisherIgnoreFireCount
		{
			get
			{
				return this.fireExtinguisher != null ? this.fireExtinguisher.ignoreFireCount : 0;
			}

			set
			{
				if (this.fireExtinguisher != null)
				{
					this.fireExtinguisher.ignoreFireCount = value;
				}
			}
		}

		/// PRIVATE METHODS ///////////////////////////////////////////////////////////

		private static float EaseVolumeFill(float f)
		{
			// Piecewise curve that rises linearly from 0 to 0.76 up to f 0.2, then follows 0.7 +
			// 0.3f. It meets at 0.76 and reaches 1 at f 1.
			if (f > 0.2f)
			{
				return 0.7f + 0.3f * f;
			}
			else
			{
				return f * 0.76f / 0.2f;
			}
		}
	}
}
