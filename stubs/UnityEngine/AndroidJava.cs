// Stand-in for Unity's AndroidJavaClass and UnityPlayer.UnitySendMessage (UnityEngine): Java classes resolve to C# static classes in namespace Android; callbacks reach named objects on the next frame.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>
		/// This stub frees nothing, unlike Unity, where Dispose releases the underlying Java
		/// reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			string last = className.Substring(className.LastIndexOf('.') + 1);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType("Android." + last);
				if (t != null)
				{
					type = t;
					break;
				}
			}
			if (type == null)
			{
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
		}

		/// <summary>
		/// This stub matches a method by name and parameter count only and ignores argument types.
		/// Unity instead looks the method up by a JNI signature built from the argument types.
		/// </summary>
		MethodInfo Method(string methodName, object[] args)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name == methodName && m.GetParameters().Length == (args == null ? 0 : args.Length))
				{
					return m;
				}
			}
			throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " in " + type.Name);
		}

		static object Invoke(MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(null, args == null || args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(Method(methodName, args), args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object r = Invoke(Method(methodName, args), args);
			return r == null ? default(T) : (T)Convert.ChangeType(r, typeof(T));
		}

	}

	public static class UnityPlayer
	{
		// Queued: delivered on the next frame to GameObject.Find(objectName).SendMessage(method, message).
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Engine.nextFrame.Add(() =>
			{
				GameObject g = GameObject.Find(objectName);
				if (g == null)
				{
					Debug.LogWarning("UnitySendMessage: no object " + objectName + " for " + methodName);
					return;
				}
				g.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
			});
		}
	}
}
