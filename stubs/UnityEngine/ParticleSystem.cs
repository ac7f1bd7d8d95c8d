// Stand-in for UnityEngine.ParticleSystem and its modules, ParticleSystemStopAction and ParticleSystemStopBehavior (engine
// rendering placeholder): no particles are simulated; the system keeps its play state and module values (the module
// structs write through to their system), and applies its stop action when stopped. It comes with its renderer.

namespace UnityEngine
{
	public enum ParticleSystemStopAction
	{
		Disable = 1,
		Destroy = 2
	}

	public enum ParticleSystemStopBehavior
	{
		StopEmitting = 1
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		private MinMaxCurve m_StartSize = new MinMaxCurve(1f);
		private MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
		private ParticleSystemStopAction m_StopAction;
		private MinMaxCurve m_RateOverTime = new MinMaxCurve(10f);
		private MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(Color.white);
		private float m_SizeMultiplier = 1f;

		public bool isPlaying { get; private set; }

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
		public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);

		/// <summary>Plays the system and the systems below it.</summary>
		public void Play()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
				system.isPlaying = true;
			isPlaying = true;
		}

		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

		/// <summary>Stops the system (and, with withChildren, the systems below it); the stop action then applies to each.</summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
				{
					if (child != this)
						child.Stop(false, stopBehavior);
				}
			}
			if (!isPlaying)
				return;
			isPlaying = false;
			// With no particles to wait for, this stub applies the stop action at once. Unity
			// applies it only after the stopped system's remaining particles have died.
			if (m_StopAction == ParticleSystemStopAction.Disable)
				gameObject.SetActive(false);
			else if (m_StopAction == ParticleSystemStopAction.Destroy)
				Object.Destroy(gameObject);
		}

		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant) { constantMin = constant; constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
		}

		public struct MinMaxGradient
		{
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color color) { colorMin = color; colorMax = color; }
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_ParticleSystem;
			internal MainModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

			public MinMaxCurve startSize { get { return m_ParticleSystem.m_StartSize; } set { m_ParticleSystem.m_StartSize = value; } }
			public MinMaxCurve startSpeed { get { return m_ParticleSystem.m_StartSpeed; } set { m_ParticleSystem.m_StartSpeed = value; } }
			public ParticleSystemStopAction stopAction { get { return m_ParticleSystem.m_StopAction; } set { m_ParticleSystem.m_StopAction = value; } }
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_ParticleSystem;
			internal EmissionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

			public MinMaxCurve rateOverTime { get { return m_ParticleSystem.m_RateOverTime; } set { m_ParticleSystem.m_RateOverTime = value; } }
		}

		public struct ColorOverLifetimeModule
		{
			private readonly ParticleSystem m_ParticleSystem;
			internal ColorOverLifetimeModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

			public MinMaxGradient color { get { return m_ParticleSystem.m_ColorOverLifetime; } set { m_ParticleSystem.m_ColorOverLifetime = value; } }
		}

		public struct SizeOverLifetimeModule
		{
			private readonly ParticleSystem m_ParticleSystem;
			internal SizeOverLifetimeModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

			public float sizeMultiplier { get { return m_ParticleSystem.m_SizeMultiplier; } set { m_ParticleSystem.m_SizeMultiplier = value; } }
		}
	}
}
