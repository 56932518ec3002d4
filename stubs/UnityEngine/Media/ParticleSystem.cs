// Stand-in for the Unity engine (not rebuilt here): ParticleSystem keeps its playing state and emission rate; no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] bool m_Loop = true;
		[SerializeField] float m_Duration = 5f;
		[SerializeField] float m_RateOverTime = 10f;
		bool playing;
		float startTime;

		// Stand-in only (Unity's main.loop / main.duration): a system that does not loop stops after its duration.
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float duration { get { return m_Duration; } set { m_Duration = value; } }

		public bool isPlaying
		{
			get
			{
				if (playing && !m_Loop && Time.time - startTime >= m_Duration) playing = false;
				return playing;
			}
		}

		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve rateOverTime
			{
				get { return system.m_RateOverTime; }
				set { system.m_RateOverTime = value.constant; }
			}
		}

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { this.constant = constant; }

			public float constant { get; set; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
	}
}
