// A plain stand-in for the Unity engine, not Unity: the members that src/ calls, plus the host's side
// (a registry of live objects, one step of the player loop, serialized fields) that the example and
// the tests need. No rendering, sound or UI; scenes are not loaded from files, the host builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        /// <summary>
        /// Removes the object at once, so later lookups in the same step no longer find it, unlike
        /// Unity, which destroys only after the current Update loop.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
            PlayerLoop.objects.Remove(obj);
        }

        // a copy named "NAME(Clone)" with the original's tag and copies of its components
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            // Only the original's own components are copied, each by MemberwiseClone, so child
            // objects are not copied, unlike Unity, which clones the whole hierarchy.
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.Attach(component.Copy());
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // host side: the components of type T on live objects
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return PlayerLoop.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        // host side: a live object with a Transform and new components of the given types
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
            transform = Attach(new Transform());
            foreach (Type type in components)
            {
                Attach((Component)Activator.CreateInstance(type));
            }
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.objects.FirstOrDefault(o => o.name == name);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return Attach(new T());
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // This stub only ever sends Start, Update, LateUpdate, OnTriggerEnter2D and
                // invoked methods; Unity also sends Awake and OnEnable when a component is added
                // to an active object.
                PlayerLoop.fresh.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public string name => gameObject.name;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((this, methodName, Time.time + time));
        }
    }

    // position is in the world; localPosition is relative to the parent, whose rotation is ignored
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation;
        Transform parentTransform;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        // a new parent keeps the world position
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public enum ForceMode2D
    {
        Impulse
    }

    // mass 1, no gravity, no drag
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first Camera on any live object, whatever its tag, unlike Unity, which returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

        // the screen point is read as an offset in world units from the camera
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public void Normalize()
        {
            float length = Distance(this, new Vector2(0, 0));
            this = length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2(0, 0);
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    // a plain rotation about z: the game is 2D
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion { eulerAngles = a.eulerAngles + b.eulerAngles };
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
    }

    // the host sets where the mouse is and which of its buttons are down
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool[] mouseButtons = new bool[3];

        public static bool GetMouseButton(int button)
        {
            return mouseButtons[button];
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    // host side: the live scene, one step of the player loop and the scene's serialized values
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> fresh = new List<MonoBehaviour>(), started = new List<MonoBehaviour>();
        internal static List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            List<MonoBehaviour> starting = fresh.ToList();
            fresh.Clear();
            foreach (MonoBehaviour behaviour in starting)
            {
                started.Add(behaviour);
                Send(behaviour, "Start");
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.transform.position += new Vector3(body.velocity.x * seconds, body.velocity.y * seconds, 0);
            }
            // every collider is a 1 by 1 box at its object's position
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 offset = a.transform.position - b.transform.position;
                    if (a.gameObject.destroyed || b.gameObject.destroyed || Math.Abs(offset.x) >= 1 || Math.Abs(offset.y) >= 1)
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        // Sent for any pair of enabled colliders that starts to overlap, with no
                        // trigger flag or Rigidbody2D needed, unlike Unity, which sends
                        // OnTriggerEnter2D only when one collider is a trigger and one of the
                        // objects has a Rigidbody2D.
                        Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(b.gameObject, "OnTriggerEnter2D", a);
                    }
                }
            }
            contacts = touching;
            started.RemoveAll(b => b.gameObject.destroyed);
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour behaviour in started.Where(b => b.enabled).ToList())
                {
                    Send(behaviour, message);
                }
            }
            var due = invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList();
            invokes.RemoveAll(i => i.time <= Time.time);
            foreach (var invoke in due)
            {
                Send(invoke.behaviour, invoke.method);
            }
        }

        // sets a [SerializeField] field by name, as Unity does from a scene
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        internal static void Unload()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            fresh.Clear();
            started.Clear();
            invokes.Clear();
            contacts.Clear();
        }

        static void Send(GameObject target, string method, object argument)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, method, argument);
            }
        }

        // Unity's messages are private, so they are called by name; destroyed objects get nothing
        static void Send(MonoBehaviour behaviour, string method, params object[] arguments)
        {
            MethodInfo message = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (message != null && !behaviour.gameObject.destroyed)
            {
                message.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string active;

        // ends the current scene; the host builds the new one's objects
        public static void LoadScene(string sceneName)
        {
            // Destroys the old objects at once, unlike Unity, which loads the new scene in the
            // next frame; the rest of the current step still runs, but Send skips the destroyed
            // objects.
            PlayerLoop.Unload();
            active = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }
    }
}
