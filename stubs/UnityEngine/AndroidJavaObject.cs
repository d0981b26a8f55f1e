// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: calls go to .NET classes marked [JavaClass("java.class.Name")].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		static Dictionary<string, Type> s_Classes;

		internal Type m_Class;
		internal object m_Object;

		/// <summary>
		/// Unity's AndroidJavaObject can be built publicly from a Java class name and constructor
		/// arguments, but this stub can only be built internally, from a .NET type and instance.
		/// </summary>
		internal AndroidJavaObject(Type type, object obj)
		{
			m_Class = type;
			m_Object = obj;
		}

		internal static Type FindClass(string className)
		{
			if (s_Classes == null)
			{
				s_Classes = new Dictionary<string, Type>();
				foreach (Type t in EngineHost.AllTypes())
				{
					JavaClassAttribute attr = t.GetCustomAttribute<JavaClassAttribute>();
					if (attr != null)
						s_Classes[attr.name] = t;
				}
			}
			if (!s_Classes.TryGetValue(className, out Type type))
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return type;
		}

		static object[] Unwrap(object[] args)
		{
			return args.Select(a => a is AndroidJavaObject o ? o.m_Object : a).ToArray();
		}

		/// <summary>
		/// Takes the first public .NET method whose name and argument count match and whose
		/// arguments all convert, whereas Unity resolves a Java method through JNI.
		/// </summary>
		object Invoke(string methodName, bool isStatic, object[] args)
		{
			args = Unwrap(args ?? new object[0]);
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in m_Class.GetMethods(flags))
			{
				ParameterInfo[] p = m.GetParameters();
				if (m.Name != methodName || p.Length != args.Length)
					continue;
				object[] converted = new object[args.Length];
				bool ok = true;
				for (int i = 0; i < args.Length && ok; i++)
					ok = TryConvert(args[i], p[i].ParameterType, out converted[i]);
				if (!ok)
					continue;
				try
				{
					return m.Invoke(isStatic ? null : m_Object, converted);
				}
				catch (TargetInvocationException e)
				{
					throw new AndroidJavaException(e.InnerException.ToString());
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in " + m_Class.Name);
		}

		static bool TryConvert(object value, Type type, out object result)
		{
			result = value;
			if (value == null)
				return !type.IsValueType;
			if (type.IsInstanceOfType(value))
				return true;
			try
			{
				result = Convert.ChangeType(value, type);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		static T Result<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
			if (value == null)
				return default(T);
			if (value is T t)
				return t;
			return (T)Convert.ChangeType(value, typeof(T));
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, false, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, true, args)); }

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (f == null)
				throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName + " in " + m_Class.Name);
			return Result<T>(f.GetValue(null));
		}

		/// <summary>
		/// Only drops the wrapped .NET object, while Unity releases the Java reference here.
		/// </summary>
		public void Dispose()
		{
			m_Object = null;
		}

		public override string ToString()
		{
			return m_Object != null ? m_Object.ToString() : m_Class.Name;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null)
		{
		}
	}
}
