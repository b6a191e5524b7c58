// Part of the stand-in for the Unity engine: Object.Instantiate, copying a hierarchy and the fields Unity serializes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Copies an object and its hierarchy as Unity's Instantiate does.</summary>
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, (Vector3 position, Quaternion rotation)? place)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(source, null))
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.defer++;
            try
            {
                root = CloneTree(source, null, map);
                root.name = source.name + "(Clone)";
                root.m_Transform.position = place?.position ?? source.m_Transform.position;
                root.m_Transform.rotation = place?.rotation ?? source.m_Transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
                }
            }
            finally
            {
                Engine.defer--;
            }
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = src.m_Transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActiveRaw(src.activeSelf);
            go.m_Transform.CopyValuesFrom(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            if (parent != null)
            {
                go.m_Transform.m_Parent = parent;
                parent.children.Add(go.m_Transform);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed) map[c] = go.AddRaw(c.GetType());
            }
            foreach (Transform child in src.m_Transform.children)
            {
                if (!child.destroyed) CloneTree(child.gameObject, go.m_Transform, map);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (IsSerialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        /// <summary>Unity's rule for the game's fields (public or [SerializeField], not [NonSerialized], of a
        /// serializable type); the stand-in's own fields are all copied unless [NonSerialized].</summary>
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            if (f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            // Any value type counts as serializable here, including a struct without
            // [Serializable]. Nested arrays and lists, such as int[][] or List<List<int>>, also
            // count. Unity would serialize neither of these.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Delegate d) return Remap(d, map);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 10)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        /// <summary>Listeners whose target is in the copied hierarchy point at the copy's counterpart.</summary>
        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate p = part;
                if (part.Target is Object o && map.TryGetValue(o, out Object target))
                {
                    p = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                }
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
