// A plain stand-in for the Unity engine, not the engine: the members that src/ calls, and the
// host's side (Engine) that loads a level and runs its frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Loading happens at once here, before LoadScene returns, unlike Unity, which finishes a
        /// load later.
        /// </summary>
        public static void Load(string name) {
            objects.Clear();
            touching.Clear();
            sceneName = name;
            scenes[name]();
        }

        static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Frame() {
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
                if (!b.started) {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            float dt = Time.deltaTime;
            foreach (Rigidbody2D rb in Live<Rigidbody2D>()) {
                // Force goes straight into velocity with no mass or gravity, unlike Unity's
                // Rigidbody2D, which falls under gravity by default.
                rb.velocity += rb.force * dt;
                rb.force = default;
                Vector3 p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z);
            }
            Contacts();
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
                if (b.started) Send(b, "Update");
            }
        }

        // A contact is reported once, when two circles begin to overlap.
        static void Contacts() {
            List<Collider2D> cols = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++) {
                for (int j = i + 1; j < cols.Count; j++) {
                    Collider2D a = cols[i], b = cols[j];
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    if ((a.transform.position - b.transform.position).sqrMagnitude >= (a.radius + b.radius) * (a.radius + b.radius)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    // Overlapping circles only get messages; nothing pushes them apart, unlike
                    // Unity's physics.
                    Touch(a, b);
                    Touch(b, a);
                }
            }
            touching = now;
        }

        static void Touch(Collider2D self, Collider2D other) {
            bool trigger = self.isTrigger || other.isTrigger;
            foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                if (!self.gameObject.activeInHierarchy) return;
                if (trigger) Send(b, "OnTriggerEnter2D", other);
                else Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
        }

        // Found by name, private or public, as Unity does.
        static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    public class MissingReferenceException : Exception { }

#pragma warning disable 660, 661
    public class Object
    {
        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        static Object Alive(Object o) => o is Component c && c.gameObject.destroyed ? null : o;

        // Destroy(null) does nothing, as a DELETE pickup whose target is gone relies on.
        public static void Destroy(GameObject obj) {
            // Destruction takes effect at once, while Unity's Destroy waits until the end of the
            // frame.
            if (obj != null) obj.destroyed = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            // Only the object's own components are copied, not its children, unlike Unity, which
            // clones the whole hierarchy.
            foreach (Component c in original.components) copy.Add((Component)c.MemberwiseClone());
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { internal bool started; }

    /// <summary>
    /// GameObject is not an Object here, so a destroyed GameObject does not equal null, unlike
    /// Unity.
    /// </summary>
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T c) where T : Component {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Transform : Component
    {
        internal Transform parent;
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        List<Transform> children = new List<Transform>();

        public Vector3 position {
            get => gameObject.destroyed ? throw new MissingReferenceException() : parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public void SetParent(Transform p) {
            // The local position is kept, so the world position moves, unlike Unity's SetParent,
            // which keeps the world position by default.
            parent = p;
            p.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis.x * angle, axis.y * angle, axis.z * angle);
    }

    public class RectTransform : Component { public Vector2 sizeDelta, anchoredPosition; }

    public class Rigidbody2D : Component
    {
        Vector2 v;
        public Vector2 velocity { get => gameObject.destroyed ? throw new MissingReferenceException() : v; set => v = value; }
        internal Vector2 force;

        public void AddForce(Vector2 f) => force += f;
    }

    // A circle of radius around its GameObject's position.
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D { public GameObject gameObject; }

    public class MeshRenderer : Component { public Material material = new Material(); }

    public class Material { public Vector2 mainTextureOffset; }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude == 0 ? this : this * (1 / magnitude);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion { public static Quaternion identity; }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Each frame lasts a fixed 1/60 second times timeScale, unlike Unity, which measures real
        /// frame time.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
    }

    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis never set reads 0 here, unlike Unity, which throws for an axis that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Screen { public static int width = 1280, height = 720; }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Text : MonoBehaviour { public string text = ""; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.Load(name);
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
