// Stand-in for the Unity engine: the objects, components and services the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Object
    {
        public string name { get; set; }

        internal virtual bool isDestroyed => false;

        // A destroyed object equals null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed;
            bool bNull = b is null || b.isDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        internal Object Copy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var clones = new Dictionary<Object, Object>();
            GameObject copy = original.Clone(clones);
            // References to objects inside the cloned hierarchy point at the clones
            foreach (Component component in clones.Values.OfType<Component>())
            {
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.GetValue(component) is Object value && clones.TryGetValue(value, out Object clone))
                    {
                        field.SetValue(component, clone);
                    }
                }
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            if (PlayerLoop.inFrame)
            {
                PlayerLoop.toDestroy.Add(obj);
            }
            else
            {
                obj.Remove();
            }
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        private readonly Transform ownTransform;
        private bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>
        /// Any string is accepted as a tag here, and FindGameObjectsWithTag returns an empty array
        /// for an unknown one; Unity throws for a tag not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform { gameObject = this };
            PlayerLoop.objects.Add(this);
        }

        internal override bool isDestroyed => destroyed;

        public Transform transform => destroyed ? throw new MissingReferenceException(name + " has been destroyed") : ownTransform;

        public bool activeInHierarchy => activeSelf && (ownTransform.parent is null || ownTransform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes in this stub; Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits here for the next PlayerLoop.Step, unlike Unity, which calls it as soon
            // as a script is added to an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal GameObject Clone(Dictionary<Object, Object> clones)
        {
            // The clone keeps the original's name in this stub, whereas Unity appends (Clone) to
            // the name of an instantiated object.
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clones[this] = copy;
            clones[ownTransform] = copy.ownTransform;
            foreach (Component component in components)
            {
                var clone = (Component)component.Copy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                copy.components.Add(clone);
                clones[component] = clone;
            }
            foreach (Transform child in ownTransform.children)
            {
                Transform childCopy = child.gameObject.Clone(clones).ownTransform;
                childCopy.parent = copy.ownTransform;
                childCopy.localPosition = child.localPosition;
                childCopy.localAngle = child.localAngle;
            }
            return copy;
        }

        internal void Remove()
        {
            destroyed = true;
            PlayerLoop.objects.Remove(this);
            foreach (Transform child in ownTransform.children.Where(c => !c.gameObject.destroyed))
            {
                child.gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool isDestroyed => gameObject.isDestroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float localAngle;

        public Vector3 localPosition { get; set; }

        // World values, derived from the parent; rotation is about z only
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : Quaternion.Euler(0, 0, -parentTransform.rotation.eulerAngles.z) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, localAngle + (parentTransform is null ? 0 : parentTransform.rotation.eulerAngles.z));
            set => localAngle = value.eulerAngles.z - (parentTransform is null ? 0 : parentTransform.rotation.eulerAngles.z);
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Unity calls the scripts' private methods by name
        internal void Send(string message, params object[] args)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public Material material = new Material();
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        public static Camera main => PlayerLoop.objects.Where(o => o.CompareTag("MainCamera") && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// The z of the given position is ignored and 0 is returned; Unity places the point
        /// position.z units in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / pixelHeight;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - pixelWidth / 2f) * unitsPerPixel, centre.y + (position.y - pixelHeight / 2f) * unitsPerPixel, 0);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// An axis that was never set gives 0 here; Unity throws an ArgumentException for an axis
        /// not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub; Unity returns true when running inside its editor.
        /// </summary>
        public static bool isEditor => false;

        public static event Action quitting;

        /// <summary>
        /// Only the quitting event is raised here; Unity also shuts the running player down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Serialization
    {
        // Sets a field as Unity's scene loading does for a serialized one
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info.SetValue(target, info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
            return target;
        }
    }
}
