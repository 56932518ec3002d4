// Stand-in for the Unity engine (not rebuilt here): audio keeps its state; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Settable in the stand-in only; Unity reads it from the sound file.
		public float length { get; set; } = 1f;
	}

	// isPlaying holds from Play until Stop/Pause or, unless looping, until the clip's length has passed in game time.
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] float m_SpatialBlend;
		[SerializeField] float m_DopplerLevel = 1f;
		[SerializeField] float m_MinDistance = 1f;
		[SerializeField] float m_MaxDistance = 500f;
		bool playing;
		float startTime;   // Time.time at which the clip's time 0 played
		float stoppedAt;   // the position while not playing

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp(value, 0f, 1f); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public float dopplerLevel { get { return m_DopplerLevel; } set { m_DopplerLevel = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }

		public bool isPlaying
		{
			get
			{
				if (playing && (m_Clip == null || !m_Loop && Time.time - startTime >= m_Clip.length))
				{
					playing = false;
					stoppedAt = 0f;
				}
				return playing;
			}
		}

		public float time
		{
			get
			{
				if (!isPlaying) return stoppedAt;
				float t = Time.time - startTime;
				return m_Clip.length > 0f ? t % m_Clip.length : 0f;
			}
			set
			{
				if (isPlaying) startTime = Time.time - value;
				else stoppedAt = value;
			}
		}

		// Starts from the position set while stopped (0 after Stop), as nothing plays without a clip.
		public void Play()
		{
			if (m_Clip == null) return;
			float from = isPlaying ? 0f : stoppedAt;
			playing = true;
			startTime = Time.time - from;
		}

		public void Pause()
		{
			stoppedAt = time;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			stoppedAt = 0f;
		}
	}
}
