// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), not the engine itself: the members that the plug-in, the game's
// stand-ins and the host call, with plain behaviour. Objects, components and Unity's life cycle (Awake on adding or activation,
// then Start once and Update each frame), a frame loop that the host runs, colliders taken as spheres for rays, and asset bundles
// read from the placeholder text format (one asset a line as "<Type> <name>"; a GameObject's children follow, two spaces deeper
// each level, as "<name> [Component ...]"). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // == and != compare as Unity does: a destroyed object equals null
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The copy keeps the original's name, where Unity appends "(Clone)"; a component is copied
        /// memberwise on its own, still pointing at the original's GameObject, where Unity clones
        /// the whole GameObject and returns the matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone(null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)original.Clone(parent);

        /// <summary>
        /// The rotation is ignored here, where Unity sets both position and rotation on the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            if (copy is GameObject gameObject)
            {
                gameObject.transform.position = position;
            }
            return copy;
        }

        internal virtual Object Clone(Transform parent) => (Object)MemberwiseClone();

        /// <summary>
        /// Destroy acts at once here, taking a GameObject and its children out of the scene; Unity
        /// delays destruction until after the current Update loop, and it also removes a destroyed
        /// component from its GameObject, which this stub leaves in the list.
        /// </summary>
        public static void Destroy(Object obj) => obj.MarkDestroyed();

        internal virtual void MarkDestroyed() => destroyed = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// The default name is "GameObject" here, where Unity names it "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true));

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Wake();
            }
            return component;
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity; activation only sends Awake to
        /// behaviours that never had it.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
            {
                WakeHierarchy();
            }
        }

        private void WakeHierarchy()
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Wake();
            }
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf).ToArray())
            {
                child.gameObject.WakeHierarchy();
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, where Unity's form without includeInactive skips
        /// inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            return found != null ? found : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        internal override Object Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = false;
            copy.transform.parent = parent;
            copy.transform.position = transform.position;
            copy.transform.forward = transform.forward;
            copy.transform.localScale = transform.localScale;
            // Components are copied memberwise, so fields that point at objects in the original
            // hierarchy keep pointing there, where Unity redirects them to the matching clones.
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                copy.Attach(component.CloneComponent());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            copy.SetActive(activeSelf);
            return copy;
        }

        internal override void MarkDestroyed()
        {
            base.MarkDestroyed();
            scene.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(c => c.gameObject.MarkDestroyed());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal Component CloneComponent()
        {
            Component copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// These are plain fields: a child's position does not follow its parent's and forward is
        /// set directly, where in Unity position is in world space through the hierarchy and
        /// forward comes from the rotation.
        /// </summary>
        public Vector3 position;
        public Vector3 forward = Vector3.forward;
        public Vector3 localScale = Vector3.one;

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

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        // Unity calls Awake, Start and Update by name, whatever their access.
        internal void Send(string message)
        {
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    // The stand-in's frame loop, run by the host: Start once, then Update, on each behaviour of each active GameObject.
    public static class Engine
    {
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour behaviour in GameObject.scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                if (behaviour && behaviour.gameObject.activeInHierarchy)
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        behaviour.Send("Start");
                    }
                    behaviour.Send("Update");
                }
            }
            Input.EndFrame();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Canvas : Component { }

    public class Mesh : Object { }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Texture2D mainTexture;
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, so every reader gets the shared material, where Unity's Renderer.material
        /// makes a copy for that renderer on first access.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public float radius = 1f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            SphereCastAll(origin, 0f, direction, maxDistance, ~0);

        // Every live collider is hittable: layers are not modelled.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                Vector3 toCenter = collider.transform.position - origin;
                float along = Vector3.Dot(toCenter, dir);
                float reach = collider.radius + radius;
                float offSquared = toCenter.sqrMagnitude - along * along;
                if (offSquared > reach * reach)
                {
                    continue;
                }
                float half = (float)Math.Sqrt(reach * reach - offSquared);
                if (along + half >= 0f && along - half <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, distance = Math.Max(along - half, 0f) });
                }
            }
            return hits.ToArray();
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        /// <summary>
        /// Only an exactly zero length gives zero here; Unity also gives zero for lengths below a
        /// small epsilon.
        /// </summary>
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        public static bool GetMouseButtonUp(int button) => up.Contains(button);

        // The host presses or releases a button; the next frame sees it.
        public static void SetMouseButton(int button, bool pressed) => (pressed ? down : up).Add(button);

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, where Unity reports the current window or screen.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            List<Transform> parents = new List<Transform>();
            foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n').Where(l => l.Trim().Length > 0))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] words = line.Trim().Split(' ');
                if (depth == 0)
                {
                    Object asset = words[0] switch
                    {
                        "Texture2D" => new Texture2D(1, 1),
                        "Material" => new Material(),
                        "Mesh" => new Mesh(),
                        "GameObject" => new GameObject(),
                        _ => throw new InvalidDataException("Unknown asset type: " + line)
                    };
                    asset.name = words[1];
                    bundle.assets[asset.name] = asset;
                    parents.Clear();
                    parents.Add((asset as GameObject)?.transform);
                    continue;
                }
                GameObject child = new GameObject(words[0]);
                child.transform.parent = parents[depth - 1];
                foreach (string component in words.Skip(1))
                {
                    child.AddComponent(typeof(Object).Assembly.GetType("UnityEngine.UI." + component) ?? typeof(Object).Assembly.GetType("UnityEngine." + component, true));
                }
                parents.RemoveRange(depth, parents.Count - depth);
                parents.Add(child.transform);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out Object asset) ? asset as T : null;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component { }
}
