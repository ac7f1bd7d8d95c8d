using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
	/// <summary>
	/// Liquid volume. Keeps one RigidbodyData per body inside (made on its first collider, dropped
	/// when its last one leaves) and lets mosquitoes inside fill up with this fluid.
	/// </summary>
	public class FluidArea : Area
	{
		public bool mosquitoAllowed = true;
		[Header("Fluid taken by a mosquito")]
		public float fireExtinguisherStrengthMod = 1;
		public Material bodyMaterial;
		public Material particleMaterial;
		public bool particlesColorEnabled;
		public ParticleSystem.MinMaxGradient particlesColor;

		private List<RigidbodyData> rigidbodyData = new List<RigidbodyData>();

		protected class RigidbodyData
		{
			public Rigidbody rigidbody;
			public int collidersCount;
			public Mosquito mosquito;

			public RigidbodyData(Collider collider)
			{
				rigidbody = collider.attachedRigidbody;
				collidersCount = 1;
			}
		}

		/// <summary>
		/// A mosquito whose body enters takes this fluid: it fills while inside and sprays it
		/// afterwards.
		/// </summary>
		protected virtual RigidbodyData GetNewRigidbodyData(Collider collider)
		{
			RigidbodyData data = new RigidbodyData(collider);
			data.mosquito = mosquitoAllowed ? collider.GetComponentInParent<Mosquito>() : null;
			if (data.mosquito != null)
			{
				data.mosquito.isInsideFluid = true;
				data.mosquito.fluidFireExtinguisherStrengthMod = fireExtinguisherStrengthMod;
				data.mosquito.fluidBodyMaterial = bodyMaterial;
				data.mosquito.fluidParticleMaterial = particleMaterial;
				if (data.mosquito.particles != null)
				{
					if (particlesColorEnabled)
					{
						data.mosquito.SetFluidParticlesColor(particlesColor);
					}
					else
					{
						data.mosquito.SetFluidParticlesColorDefault();
					}
				}
			}
			return data;
		}

		/// <summary>
		/// The mosquito stays inside while another of its bodies is still in the fluid.
		/// </summary>
		protected virtual void RemoveRigidbodyData(RigidbodyData data)
		{
			if (data.mosquito != null && !rigidbodyData.Exists(x => x.mosquito == data.mosquito))
			{
				data.mosquito.isInsideFluid = false;
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.isTrigger || other.attachedRigidbody == null)
			{
				return;
			}
			for (int i = 0; i < rigidbodyData.Count; i++)
			{
				if (rigidbodyData[i].rigidbody == other.attachedRigidbody)
				{
					rigidbodyData[i].collidersCount++;
					return;
				}
			}
			rigidbodyData.Add(GetNewRigidbodyData(other));
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.isTrigger)
			{
				return;
			}
			for (int i = 0; i < rigidbodyData.Count; i++)
			{
				if (rigidbodyData[i].rigidbody == other.attachedRigidbody)
				{
					if (--rigidbodyData[i].collidersCount <= 0)
					{
						Remove(rigidbodyData[i]);
					}
					return;
				}
			}
		}

		/// <summary>
		/// Exits are not reported while the area is inactive, so everything inside leaves here.
		/// </summary>
		private void OnDisable()
		{
			while (rigidbodyData.Count > 0)
			{
				Remove(rigidbodyData[rigidbodyData.Count - 1]);
			}
		}

		private void Remove(RigidbodyData data)
		{
			rigidbodyData.Remove(data);
			if (data.rigidbody != null)
			{
				RemoveRigidbodyData(data);
			}
		}
	}
}
