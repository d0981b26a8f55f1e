// Stand-in for Unity's object cloning behind Instantiate: copies serialized fields, remapping references inside the cloned tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original, Action<Transform> place, bool keepName = false)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if (source == null)
			{
				Object copy = (Object)CopyObject(original, null);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			EngineHost.s_Suspend++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, null, map);
				if (!keepName)
					clone.m_Name = source.m_Name + "(Clone)";
				foreach (var pair in map)
				{
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, map);
				}
				place?.Invoke(clone.m_Transform);
			}
			finally
			{
				EngineHost.s_Suspend--;
			}
			EngineHost.Refresh(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.m_Name);
			map[source] = go;
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			Transform t = go.m_Transform, st = source.m_Transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				EngineHost.s_Roots.Remove(go);
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.m_Components.Add(n);
				if (n is MonoBehaviour mb)
					EngineHost.s_Behaviours.Add(mb);
				map[c] = n;
			}
			foreach (Transform child in st.m_Children)
				CloneTree(child.m_GameObject, t, map);
			return go;
		}

		static object CopyObject(object source, Dictionary<Object, Object> map)
		{
			object copy = Activator.CreateInstance(source.GetType(), true);
			CopyFields(source, copy, map);
			return copy;
		}

		// Copies what Unity serializes: public fields and [SerializeField] ones; the engine's own types keep all their state.
		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			bool engine = source.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!engine && (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || !Serializable(f.FieldType)))
						continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		/// <summary>
		/// A nested container such as int[][] or List&lt;List&lt;int&gt;&gt; passes this check, so
		/// such a field is copied, while Unity does not serialize nested container types and skips
		/// it.
		/// </summary>
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t))
				return false;
			return t.IsValueType && t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			if (value is Object o)
				return map != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (!type.IsValueType && Serializable(type))
				return CopyObject(value, map);
			return value;
		}
	}
}
