// Stand-in for the Unity engine: Animator (parameters and played state), legacy Animation, clips and state machine behaviours.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// Set by whoever builds the clip, since no asset is imported.
		public float length { get; set; }
	}

	public struct AnimatorStateInfo
	{
		readonly string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public bool IsName(string name) { return m_Name == name; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	// The controller asset: its clips give the states their lengths (a state is named like its clip),
	// and its behaviours hear every state it leaves.
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
		public List<StateMachineBehaviour> behaviours { get; } = new List<StateMachineBehaviour>();
	}

	// Holds parameters and the state given to Play (a MonoBehaviour here so that the frame loop ticks it). A state ends
	// after its clip's length (scaled by speed); it then exits back to no state.
	public class Animator : MonoBehaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		[System.NonSerialized]
		string m_State = "";
		[System.NonSerialized]
		float m_StateTime;

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		T Get<T>(string name)
		{
			object v;
			return m_Params.TryGetValue(name, out v) ? (T)v : default(T);
		}

		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public void SetTrigger(string name) { m_Params[name] = true; }

		public float GetLayerWeight(int layerIndex)
		{
			float w;
			return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : layerIndex == 0 ? 1f : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

		AnimationClip CurrentClip()
		{
			if (runtimeAnimatorController != null)
			{
				foreach (var clip in runtimeAnimatorController.animationClips)
				{
					if (clip != null && clip.name == m_State)
						return clip;
				}
			}
			return null;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State);
		}

		void NotifyExit()
		{
			if (runtimeAnimatorController == null || m_State == "")
				return;
			var info = GetCurrentAnimatorStateInfo(0);
			foreach (var b in runtimeAnimatorController.behaviours.ToArray())
				b.OnStateExit(this, info, 0);
		}

		void ChangeState(string stateName)
		{
			NotifyExit();
			m_State = stateName;
			m_StateTime = 0f;
		}

		// Playing the state that is already current does not restart it.
		public void Play(string stateName)
		{
			if (stateName != m_State)
				ChangeState(stateName);
		}

		void Update()
		{
			var clip = CurrentClip();
			if (clip == null)
				return;
			m_StateTime += Time.deltaTime * speed;
			if (m_StateTime >= clip.length)
				ChangeState("");
		}
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get; set; }
	}

	// Legacy animation: one state per clip name; a playing state's time runs by its speed (ticked like Animator).
	public sealed class Animation : MonoBehaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
					m_States[name] = state;
				}
				return state;
			}
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			foreach (var s in m_States.Values)
				s.enabled = false;
			this[animation].enabled = true;
			return true;
		}

		void Start()
		{
			Play();
		}

		void Update()
		{
			foreach (var s in m_States.Values)
			{
				if (!s.enabled)
					continue;
				s.time += Time.deltaTime * s.speed;
				if (s.clip != null && s.time >= s.length)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
