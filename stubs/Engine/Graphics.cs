// Stand-in for the Unity engine's graphics: camera, renderers, meshes, materials, shaders, textures, blits (values kept, nothing drawn).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public static class SystemInfo
	{
		// A test may turn it off.
		public static bool supportsImageEffects { get; set; } = true;
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged "MainCamera", else null.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>The screen's width over its height.</summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Host-facing: renders one frame. Each enabled MonoBehaviour on the camera's object that has
		/// OnRenderImage(RenderTexture source, RenderTexture destination) is called in component
		/// order, as the engine chains image effects: the first gets the camera's image, each
		/// destination is the next one's source, the last one's destination is null (the screen).
		/// </summary>
		public void Render()
		{
			var effects = new List<(MonoBehaviour mb, MethodInfo m)>();
			foreach (Component c in gameObject.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || !mb.enabled) continue;
				for (System.Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
					if (m != null) { effects.Add((mb, m)); break; }
				}
			}
			RenderTexture source = new RenderTexture();
			for (int i = 0; i < effects.Count; i++)
			{
				RenderTexture destination = i == effects.Count - 1 ? null : new RenderTexture();
				try { effects[i].m.Invoke(effects[i].mb, new object[] { source, destination }); }
				catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
				source = destination;
			}
		}
	}

	// Textures hold no pixels; nothing reads their size.
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class RenderTexture : Texture { }

	/// <summary>Stand-in shader: a test or the scene makes one; isSupported is settable.</summary>
	public class Shader : Object
	{
		public bool isSupported { get; set; } = true;
	}

	/// <summary>Keeps the values set on it so that a test can read them back.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			m_Name = source.m_Name;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }
		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
		public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public static class Graphics
	{
		// Host-facing readbacks of the last Blit.
		public static Texture lastSource { get; private set; }
		public static RenderTexture lastDestination { get; private set; }
		public static Material lastMaterial { get; private set; }

		/// <summary>Draws nothing: records its arguments.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			lastSource = source;
			lastDestination = dest;
			lastMaterial = mat;
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		Material m_Instance;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}

		/// <summary>
		/// As the engine's: the first read copies a shared material into this renderer's own
		/// instance ("name (Instance)"); a material set here is used as this renderer's own.
		/// </summary>
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared != null && !ReferenceEquals(shared, m_Instance))
				{
					m_Instance = new Material(shared) { name = shared.name + " (Instance)" };
					sharedMaterial = m_Instance;
				}
				return sharedMaterial;
			}
			set
			{
				m_Instance = value;
				sharedMaterial = value;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public int vertexCount { get { return m_Vertices.Length; } }

		/// <summary>Get: every sub-mesh's triangles in order. Set: one sub-mesh holding them.</summary>
		public int[] triangles
		{
			get
			{
				var all = new List<int>();
				foreach (int[] t in m_SubMeshes) all.AddRange(t);
				return all.ToArray();
			}
			set { m_SubMeshes = new List<int[]> { (int[])value.Clone() }; }
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set
			{
				while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
				if (m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { m_SubMeshes[submesh] = (int[])triangles.Clone(); }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		/// <summary>The game only sets it (a combined mesh, its own), so it is the shared mesh.</summary>
		public Mesh mesh { set { sharedMesh = value; } }
	}
}
