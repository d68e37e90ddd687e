// Plain stand-in for the Unity engine, not the engine: the host's side of a scene (objects, prefabs kept
// out of it, frames, keys) and the engine's static services that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: one scene of objects, and the frames that run it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static HashSet<string> keysDown = new HashSet<string>();
        static int frame;

        internal static IEnumerable<GameObject> Active => scene.Where(g => g.activeSelf);

        /// <summary>Starts an empty scene at time 0.</summary>
        public static void NewScene()
        {
            scene.Clear();
            destroyed.Clear();
            frame = 0;
            Time.time = 0;
        }

        /// <summary>Makes an object kept out of the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        /// <summary>One frame in which the given keys go down: Start where it is due, Update, then the pending
        /// Destroys.</summary>
        public static void Frame(params string[] keys)
        {
            keysDown = new HashSet<string>(keys);
            Time.time = frame++ * Time.deltaTime;
            var behaviours = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.gameObject.activeSelf)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.gameObject.activeSelf)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Object gone in destroyed)
            {
                if (gone is GameObject gameObject)
                {
                    scene.Remove(gameObject);
                }
                else if (gone is Component component)
                {
                    component.gameObject.components.Remove(component);
                }
            }
            destroyed.Clear();
            keysDown.Clear();
        }

        // Calls the script's own method by name, as Unity does; what it throws is written out and the frame goes on.
        static void Call(MonoBehaviour behaviour, string message)
        {
            try
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public static class Time
    {
        /// <summary>The time at the start of this frame, 0 at the first frame of a scene.</summary>
        public static float time { get; internal set; }

        public static float deltaTime => 0.1f;
    }

    public enum KeyCode { Space, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        /// <summary>True only in the frame in which the key named so ("w", "up", "space", ...) went down.</summary>
        public static bool GetKeyDown(string name) => Engine.keysDown.Contains(name);

        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().Replace("Arrow", "").ToLowerInvariant());
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>A number in [0, 1].</summary>
        public static float value => (float)source.NextDouble();

        /// <summary>A whole number from min up to max, never max itself.</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    /// <summary>Each collider is an axis-aligned box at its object's position; rotation is ignored.</summary>
    public static class Physics
    {
        /// <summary>The colliders whose box comes within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) => Overlap(position, new Vector3(0, 0, 0), radius);

        /// <summary>The colliders whose box overlaps the box of halfExtents around center.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => Overlap(center, halfExtents, 0);

        static Collider[] Overlap(Vector3 point, Vector3 half, float radius)
        {
            return Engine.Active.SelectMany(g => g.components.OfType<BoxCollider>()).Where(collider =>
            {
                Vector3 at = collider.transform.position + collider.center;
                float x = Gap(at.x - point.x, half.x + collider.size.x / 2);
                float y = Gap(at.y - point.y, half.y + collider.size.y / 2);
                float z = Gap(at.z - point.z, half.z + collider.size.z / 2);
                return x * x + y * y + z * z <= radius * radius;
            }).ToArray<Collider>();
        }

        static float Gap(float distance, float reach) => Math.Max(0, Math.Abs(distance) - reach);
    }
}
