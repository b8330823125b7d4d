// Stand-in for Unity's UnityEngine object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform (hierarchy, world/local pose, lifecycle hooks into Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Cloner.Instantiate(original, parent);

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        /// <summary>
        /// The body is empty, so the object stays where it is. Unity moves it to a scene that
        /// survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public override string ToString() => $"{name} ({GetType().Name})";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool template;
        readonly RectTransform rect;
        bool active = true;

        public GameObject() : this("New Game Object", false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            rect = new RectTransform();
            Attach(rect);
            if (!template) Engine.roots.Add(this);
        }

        public Transform transform => rect;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;

        public bool activeInHierarchy =>
            active && (rect.parent is null || rect.parent.gameObject.activeInHierarchy);

        internal void SetActiveRaw(bool value) => active = value;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) Engine.RefreshBehaviour(b);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.roots.ToArray())
            {
                var hit = Find(root, root.name, name);
                if (hit != null) return hit;
            }
            return null;
        }

        static GameObject Find(GameObject go, string path, string name)
        {
            if (!go.active || go.destroyed) return null;
            if (path == name || path.EndsWith("/" + name, StringComparison.Ordinal)) return go;
            foreach (var child in go.rect.children)
            {
                var hit = Find(child.gameObject, path + "/" + child.gameObject.name, name);
                if (hit != null) return hit;
            }
            return null;
        }

        /// <summary>
        /// Calls go to the components even when this object is inactive, unlike Unity, which sends
        /// no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var method = Reflect.Method(mb.GetType(), methodName, 1) ?? Reflect.Method(mb.GetType(), methodName, 0);
                if (method == null) continue;
                received = true;
                Engine.Call(mb, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received) Engine.Log($"[error] SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        public override string name
        {
            get => go?.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public bool CompareTag(string tag) => go.tag == tag;
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshBehaviour(this);
            }
        }

        internal bool isActiveAndEnabled => !destroyed && m_Enabled && go != null && !go.template && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var method = Reflect.Method(GetType(), methodName, 0);
            if (method == null)
            {
                Engine.Log($"[error] Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, method.Invoke(this, null) as IEnumerator, methodName);
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);

        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : parentTransform.rotation.inverse * value;
        }

        public Vector3 lossyScale =>
            parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform is null ? v : parentTransform.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
            return Vector3.Divide(localRot.inverse * (v - localPos), localScl);
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentTransform)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform is null) Engine.roots.Remove(go);
            else parentTransform.children.Remove(this);
            parentTransform = parent;
            if (parent is null)
            {
                if (!go.template && !go.destroyed) Engine.roots.Add(go);
            }
            else parent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent is null ? scale : Vector3.Divide(scale, parent.lossyScale);
            }
            Engine.Refresh(go);
        }

        internal void Link(Transform parent)
        {
            Detach();
            parentTransform = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentTransform is null) Engine.roots.Remove(go);
            else parentTransform.children.Remove(this);
            parentTransform = null;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void SetAsLastSibling()
        {
            var list = parentTransform is null ? null : parentTransform.children;
            if (list == null)
            {
                if (Engine.roots.Remove(go)) Engine.roots.Add(go);
                return;
            }
            list.Remove(this);
            list.Add(this);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 size, offMin, offMax;

        internal RectTransform()
        {
        }

        /// <summary>
        /// This reads and writes localPosition x and y directly, with no anchors or pivot. In Unity
        /// it is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => size; set => size = value; }
        /// <summary>
        /// offsetMin and offsetMax are stored apart from sizeDelta and position. In Unity, setting
        /// them changes sizeDelta and anchoredPosition.
        /// </summary>
        public Vector2 offsetMin { get => offMin; set => offMin = value; }
        public Vector2 offsetMax { get => offMax; set => offMax = value; }
    }
}
