// Stand-in for Unity's serialization as Object.Instantiate uses it: which fields are serialized, and the
// hierarchy clone that copies them (deep for data, re-pointing references that lie inside the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType, true)) list.Add(f);
                }
            return cache[type] = list.ToArray();
        }

        internal static FieldInfo Field(Type type, string name) => Array.Find(Fields(type), f => f.Name == name);

        internal static Type ListElement(Type t) =>
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool IsDataClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) &&
            !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            var element = ListElement(t);
            if (element != null) return allowCollection && IsSerializable(element, false);
            // Here every value type except nullable, pointer and IntPtr types counts as
            // serialized, including custom structs that lack [Serializable]; Unity serializes a
            // custom struct only when it is marked [Serializable], so the clone can carry struct
            // fields that Unity would leave at their default.
            if (t.IsValueType) return Nullable.GetUnderlyingType(t) == null && !t.IsPointer && t != typeof(IntPtr);
            return IsDataClass(t);
        }

        internal static object Create(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            // This stub clones only a GameObject or a Component together with its whole
            // GameObject, and throws for any other Object; Unity's Object.Instantiate also copies
            // other Object types, such as a ScriptableObject or a Material.
            if (source == null) throw new ArgumentException($"Instantiate: cannot clone a {original.GetType().Name}.");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CloneObject(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);

            var src = source.transform;
            var dst = copy.transform;
            if (parent is null)
            {
                dst.localPosition = src.position;
                dst.localRotation = src.rotation;
            }
            else dst.Link(parent);
            Engine.Refresh(copy);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, false);
            copy.tag = source.tag;
            copy.SetActiveRaw(source.activeSelf);
            map[source] = copy;

            var src = (RectTransform)source.transform;
            var dst = (RectTransform)copy.transform;
            map[src] = dst;
            dst.localPosition = src.localPosition;
            dst.localRotation = src.localRotation;
            dst.localScale = src.localScale;
            dst.size = src.size;
            dst.offMin = src.offMin;
            dst.offMax = src.offMax;

            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in src.children)
                CloneObject(child.gameObject, map, pairs).transform.Link(dst);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Serial.Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return newArray;
                case IList list when Serial.ListElement(value.GetType()) != null:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map, depth));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            if (depth >= 10 || !Serial.IsDataClass(type)) return null;
            var copy = Serial.Create(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
