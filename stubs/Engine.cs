// Stand-in for the Unity engine, not Unity's code: the player loop that Unity runs each frame, driven
// by the start (example/) or a test, one RunFrame call a frame; Time and Debug.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    // ########################################################################
    // Runs the frames: Start, FixedUpdate, trigger enters, Update, LateUpdate, then the due Destroys
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();

        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> touchingColliders = new HashSet<(Collider2D, Collider2D)>();

        public static void RunFrame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Keyboard.current.Latch();

            for (int index = 0; index < components.Count; index++)
            {
                if (components[index] is Behaviour behaviour && !behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Here FixedUpdate runs exactly once per frame with the same 1/60 s step, unlike
            // Unity, which runs it zero or more times per frame on its own fixed timestep.
            SendToStarted("FixedUpdate");
            SendTriggerEnters();
            SendToStarted("Update");
            SendToStarted("LateUpdate");

            List<KeyValuePair<Object, float>> dueDestroys = pendingDestroys.FindAll(pending => pending.Value <= Time.time);
            pendingDestroys.RemoveAll(pending => pending.Value <= Time.time);
            foreach (KeyValuePair<Object, float> pending in dueDestroys)
            {
                DestroyNow(pending.Key);
            }
        }

        // Unloads the whole scene at once, as loading a new scene does
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                DestroyNow(gameObject);
            }
            pendingDestroys.Clear();
            touchingColliders.Clear();
            Keyboard.current = new Keyboard();
        }

        internal static void Destroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void SendToTree(GameObject gameObject, string message, bool activeOnly)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour && (!activeOnly || behaviour.isActiveAndEnabled))
                {
                    Send(behaviour, message);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                SendToTree(child.gameObject, message, activeOnly);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            // The cast means only GameObjects can be destroyed here, since any other Object throws
            // InvalidCastException, unlike Unity, which also destroys single components.
            GameObject gameObject = (GameObject)obj;
            if (gameObject.activeInHierarchy)
            {
                SendToTree(gameObject, "OnDisable", true);
            }
            SendToTree(gameObject, "OnDestroy", false);
            gameObject.transform.SetParent(null);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                components.Remove(component);
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void SendToStarted(string message)
        {
            for (int index = 0; index < components.Count; index++)
            {
                if (components[index] is Behaviour behaviour && behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        // A trigger box that starts to overlap another collider sends OnTriggerEnter2D to both objects
        private static void SendTriggerEnters()
        {
            List<Collider2D> colliders = components.FindAll(component => component is Collider2D collider && collider.isActiveAndEnabled).ConvertAll(component => (Collider2D)component);
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int first = 0; first < colliders.Count; first++)
            {
                for (int second = first + 1; second < colliders.Count; second++)
                {
                    Collider2D colliderA = colliders[first];
                    Collider2D colliderB = colliders[second];
                    if ((colliderA.isTrigger || colliderB.isTrigger) && colliderA.Overlaps(colliderB))
                    {
                        touching.Add((colliderA, colliderB));
                        // In this stub no Rigidbody2D is needed for a trigger message, and no stay
                        // or exit messages are sent. Unity sends trigger messages only when one of
                        // the objects has a Rigidbody2D, and also sends OnTriggerStay2D and
                        // OnTriggerExit2D.
                        if (!touchingColliders.Contains((colliderA, colliderB)))
                        {
                            SendToObject(colliderA.gameObject, "OnTriggerEnter2D", colliderB);
                            SendToObject(colliderB.gameObject, "OnTriggerEnter2D", colliderA);
                        }
                    }
                }
            }
            touchingColliders = touching;
        }

        private static void SendToObject(GameObject gameObject, string message, Collider2D other)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    Send(behaviour, message, other);
                }
            }
        }

        // Messages are found by name on the class or any base class, private or not
        private static void Send(Behaviour behaviour, string message, params object[] arguments)
        {
            if (!messages.TryGetValue((behaviour.GetType(), message), out MethodInfo method))
            {
                Type[] parameterTypes = arguments.Length == 0 ? Type.EmptyTypes : new Type[] { typeof(Collider2D) };
                for (Type type = behaviour.GetType(); method == null && type != typeof(Behaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameterTypes, null);
                }
                messages[(behaviour.GetType(), message)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    // ########################################################################
    // Frame time: a frame is 1/60 s
    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    // ########################################################################
    // Log messages go to standard output; lines are drawn only in Unity's editor, so not here
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }
}
