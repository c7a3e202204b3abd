// Stand-in for the Unity engine: the frame step, 2D contacts, scene loading and UI image that Unity itself provides.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static bool inFrame;
        private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // A prefab takes no part in frames or in Find; Instantiate clones it into the scene
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            inFrame = true;
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            Contacts();
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                {
                    behaviour.Send(message);
                }
            }
            inFrame = false;
            toDestroy.ForEach(o => o.Remove());
            toDestroy.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        // Circle colliders that begin to overlap send trigger or collision messages to both objects
        private static void Contacts()
        {
            List<CircleCollider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    // Contacts here need no Rigidbody2D and only test circle distance, unlike
                    // Unity, which sends these messages only when a Rigidbody2D is involved and
                    // also pushes solid bodies apart; Stay and Exit messages are never sent.
                    if (Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius || !now.Add((a, b)) || touching.Contains((a, b)))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a.gameObject, "OnTriggerEnter2D", b);
                        Tell(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Tell(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                        Tell(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                    }
                }
            }
            touching = now;
        }

        private static void Tell(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>())
            {
                behaviour.Send(message, argument);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active, pending;

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Takes effect at the end of the frame, or at once between frames
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!PlayerLoop.inFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            PlayerLoop.objects.Where(o => !o.kept).ToList().ForEach(o => o.Remove());
            active = pending;
            pending = null;
            builders[active]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
    }
}
