// Stand-in for Unity's Instantiate: copies a GameObject tree the way Unity's serializer does (plain .NET reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    static class Cloner {
        static readonly Assembly engineAsm = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp) {
                var copy = (GameObject)Clone(comp.gameObject, parent, worldStays, pos, rot);
                return copy.components[comp.gameObject.components.IndexOf(comp)];
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject g) return CloneTree(g, parent, worldStays, pos, rot, map);
            var o = (Object)NewInstance(original.GetType());
            map[original] = o;
            CopyFields(original, o, map);
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CloneTree(GameObject g, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, Dictionary<object, object> map) {
            Vector3 wp = g.transform.position; Quaternion wr = g.transform.rotation;
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CreateCopy(g, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = g.name + "(Clone)";
            root.sceneHandle = SceneManager.CurrentHandle;
            if (parent != null) { root.transform.parentTr = parent; parent.children.Add(root.transform); }
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            else if (parent == null || worldStays) { root.transform.position = wp; root.transform.rotation = wr; }
            Engine.RegisterClone(root);
            return root;
        }

        static GameObject CreateCopy(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
            var c = new GameObject(src.name, true) { active = src.active, tag = src.tag, layer = src.layer };
            map[src] = c;
            foreach (var sc in src.components) {
                Component dc;
                if (sc is Transform st) {
                    if (st.GetType() != typeof(Transform)) {
                        var t = (Transform)NewInstance(st.GetType());
                        t.gameObject = c;
                        t.TakeOver(c.transform);
                    }
                    dc = c.transform;
                    c.transform.localPosition = st.localPosition;
                    c.transform.localRotation = st.localRotation;
                    c.transform.localScale = st.localScale;
                } else {
                    dc = (Component)NewInstance(sc.GetType());
                    dc.gameObject = c;
                    c.components.Add(dc);
                }
                map[sc] = dc;
                pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
            }
            foreach (var child in src.transform.children) {
                var cc = CreateCopy(child.gameObject, map, pairs);
                cc.transform.parentTr = c.transform;
                c.transform.children.Add(cc.transform);
            }
            return c;
        }

        internal static object NewInstance(Type t) {
            try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Copies the fields Unity would serialize (for engine stand-in types: all instance fields but the engine's own bookkeeping).
        static void CopyFields(object src, object dst, Dictionary<object, object> map) {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) {
                if (t == typeof(Component) || t == typeof(Transform) || t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == engineAsm;
                foreach (var f in t.GetFields(Fields)) {
                    if (!engine && !IsSerialized(f)) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map, engine));
                }
            }
        }

        static bool IsSerialized(FieldInfo f) {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engineAsm) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object Map(object value, Dictionary<object, object> map, bool engine) {
            // A null field stays null on the clone, while Unity's serializer gives a null field of
            // a serializable class type a new default instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (t.IsValueType) {
                if (t.Assembly == engineAsm || t.Namespace != null && t.Namespace.StartsWith("System")) return value;
                var box = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, box, map);
                return box;
            }
            // References are tracked through the map, so two fields sharing one plain object share
            // its single copy and cycles survive; Unity's serializer writes such objects inline,
            // so its clone gets separate copies.
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Delegate d) {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                    result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out var target)
                        ? Delegate.CreateDelegate(d.GetType(), target, part.Method) : part);
                return result;
            }
            if (value is Array arr) {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[value] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Map(arr.GetValue(i), map, engine), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (var item in (IList)value) list.Add(Map(item, map, engine));
                return list;
            }
            if (engine && value is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null) {
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (DictionaryEntry e in dict) copy[Map(e.Key, map, engine)] = Map(e.Value, map, engine);
                return copy;
            }
            if (t.Assembly == engineAsm || t.IsSerializable && IsSerializableType(t)) {
                // The copy takes the value's runtime type and nests to any depth, while Unity's
                // serializer uses the field's declared type, dropping a subclass, and stops at a
                // fixed nesting depth.
                var copy = NewInstance(t);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
