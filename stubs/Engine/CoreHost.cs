// Stand-in for the Unity engine's player loop: the host (example, tests) runs frames and feeds input here.
using System;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>One frame: pending Awake/OnEnable, Start, Update, coroutines, LateUpdate, end-of-frame
		/// coroutines, due destroys, then a pending scene load.</summary>
		public static void Frame(float deltaTime = 1f / 30f) { Engine.Frame(deltaTime); }

		/// <summary>Frames until that much unscaled time has passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < frames; i++) Engine.Frame(deltaTime);
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame only.</summary>
		public static void PressKey(KeyCode key) { Input.s_Pressed.Add(key); }

		public static void SetSystemLanguage(SystemLanguage l) { Application.systemLanguage = l; }
		public static void SetReachability(NetworkReachability r) { Application.internetReachability = r; }

		/// <summary>Destroys every object (kept ones too), forgets loaded resources, clears PlayerPrefs and input,
		/// time 0 at scale 1, no pending load, active scene "". sceneLoaded subscribers stay.</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.transform.m_Parent == null) Engine.DestroyNow(go);
			Engine.s_Coroutines.Clear();
			Engine.s_PendingDestroys.Clear();
			Resources.s_Cache.Clear();
			PlayerPrefs.DeleteAll();
			Time.timeScale = 1f;
			Engine.s_Time = Engine.s_UnscaledTime = 0;
			Input.s_Pressed.Clear();
			Input.s_Down.Clear();
			SceneManagement.SceneManager.s_Pending = null;
			SceneManagement.SceneManager.s_Active = "";
		}
	}
}
