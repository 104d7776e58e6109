// Object.Instantiate for the stand-in: clones the whole hierarchy, copies public and
// [SerializeField] fields (deep-copying [Serializable] classes, lists and arrays), points
// references inside the clone at the clone's own objects, and leaves other fields with their
// initialisers, as Unity's serialization does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (original == null || source == null)
                throw new ArgumentException("The Object you want to instantiate is null or not a GameObject or Component.");

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), typeof(Object), map);
            }
            if (parent != null)
            {
                root.transform.m_Parent = parent;
                parent.m_Children.Add(root.transform);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (parent == null || !parent.gameObject.m_IsAsset)
                Engine.Adopt(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.tag = source.tag;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.transform.m_LocalPosition = source.transform.m_LocalPosition;
            go.transform.m_LocalRotation = source.transform.m_LocalRotation;
            go.transform.m_LocalScale = source.transform.m_LocalScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject copy = CloneTree(child.gameObject, map);
                copy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(copy.transform);
            }
            return go;
        }

        static bool IsSerialized(FieldInfo f)
        {
            // Auto-property backing fields (names starting with "<") are skipped here even when
            // marked [field: SerializeField], unlike Unity, which serializes and copies them.
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && !f.Name.StartsWith("<")
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.");
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        /// <summary>
        /// Whether Unity would serialize a field of this type.
        /// </summary>
        static bool Serializable(Type t)
        {
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (IsList(t))
                return Serializable(t.GetGenericArguments()[0]);
            // Here any struct counts, and arrays or lists of arrays or lists recurse, so such
            // fields get copied; Unity skips custom structs without [Serializable] and does not
            // serialize nested arrays or lists.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        static void CopyFields(object source, object target, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f) && Serializable(f.FieldType))
                        f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map));
                }
            }
        }

        static object CloneValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            Object obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CloneValue(source.GetValue(i), type.GetElementType(), map), i);
                return copy;
            }
            if (IsList(type))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CloneValue(item, type.GetGenericArguments()[0], map));
                return copy;
            }
            if (IsSerializableClass(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, value.GetType(), typeof(object), map);
                return copy;
            }
            // A struct comes back as a plain copy without its fields being walked, so an Object
            // reference inside it keeps pointing at the original hierarchy, unlike Unity, which
            // remaps such references.
            return value;
        }
    }
}
