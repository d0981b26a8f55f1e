// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: play state and time only, nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		internal Animation m_Owner;
		internal bool m_Playing;
		internal float m_StartTime;
		float m_Speed = 1f, m_Time;

		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;

		public float length { get { return clip != null ? clip.length : 0f; } }

		// Time runs from the moment Play was called, at the state's speed.
		public float time
		{
			get { return m_Playing ? m_Time + (Time.time - m_StartTime) * m_Speed : m_Time; }
			set { m_Time = value; m_StartTime = Time.time; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Time = time; m_StartTime = Time.time; m_Speed = value; }
		}

		// A clip that does not loop stops when its time runs past its length.
		internal bool running
		{
			get
			{
				if (!m_Playing)
					return false;
				WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
					return true;
				if (m_Speed != 0f && (time >= length || time < 0f))
				{
					m_Time = Mathf.Clamp(time, 0f, length);
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		public static implicit operator bool(AnimationState s)
		{
			return s != null;
		}
	}

	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[NonSerialized] Dictionary<string, AnimationState> m_States;

		public bool playAutomatically = true;
		public WrapMode wrapMode;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_States == null)
				{
					m_States = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in m_Animations)
					{
						if (c != null)
							AddClip(c, c.name);
					}
					if (m_Animation != null && !m_States.ContainsKey(m_Animation.name))
						AddClip(m_Animation, m_Animation.name);
				}
				return m_States;
			}
		}

		public AnimationState this[string name]
		{
			get { return States.TryGetValue(name, out AnimationState s) ? s : null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States[newName] = new AnimationState { m_Owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode };
		}

		public AnimationClip GetClip(string name)
		{
			return this[name]?.clip;
		}

		public bool Play()
		{
			return m_Animation != null && Play(m_Animation.name);
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			// Every other state stops here, while Unity's Play by default stops only the states on
			// the same layer.
			foreach (AnimationState other in States.Values)
			{
				if (other != s)
					other.m_Playing = false;
			}
			if (!s.m_Playing)
				s.time = 0f;
			s.m_Playing = true;
			s.m_StartTime = Time.time;
			return true;
		}

		/// <summary>
		/// The fade length is ignored and the state plays at once, while Unity blends into it over
		/// fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.running;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
				Stop(s);
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				Stop(s);
		}

		static void Stop(AnimationState s)
		{
			s.m_Playing = false;
			s.time = 0f;
		}

		internal override void OnStateChanged(bool on)
		{
			if (on && playAutomatically && m_Animation != null)
				Play();
		}
	}
}
