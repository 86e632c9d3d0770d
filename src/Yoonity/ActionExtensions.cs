using System;

namespace Yoonity
{
	public static class ActionExtensions
	{
		/// <summary>Invokes the action when it is not null.</summary>
		public static void Fire(this Action action)
		{
			if (action != null)
			{
				action();
			}
		}
	}
}
