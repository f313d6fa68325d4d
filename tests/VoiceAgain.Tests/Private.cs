using System;
using System.Reflection;

namespace VoiceAgain.Tests
{
	/// <summary>
	/// Reaches a form's controls and handlers the way its designer code joins them.
	/// </summary>
	internal static class Private
	{
		private const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		public static T Get<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, Flags).GetValue(target);
		}

		public static object Call(object target, string name, params object[] args)
		{
			foreach (MethodInfo method in target.GetType().GetMethods(Flags))
			{
				if (method.Name == name && method.GetParameters().Length == args.Length)
				{
					return method.Invoke(target, args);
				}
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}
	}
}
