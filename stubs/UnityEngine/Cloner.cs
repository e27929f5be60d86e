// Instantiate of the stand-in engine: copies a GameObject with its children and components, and
// their serialized fields (public or [SerializeField]) as Unity does; references into the copied
// hierarchy are pointed at the copies. The copy then wakes like a new object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object asset = original.ShallowCopy();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Shell(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            clone.name = source.name + "(Clone)";

            bool active = clone.activeSelf;
            clone.SetActiveSilently(false);
            if (parent != null)
                clone.transform.SetParent(parent, false);
            if (parent == null || worldPositionStays)
            {
                clone.transform.position = source.transform.position;
                clone.transform.rotation = source.transform.rotation;
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            foreach (Object o in map.Values)
            {
                if (o is GameObject)
                    Engine.Register((GameObject)o);
                else if (o is MonoBehaviour)
                    Engine.OnComponentAdded((MonoBehaviour)o);
            }
            clone.SetActiveSilently(active);
            Engine.Activate(clone);
            return component != null ? map[component] : clone;
        }

        static GameObject Shell(GameObject source, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            GameObject go = new GameObject(source.name, false, t);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    go.components.Add(copy);
                    map[c] = copy;
                }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Shell(child.gameObject, map);
                childCopy.transform.SetParent(t, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t) &&
                   (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine"));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            // A null field of a serializable class stays null in the copy, whereas Unity's
            // serializer can't hold null for such classes and gives the copy a new default
            // instance.
            if (value == null)
                return null;
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string))
                return value;
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(Copy(source.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                    copy.Add(Copy(item, map));
                return copy;
            }
            // The copy keeps the value's runtime type, so a subclass held in a base-class field
            // stays a subclass here; Unity copies plain serialized fields as their declared type.
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            // Nested classes are copied to any depth here, while Unity stops serializing nested
            // classes after ten levels.
            CopyFields(value, instance, t, map);
            return instance;
        }
    }
}
