using System;
using System.Collections.Generic;
using UnityEngine;

namespace Yoonity
{
	/// <summary>A data asset loaded by <see cref="Yoonity.Game.GameDataManager"/>.</summary>
	public abstract class AbsGameData : ScriptableObject
	{
	}

	/// <summary>An inspector drawing hint for arrays; it changes nothing at run time.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class BetterArrayDrawerAttribute : Attribute
	{
	}
}

namespace Yoonity.Game
{
	/// <summary>
	/// Holds one loaded asset per data class: each AbsGameData subclass in the game comes from
	/// Resources "Data/&lt;TypeName&gt;".
	/// </summary>
	public static class GameDataManager
	{
		static readonly Dictionary<Type, AbsGameData> s_DataBases = new Dictionary<Type, AbsGameData>();

		public static void Load()
		{
			s_DataBases.Clear();
			foreach (Type type in typeof(GameDataManager).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(AbsGameData)) && !type.IsAbstract)
				{
					AbsGameData data = Resources.Load("Data/" + type.Name, type) as AbsGameData;
					if (data != null)
					{
						s_DataBases[type] = data;
					}
				}
			}
		}

		public static T GetDataBase<T>() where T : AbsGameData
		{
			AbsGameData data;
			s_DataBases.TryGetValue(typeof(T), out data);
			return data as T;
		}
	}
}
