using UnityEngine;

namespace Yoonity
{
	/// <summary>
	/// A component with one live instance, reachable through <see cref="instance"/> once it has woken.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		public static T instance;

		protected virtual void Awake()
		{
			InitSinglenton(false);
		}

		/// <summary>
		/// Makes this the instance. A second live one destroys itself; a kept one survives scene loads.
		/// </summary>
		protected void InitSinglenton(bool dontDestroyOnLoad)
		{
			if (instance != null && instance != this)
			{
				Destroy(gameObject);
				return;
			}
			instance = (T)this;
			if (dontDestroyOnLoad)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
	}
}
