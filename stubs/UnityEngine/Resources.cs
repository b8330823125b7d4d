// Stand-in for Unity's Resources: Load reads the JSON layouts under Engine.ResourcesRoot into prefab
// templates (outside the scene, cached per path); AudioClip/Sprite loads give named placeholders and
// TextAsset loads read path.txt or path.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();

        internal static void ClearCache()
        {
            templates.Clear();
            assets.Clear();
        }

        /// <summary>
        /// Only JSON layouts are found here. Unity's untyped Load returns an asset of any type at
        /// the path.
        /// </summary>
        public static Object Load(string path) => Template(path);

        public static T Load<T>(string path) where T : Object
        {
            var type = typeof(T);
            if (type == typeof(AudioClip) || type == typeof(Sprite) || type == typeof(TextAsset))
                return (T)Asset(path, type);
            var root = Template(path);
            if (root == null) return null;
            if (type.IsAssignableFrom(typeof(GameObject))) return root as T;
            return typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) as T : null;
        }

        internal static Object Asset(string path, Type type)
        {
            if (assets.TryGetValue((type, path), out var found)) return found;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset = null;
            // AudioClip and Sprite objects are made from the last path segment whether or not any
            // file exists, where Unity returns null for a missing asset. A TextAsset stays null
            // unless path.txt or path.json exists.
            if (type == typeof(AudioClip)) asset = new AudioClip(name);
            else if (type == typeof(Sprite)) asset = new Sprite(name);
            else
            {
                foreach (var ext in new[] { ".txt", ".json" })
                {
                    string file = Path.Combine(Engine.ResourcesRoot, path + ext);
                    if (!File.Exists(file)) continue;
                    asset = new TextAsset(name, File.ReadAllText(file));
                    break;
                }
            }
            return assets[(type, path)] = asset;
        }

        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out var found)) return found;
            string file = Path.Combine(Engine.ResourcesRoot, path + ".json");
            templates[path] = null;
            if (!File.Exists(file)) return null;
            try
            {
                var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                using var doc = JsonDocument.Parse(File.ReadAllText(file), options);
                return new Layout(path).Read(doc.RootElement, root => templates[path] = root);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Engine.Log($"[error] layout {path}: {e.Message}");
                return null;
            }
        }
    }

    internal sealed class Layout
    {
        static readonly string[] objectKeys = { "name", "active", "tag", "pos", "scale", "rot", "size", "components", "children" };
        static Dictionary<string, Type> types;
        static int indexedAssemblies = -1;
        static bool folderLoaded;

        readonly string path;
        readonly List<(Component component, JsonElement json)> pending = new List<(Component, JsonElement)>();
        GameObject root;

        internal Layout(string path) => this.path = path;

        void Warn(string message) => Engine.Log($"[warn] layout {path}: {message}");

        internal GameObject Read(JsonElement json, Action<GameObject> register)
        {
            root = Build(json, null);
            register(root);
            foreach (var (component, element) in pending) Assign(component, element, component.gameObject);
            foreach (var (component, _) in pending) FillUnset(component, component.gameObject, 0);
            return root;
        }

        GameObject Build(JsonElement json, Transform parent)
        {
            var go = new GameObject(json.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true);
            if (parent is not null) go.transform.Link(parent);
            var rect = (RectTransform)go.transform;
            foreach (var prop in json.EnumerateObject())
            {
                var v = prop.Value;
                switch (prop.Name)
                {
                    case "active": go.SetActiveRaw(v.GetBoolean()); break;
                    case "tag": go.tag = v.GetString(); break;
                    case "pos": rect.localPosition = Vector(v, 0); break;
                    case "scale": rect.localScale = Vector(v, 1); break;
                    case "rot":
                        rect.localRotation = v.ValueKind == JsonValueKind.Number
                            ? Quaternion.Euler(0, 0, v.GetSingle())
                            : Quaternion.Euler(Vector(v, 0));
                        break;
                    case "size": rect.sizeDelta = Vector(v, 0); break;
                    case "components":
                        foreach (var c in v.EnumerateArray()) AddComponent(go, c);
                        break;
                    case "children":
                        foreach (var c in v.EnumerateArray()) Build(c, go.transform);
                        break;
                    default:
                        if (Array.IndexOf(objectKeys, prop.Name) < 0) Warn($"unknown key '{prop.Name}' on object {go.name}");
                        break;
                }
            }
            return go;
        }

        void AddComponent(GameObject go, JsonElement json)
        {
            string typeName = json.TryGetProperty("type", out var t) ? t.GetString() : null;
            var type = typeName == null ? null : FindType(typeName);
            if (type == null || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
            {
                Warn($"unknown component type '{typeName}' on object {go.name}");
                return;
            }
            pending.Add((go.AddComponent(type), json));
        }

        static Vector3 Vector(JsonElement v, float z)
        {
            var items = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
            return new Vector3(items.Length > 0 ? items[0] : 0, items.Length > 1 ? items[1] : 0, items.Length > 2 ? items[2] : z);
        }

        void Assign(object target, JsonElement json, GameObject host)
        {
            var type = target.GetType();
            foreach (var prop in json.EnumerateObject())
            {
                if (prop.Name == "type" && target is Component) continue;
                // "type" names a component's class, so a component's own field "type" is written "type_".
                var field = Serial.Field(type, prop.Name == "type_" && target is Component ? "type" : prop.Name);
                if (field != null)
                {
                    if (Convert(prop.Value, field.FieldType, host, out var value)) field.SetValue(target, value);
                    else Warn($"cannot read {type.Name}.{prop.Name} from {prop.Value.GetRawText()}");
                    continue;
                }
                var property = type.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.CanWrite && (property.DeclaringType.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal))
                {
                    if (Convert(prop.Value, property.PropertyType, host, out var value)) property.SetValue(target, value);
                    else Warn($"cannot read {type.Name}.{prop.Name} from {prop.Value.GetRawText()}");
                    continue;
                }
                Warn($"unknown field '{prop.Name}' on {type.Name}");
            }
        }

        bool Convert(JsonElement e, Type t, GameObject host, out object value)
        {
            value = null;
            try
            {
                return TryConvert(e, t, host, ref value);
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is ArgumentException || ex is OverflowException)
            {
                return false;
            }
        }

        bool TryConvert(JsonElement e, Type t, GameObject host, ref object value)
        {
            var kind = e.ValueKind;
            if (kind == JsonValueKind.Null) return !t.IsValueType;
            if (t == typeof(string))
            {
                value = kind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                return true;
            }
            if (t == typeof(bool))
            {
                value = kind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
                return true;
            }
            if (t.IsEnum)
            {
                value = kind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
                return true;
            }
            if (t.IsPrimitive && kind == JsonValueKind.Number)
            {
                value = System.Convert.ChangeType(e.TryGetInt64(out long l) ? l : e.GetDouble(), t, CultureInfo.InvariantCulture);
                return true;
            }
            if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                var v = Vector(e, 0);
                value = t == typeof(Vector2) ? new Vector2(v.x, v.y) : v;
                return true;
            }
            if (t == typeof(Color))
            {
                var c = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                value = new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
                return true;
            }
            if (t == typeof(Quaternion))
            {
                value = kind == JsonValueKind.Number ? Quaternion.Euler(0, 0, e.GetSingle()) : Quaternion.Euler(Vector(e, 0));
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Reference(e, t, ref value);
            if (t.IsArray && kind == JsonValueKind.Array)
            {
                var items = Items(e, t.GetElementType(), host);
                if (items == null) return false;
                var array = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                value = array;
                return true;
            }
            var element = Serial.ListElement(t);
            if (element != null && kind == JsonValueKind.Array)
            {
                var items = Items(e, element, host);
                if (items == null) return false;
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                value = list;
                return true;
            }
            if (kind == JsonValueKind.Object && (t.IsValueType || Serial.IsDataClass(t)))
            {
                var instance = Serial.Create(t);
                Assign(instance, e, host);
                FillUnset(instance, host, 1);
                value = instance;
                return true;
            }
            foreach (var op in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (op.Name != "op_Implicit" || op.ReturnType != t) continue;
                var from = op.GetParameters()[0].ParameterType;
                if (from == t || !from.IsPrimitive && from != typeof(string)) continue;
                if (kind == JsonValueKind.Number && from == typeof(int) && !e.TryGetInt32(out _)) continue;
                object raw = null;
                if (!Convert(e, from, host, out raw)) continue;
                value = op.Invoke(null, new[] { raw });
                return true;
            }
            return false;
        }

        List<object> Items(JsonElement e, Type elementType, GameObject host)
        {
            var items = new List<object>();
            foreach (var item in e.EnumerateArray())
            {
                if (!Convert(item, elementType, host, out var v)) return null;
                items.Add(v);
            }
            return items;
        }

        bool Reference(JsonElement e, Type t, ref object value)
        {
            if (e.ValueKind == JsonValueKind.String && (t == typeof(AudioClip) || t == typeof(Sprite) || t == typeof(TextAsset)))
            {
                value = Resources.Asset(e.GetString(), t);
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object) return false;
            GameObject target;
            string where;
            if (e.TryGetProperty("ref", out var r))
            {
                where = r.GetString();
                target = where == "" ? root : root.transform.Find(where)?.gameObject;
            }
            else if (e.TryGetProperty("prefab", out var p))
            {
                where = "prefab " + p.GetString();
                target = Resources.Template(p.GetString());
            }
            else return false;
            if (target == null)
            {
                Warn($"reference '{where}' not found");
                return true;
            }
            value = ForType(target, t);
            if (value == null) Warn($"'{where}' has no {t.Name}");
            return true;
        }

        static object ForType(GameObject go, Type t)
        {
            if (t.IsAssignableFrom(typeof(GameObject))) return go;
            if (t.IsAssignableFrom(typeof(RectTransform))) return go.transform;
            return typeof(Component).IsAssignableFrom(t) ? go.GetComponent(t) : null;
        }

        void FillUnset(object target, GameObject host, int depth)
        {
            if (depth > 10) return;
            foreach (var f in Serial.Fields(target.GetType()))
            {
                var t = f.FieldType;
                var current = f.GetValue(target);
                if (current != null)
                {
                    if (Serial.IsDataClass(current.GetType())) FillUnset(current, host, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (Serial.ListElement(t) != null) f.SetValue(target, Activator.CreateInstance(t));
                else if (Serial.IsDataClass(t))
                {
                    var instance = Serial.Create(t);
                    FillUnset(instance, host, depth + 1);
                    f.SetValue(target, instance);
                }
                else if (f.DeclaringType.Assembly != typeof(Object).Assembly && IsEngineComponent(t))
                {
                    var placeholder = new GameObject(f.Name, true);
                    placeholder.transform.Link(host.transform);
                    object component = ForType(placeholder, t) ?? placeholder.AddComponent(t);
                    f.SetValue(target, component);
                }
            }
        }

        static bool IsEngineComponent(Type t) =>
            t == typeof(GameObject) ||
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract &&
            t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal);

        static Type FindType(string name)
        {
            while (true)
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies();
                if (types == null || loaded.Length != indexedAssemblies) Index(loaded);
                if (types.TryGetValue(name, out var found) || folderLoaded) return found;
                folderLoaded = true;
                LoadFolder(loaded);
            }
        }

        static void Index(Assembly[] loaded)
        {
            indexedAssemblies = loaded.Length;
            types = new Dictionary<string, Type>();
            var stubs = typeof(Object).Assembly;
            var all = new List<Type>();
            foreach (var asm in loaded)
            {
                if (asm.IsDynamic || asm != stubs && !asm.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name)) continue;
                Type[] list;
                try
                {
                    list = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    list = ex.Types.Where(x => x != null).ToArray();
                }
                all.AddRange(list.Where(x => typeof(Component).IsAssignableFrom(x)));
            }
            foreach (var type in all) types.TryAdd(type.Name, type);
            foreach (var type in all) types[type.FullName] = type;
        }

        static void LoadFolder(Assembly[] loaded)
        {
            var names = new HashSet<string>(loaded.Select(a => a.GetName().Name));
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                string simple = Path.GetFileNameWithoutExtension(file);
                if (names.Contains(simple) || simple.StartsWith("System.") || simple.StartsWith("Microsoft.")) continue;
                try
                {
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(file);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
