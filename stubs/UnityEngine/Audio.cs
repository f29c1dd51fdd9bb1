// Stand-in for the Unity engine: audio sources, listener and low-pass filter (state and play position only, nothing is heard).
namespace UnityEngine
{
	// A playing source's position runs on unscaled time times pitch; without loop it stops at the clip's end.
	public sealed class AudioSource : Behaviour
	{
		float m_Volume = 1f, m_SpatialBlend, m_Pitch = 1f;
		[System.NonSerialized]
		bool m_Playing;
		[System.NonSerialized]
		float m_StartTime, m_StartPosition;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }

		public float pitch
		{
			get { return m_Pitch; }
			set
			{
				m_StartPosition = time;
				m_StartTime = Time.unscaledTime;
				m_Pitch = value;
			}
		}

		float Position { get { return m_Playing ? m_StartPosition + (Time.unscaledTime - m_StartTime) * m_Pitch : m_StartPosition; } }
		bool Ended { get { return !loop && clip != null && Position >= clip.length; } }

		public float time
		{
			get
			{
				if (Ended)
					Stop();
				float t = Position;
				return loop && clip != null && clip.length > 0f ? t % clip.length : t;
			}
			set
			{
				m_StartPosition = value;
				m_StartTime = Time.unscaledTime;
			}
		}

		public bool isPlaying
		{
			get
			{
				if (m_Playing && Ended)
					Stop();
				return m_Playing;
			}
		}

		public void Play()
		{
			if (clip == null)
				return;
			m_Playing = true;
			m_StartPosition = 0f;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
			m_StartPosition = 0f;
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
	}
}
