// Stand-in for the Unity engine's SceneManager, Resources, TextAsset, ScriptableObject, PlayerPrefs, Application and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		internal static string s_Active = "", s_Pending;

		/// <summary>Raised after a load drops the old objects; objects made in a handler wake after it returns.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { s_Pending = sceneName; }

		public static Scene GetActiveScene() { return new Scene { name = s_Active }; }

		internal static void LoadPending()
		{
			if (s_Pending == null) return;
			string sceneName = s_Pending;
			s_Pending = null;
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.transform.m_Parent == null && !go.m_DontDestroy) Engine.DestroyNow(go);
			s_Active = sceneName;
			Engine.s_Defer++;
			try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
			finally { Engine.s_Defer--; }
			Engine.WakeAll();
		}
	}
}

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd(); } }
	}

	public class ScriptableObject : Object { }

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			Converters = { new JsonStringEnumConverter() },
		};
		static GameObject s_Holder;

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>`Resources/&lt;path&gt;.&lt;any extension&gt;` beside the program as the asked type; null where no file is.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (s_Cache.TryGetValue((path, systemTypeInstance), out Object cached) && cached) return cached;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			string found = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
			if (found == null) return null;
			Object loaded = null;
			if (systemTypeInstance == typeof(GameObject))
			{
				// A blank placeholder: an object kept under an inactive holder, as a prefab is.
				if (!s_Holder)
				{
					s_Holder = new GameObject("Resources");
					s_Holder.SetActive(false);
					Object.DontDestroyOnLoad(s_Holder);
				}
				// The file's contents are never read: the stub returns an empty object carrying
				// only the file's name, unlike Unity, which loads the prefab with its components
				// and children.
				loaded = new GameObject(file);
				((GameObject)loaded).transform.parent = s_Holder.transform;
			}
			else if (systemTypeInstance == typeof(TextAsset))
				loaded = new TextAsset { bytes = File.ReadAllBytes(found) };
			else if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
				loaded = (Object)JsonSerializer.Deserialize(File.ReadAllText(found), systemTypeInstance, s_Json);
			// Any type other than GameObject, TextAsset or a ScriptableObject gives null here,
			// unlike Unity, which also loads textures, materials and other asset types.
			if (loaded == null) return null;
			loaded.name = file;
			return s_Cache[(path, systemTypeInstance)] = loaded;
		}
	}

	/// <summary>Saved preferences, kept in memory for the process.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { s_Values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { s_Values[key] = value; }
		public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
		public static void DeleteAll() { s_Values.Clear(); }
		/// <summary>
		/// Save writes nothing in this stub, so preferences last only for the process; Unity writes
		/// them to persistent storage.
		/// </summary>
		public static void Save() { }
	}

	public enum SystemLanguage { English, German, Japanese, Portuguese }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
	}

	/// <summary>Writes to the console as "[Log] …", "[Warning] …", "[Error] …".</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine("[Log] " + message); }
		/// <summary>
		/// The context object is ignored here; Unity uses it to link the message to that object in
		/// the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("[Error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}
