// Stand-in for the Unity engine's inspector attributes, Screen, audio, Animator, ParticleSystem and the UnityEngine.UI namespace.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	// Size of the (absent) screen in pixels.
	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
	}

	public class AudioClip : Object { }

	// Plays nothing.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play() { }
		public void PlayOneShot(AudioClip clip) { }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public enum AnimatorUpdateMode { Normal, UnscaledTime }

	// The state the Animator last played: its normalizedTime is the time since Play (scaled, or
	// unscaled in UnscaledTime mode) over a one-second clip, so it reaches 1 a second after Play.
	public struct AnimatorStateInfo
	{
		internal string m_Name;

		public float normalizedTime { get; internal set; }

		// Accepts the bare state name or "Base Layer.<name>".
		public bool IsName(string name) { return name == m_Name || name == "Base Layer." + m_Name; }
	}

	public class Animator : Behaviour
	{
		const float ClipLength = 1f;
		string m_State = "";
		float m_StartTime;
		public AnimatorUpdateMode updateMode;

		float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

		public void Play(string stateName)
		{
			m_State = stateName;
			m_StartTime = Now;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State, normalizedTime = (Now - m_StartTime) / ClipLength };
		}

		// No blending here: never in a transition.
		public bool IsInTransition(int layerIndex) { return false; }
	}

	// Emits nothing; duration is the system's length in seconds (the engine's default 5).
	public class ParticleSystem : Component
	{
		public float duration { get; } = 5f;
	}
}

// Named by `using UnityEngine.UI;` only; a namespace needs a type to exist in the assembly.
namespace UnityEngine.UI
{
	static class NamespaceMarker { }
}
