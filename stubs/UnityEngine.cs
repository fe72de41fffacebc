// Stand-in for the Unity engine (namespace UnityEngine), which does not run here: only what the
// game's scripts and the example's scene call, doing that work on plain .NET. Nothing is drawn:
// objects are a hierarchy of components with positions, boxes and numbers. Engine is the host's
// part: it loads the scene, runs the 0.02 s frames and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

#pragma warning disable 660, 661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        /// <summary>
        /// Only GameObjects are destroyed here: a component passed in becomes null and is ignored,
        /// whereas Unity removes that component from its object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj as GameObject, t);
        public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();
    }

    /// <summary>A new GameObject stays out of the scene (a prefab) until Engine.Load or Instantiate puts it there.</summary>
    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here. No OnEnable or OnDisable is sent, and an object first
        /// switched on after Load never gets Awake, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Hierarchy().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(t => t.gameObject.Hierarchy()).Prepend(this);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An unknown tag gives an empty array here, whereas Unity throws for a tag not defined in
        /// the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: switching it sends no OnEnable or OnDisable, as Unity's enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.frame + Engine.Frames(time)));

        /// <summary>Calls the message by name, public or not, as Unity does; a script without it is skipped.</summary>
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    /// <summary>Positions add up the parents' positions; parents' rotation and scale are left out.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.Euler(0, 0, 0);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        /// <summary>
        /// Set-only here and written straight into rotation, the only rotation this Transform
        /// keeps. Unity's localEulerAngles can also be read and is relative to the parent.
        /// </summary>
        public Vector3 localEulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        /// <summary>Degrees, turned about z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double half = Math.PI / 360;
            double cx = Math.Cos(x * half), sx = Math.Sin(x * half), cy = Math.Cos(y * half), sy = Math.Sin(y * half);
            double cz = Math.Cos(z * half), sz = Math.Sin(z * half);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }
        /// <summary>The angles that Euler turns back into this rotation, in degrees from 0 to 360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double degrees = 180 / Math.PI;
                double ax = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * degrees;
                double ay = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * degrees;
                double az = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * degrees;
                return new Vector3((float)((ax + 360) % 360), (float)((ay + 360) % 360), (float)((az + 360) % 360));
            }
        }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            // q and -q are the same rotation: the shorter way is taken.
            if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0)
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        public Material material => ownMaterial ??= new Material();
    }

    public class TrailRenderer : Component
    {
        public Color startColor, endColor;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        /// <summary>
        /// A trigger stays set here until SetBool clears it, whereas Unity's Animator resets a
        /// trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Sprite : Object { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float drag;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.position + center, b = other.transform.position + other.center;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
                && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
        }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; Unity's deltaTime is the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Application
    {
        /// <summary>Set by the host: the folder where the game keeps its files.</summary>
        public static string persistentDataPath = ".";
        /// <summary>
        /// Prints the address instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json also writes public properties and needs no [Serializable], whereas
        /// Unity's JsonUtility writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json)
        {
            try { return JsonSerializer.Deserialize<T>(json, options); }
            catch (JsonException e) { throw new ArgumentException(e.Message, e); }
        }
    }

    /// <summary>The host's part of the engine: the scene, the frame loop and the quit.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, int frame)> invokes = new List<(MonoBehaviour, string, int)>();
        static readonly List<(GameObject obj, int frame)> destroys = new List<(GameObject, int)>();
        static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static int frame;

        internal static int Frames(float seconds) => (int)Math.Round(seconds / Time.deltaTime);
        internal static List<T> Components<T>() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Puts the objects and their children in the scene and wakes them, as a scene load does.</summary>
        public static void Load(params GameObject[] roots)
        {
            foreach (GameObject root in roots)
            {
                List<GameObject> objects = root.Hierarchy().ToList();
                scene.AddRange(objects);
                foreach (Component component in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                {
                    (component as MonoBehaviour)?.Send("Awake");
                    if (component is AudioSource audio && audio.playOnAwake)
                        audio.Play();
                }
            }
        }

        /// <summary>One frame: Start for the new, FixedUpdate, physics and triggers, Update, due Invokes, due Destroys.</summary>
        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour b in Components<MonoBehaviour>().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in Components<MonoBehaviour>().Where(b => b.enabled && b.started))
                b.Send("FixedUpdate");
            Physics();
            foreach (MonoBehaviour b in Components<MonoBehaviour>().Where(b => b.enabled && b.started))
                b.Send("Update");
            foreach (var call in invokes.Where(i => i.frame <= frame).ToList())
            {
                invokes.Remove(call);
                if (call.behaviour != null)
                    call.behaviour.Send(call.method);
            }
            foreach (var due in destroys.Where(d => d.frame <= frame).ToList())
            {
                destroys.Remove(due);
                Remove(due.obj);
            }
        }

        /// <summary>OnApplicationQuit, then OnDestroy on everything; the scene is left empty.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                b.Send("OnApplicationQuit");
            foreach (GameObject root in scene.Where(g => g.transform.parent == null).ToList())
                Remove(root);
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
        }

        static void Physics()
        {
            float step = Time.deltaTime;
            foreach (Rigidbody rb in Components<Rigidbody>())
            {
                if (rb.useGravity)
                    rb.velocity.y -= 9.81f * step;
                rb.velocity = rb.velocity * Math.Max(0, 1 - rb.drag * step);
                rb.transform.position += rb.velocity * step;
            }
            List<BoxCollider> colliders = Components<BoxCollider>();
            foreach (BoxCollider a in colliders.Where(c => c.GetComponent<Rigidbody>() != null))
                foreach (BoxCollider b in colliders.Where(c => c.gameObject != a.gameObject))
                {
                    // Any overlap counts as a trigger here: BoxCollider has no isTrigger, and
                    // separating sends no OnTriggerExit. Two bodies that both have a Rigidbody
                    // meet as (a, b) and as (b, a), so each gets OnTriggerEnter twice, where Unity
                    // sends it once.
                    if (!(a.enabled && b.enabled && a.Overlaps(b)))
                        touching.Remove((a, b));
                    else if (touching.Add((a, b)))
                    {
                        foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                            m.Send("OnTriggerEnter", b);
                        foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                            m.Send("OnTriggerEnter", a);
                    }
                }
        }

        internal static void Destroy(GameObject obj, float seconds)
        {
            if (obj != null)
                destroys.Add((obj, frame + Frames(seconds)));
        }

        static void Remove(GameObject root)
        {
            if (root.destroyed)
                return;
            foreach (GameObject g in root.Hierarchy().ToList())
            {
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>())
                    m.Send("OnDestroy");
                g.components.ForEach(c => c.destroyed = true);
                g.destroyed = true;
                scene.Remove(g);
            }
            root.transform.parent = null;
        }

        /// <summary>Instantiate: new components of the same types, public fields and lists copied, and
        /// references into the cloned hierarchy pointed at the clones.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clones = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, clones);
            // Only public fields are copied, so private [SerializeField] fields start at their
            // defaults in the clone, unlike with Unity's Instantiate.
            foreach (var pair in clones.Where(p => p.Key is Component))
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(pair.Value, MapToClone(field.GetValue(pair.Key), clones));
            root.transform.localPosition = position;
            root.transform.rotation = rotation;
            Load(root);
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> clones)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.SetActive(original.activeSelf);
            clones[original] = clone;
            clones[original.transform] = clone.transform;
            foreach (Component component in original.components.Skip(1))
                clones[component] = clone.AddComponent(component.GetType());
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, clones).transform.parent = clone.transform;
            return clone;
        }

        static object MapToClone(object value, Dictionary<Object, Object> clones)
        {
            if (value is Object obj && clones.TryGetValue(obj, out Object clone))
                return clone;
            // Arrays are not copied here, so original and clone share the same array, whereas
            // Unity gives the clone its own copy.
            if (value is IList list && !(value is Array))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(MapToClone(item, clones));
                return copy;
            }
            return value;
        }
    }
}
