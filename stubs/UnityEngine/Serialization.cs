// Stand-in for Unity's serialization: serialized fields are never null (strings, lists, arrays and
// [Serializable] objects), Instantiate deep-copies a hierarchy with references inside the copy
// pointing into the copy, and a scene fills what its inspector would have set with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class ScriptableObject : Object { }

    public static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity saves: public or [SerializeField], not static, const or [NonSerialized].</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine" && t != type && IsEngineBase(t)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Public fields of any type count here, dictionaries and interfaces included,
                    // though Unity does not serialize those.
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) fields.Add(f);
                }
            }
            return s_fields[type] = fields.ToArray();
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(ScriptableObject);
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>Gives null strings, lists, arrays and [Serializable] objects their empty values.</summary>
        public static void FillDefaults(object obj, int depth = 0)
        {
            if (obj == null || depth > 6) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (t == typeof(string)) value = string.Empty;
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) value = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) value = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(obj, value);
                }
                if (IsSerializableClass(t)) FillDefaults(value, depth + 1);
                else if (value is IList list && (IsList(t) || t.IsArray))
                    foreach (object item in list) if (item != null && IsSerializableClass(item.GetType())) FillDefaults(item, depth + 1);
            }
        }

        // ----- Instantiate -----------------------------------------------------------------------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any other Object, a Material or Texture for instance, fails this cast to Component,
            // where Unity's Instantiate copies it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = CloneHierarchy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component from) ((Component)pair.Value).AfterClone(from);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (Transform t in root.transform.SelfAndDescendants()) Engine.Register(t.gameObject);
            if (root.activeInHierarchy) Engine.Activated(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.m_inScene = true;
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            Transform t = go.transform;
            if (parent != null)
            {
                parent.m_children.Add(t);
                t.m_parent = parent;
            }
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                go.AddComponentRaw(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children) CloneHierarchy(child.gameObject, t, map);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out object mapped) ? mapped : obj;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), map), i);
                return dst;
            }
            if (IsList(t))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) dst.Add(CopyValue(item, map));
                return dst;
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(value, copy, map);
                return copy;
            }
            // A value of any other type, a dictionary for instance, is shared between original and
            // copy, whereas Unity does not serialize it, so its copy keeps what the constructor
            // and field initializers give.
            return value;
        }

        // ----- Scene placeholders ----------------------------------------------------------------

        /// <summary>
        /// What a scene's inspector would have set and nothing supplies: a GameObject gets a blank
        /// inactive child (a popup or effect the code shows), a Transform a blank active child, an engine or NGUI component a blank child carrying it, a material, shader or clip a blank one, one of the game's own
        /// components a blank prefab carrying it (kept out of the scene until instantiated).
        /// </summary>
        public static void FillPlaceholders(GameObject root)
        {
            Dictionary<Type, Component> prefabs = new Dictionary<Type, Component>();
            foreach (Transform t in root.transform.SelfAndDescendants().ToArray())
                foreach (Component c in t.gameObject.m_components.ToArray())
                    FillReferences(c, prefabs, 0);
        }

        private static void FillReferences(Component c, Dictionary<Type, Component> prefabs, int depth)
        {
            if (c.GetType().Assembly != typeof(Object).Assembly) FillReferences(c, c, prefabs, depth);
        }

        private static void FillReferences(Component owner, object target, Dictionary<Type, Component> prefabs, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (IsSerializableClass(t) && value != null && depth < 4) FillReferences(owner, value, prefabs, depth + 1);
                if (!typeof(Object).IsAssignableFrom(t) || value as Object != null) continue;
                Object placeholder = Placeholder(owner, f.Name, t, prefabs, depth);
                if (placeholder != null) f.SetValue(target, placeholder);
            }
        }

        private static Object Placeholder(Component owner, string name, Type t, Dictionary<Type, Component> prefabs, int depth)
        {
            if (t == typeof(GameObject) || t == typeof(Transform))
            {
                GameObject child = new GameObject(name, false);
                child.m_activeSelf = t == typeof(Transform);
                child.transform.SetParent(owner.transform, false);
                return t == typeof(GameObject) ? (Object)child : child.transform;
            }
            if (t == typeof(Material) || t == typeof(AnimationClip) || t == typeof(Shader))
                return (Object)Activator.CreateInstance(t);
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return null;
            if (t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Stubs")
            {
                GameObject child = new GameObject(name, false);
                child.transform.SetParent(owner.transform, false);
                return child.AddComponent(t);
            }
            if (depth > 1) return null;
            if (prefabs.TryGetValue(t, out Component cached)) return cached;
            GameObject prefab = Engine.CreatePrefab(t.Name);
            Component comp = prefab.AddComponent(t);
            prefabs[t] = comp;
            FillReferences(comp, prefabs, depth + 1);
            return comp;
        }
    }
}
