// The host's scene wiring: fills every unset serialized reference with a new object of the field's type, as a fully
// wired Unity scene would (singletons are shared; fields named *Prefab get an asset; art gets blank placeholders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Host;

namespace Example
{
    public static class Wire
    {
        /// <summary>
        /// Static, so it is shared across every scene built; a component is filled at most once.
        /// </summary>
        static readonly HashSet<Component> done = new HashSet<Component>();
        // The level's own pieces: the builders place them; a reference to one that a builder leaves unset is set at run time.
        static readonly Type[] placed = { typeof(Location), typeof(RoadBlock), typeof(Node), typeof(Player), typeof(Trailer), typeof(GasStation), typeof(NPC) };

        /// <summary>A new child object holding T (and what T requires).</summary>
        public static T Add<T>(Transform parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        public static GameObject Child(Transform parent, string name)
        {
            var g = new GameObject(name, typeof(RectTransform));
            // Passing false to SetParent keeps the local position, rotation and scale rather than
            // the world ones.
            g.transform.SetParent(parent, false);
            return g;
        }

        public static GameObject Prefab(string name)
        {
            // The flag is set only while the object is constructed; the finally clears it even if
            // construction throws.
            Engine.BuildingAsset = true;
            try { return new GameObject(name, typeof(RectTransform)); }
            finally { Engine.BuildingAsset = false; }
        }

        static bool Serialized(FieldInfo f)
        {
            // Follows Unity's serialization rule: public or marked SerializeField, and not static,
            // readonly or NonSerialized.
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static Component Existing(Type t)
        {
            // Returns the first component of any object in the engine that is assignable to t, or
            // null if there is none.
            foreach (GameObject g in Engine.Objects())
                foreach (Component c in g.GetComponents<Component>()) if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        static bool IsSingleton(Type t)
        {
            // A type counts as a singleton if it has a static field or property of its own type,
            // e.g. HeyzapHandler's static instance field and its Instance property.
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType == t)
                || t.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Any(p => p.PropertyType == t);
        }

        /// <summary>Fills the unset references of every component under root, and of what that creates.</summary>
        public static void All(GameObject root)
        {
            // Each pass fills the components not yet done, including those made by the previous
            // pass; the loop stops early when none remain, and stops after 12 passes even if some
            // remain.
            for (int pass = 0; pass < 12; pass++)
            {
                var todo = root.GetComponentsInChildren<Component>(true).Where(c => !done.Contains(c)).ToList();
                if (todo.Count == 0) return;
                // Each component is marked done before Fill, so the nested All calls that Make
                // runs for prefabs never fill it twice.
                foreach (Component c in todo) { done.Add(c); Fill(c); }
            }
        }

        public static void Fill(Component c)
        {
            // Skips the engine assembly's own components, except these five UI controls, whose
            // event fields still need filling.
            if (c.GetType().Assembly == typeof(Engine).Assembly && !(c is UnityEngine.UI.Button) && !(c is UnityEngine.UI.Toggle)
                && !(c is UnityEngine.UI.Slider) && !(c is UnityEngine.UI.ScrollRect) && !(c is UnityEngine.UI.InputField)) return;
            // Walks from the concrete type up to, but not including, MonoBehaviour; DeclaredOnly
            // makes each level report only its own fields, private ones included.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f) && f.GetValue(c) == null && !f.FieldType.IsAbstract
                        && (f.FieldType.Namespace == "UnityEngine.Events" || f.FieldType.BaseType?.Namespace == "UnityEngine.Events"))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));   // the serializer never leaves an event field null
                    if (Serialized(f) && f.GetValue(c) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));   // nor an array or List
                    // Fields that are not serialized, are not UnityEngine.Object references, or
                    // have one of the placed types stop here.
                    if (!Serialized(f) || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || placed.Contains(f.FieldType)) continue;
                    var value = f.GetValue(c) as UnityEngine.Object;
                    // Uses UnityEngine.Object's bool conversion, so a destroyed object also counts
                    // as unset.
                    if (value) continue;
                    object made = Make(f.FieldType, f.Name, c.transform);
                    if (made != null) f.SetValue(c, made);
                }
        }

        static object Make(Type type, string name, Transform parent)
        {
            // Matches "prefab" anywhere in the field name, ignoring case, e.g. "_labelPrefab".
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject))
            {
                // A prefab GameObject is built as an asset and then has its own references filled;
                // any other GameObject becomes a child of the component's object.
                GameObject g = prefab ? Prefab(name) : Child(parent, name);
                g.AddComponent<CanvasGroup>();
                if (prefab) All(g);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                // An existing singleton is shared instead of being made again; prefab fields
                // always get a new one.
                if (!prefab && IsSingleton(type) && Existing(type) is Component shared) return shared;
                if (type == typeof(Transform) || type == typeof(RectTransform)) return prefab ? Prefab(name).transform : Child(parent, name).transform;
                GameObject g = prefab ? Prefab(name) : Child(parent, name);
                Component made = g.AddComponent(type);
                if (prefab) All(g);
                return made;
            }
            // Other asset types need a public parameterless constructor; otherwise null is
            // returned and the field stays unset.
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
    }
}
