// Stand-in for the Unity engine's services and built-in components: time, screen, keys, camera,
// a flat floor with character controllers and ray casts, Resources, PlayerPrefs, assets (blank
// placeholders), audio, animator, canvas groups, attributes, Debug and the platform's Social API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledTime;
        public static float timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080 in this stub, unlike Unity, which gives the current screen or window height
        /// in pixels.
        /// </summary>
        public static int height => 1080;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.KeysDown.Contains(key);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    public struct Bounds
    {
        public Vector3 center, extents;
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    /// <summary>A box of the capsule's size that stays on or above the floor at height 0.</summary>
    public class CharacterController : Collider
    {
        public bool enabled = true;
        public float height = 2, radius = 0.5f;
        public Vector3 center;
        public bool isGrounded { get; private set; }

        public override Bounds bounds => new Bounds { center = transform.position + center, extents = new Vector3(radius, height / 2, radius) };

        /// <summary>
        /// Returns nothing here, unlike Unity's Move, which returns CollisionFlags, and no collider
        /// other than the floor stops the motion.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var position = transform.position + motion;
            float bottom = position.y + center.y - height / 2;
            if (bottom < 0) position.y -= bottom;
            isGrounded = bottom <= 1e-4f && motion.y <= 0;
            transform.position = position;
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        /// <summary>Hits the floor (height 0) and the colliders' boxes, but not a box the ray starts in.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var dir = direction.normalized;
            hitInfo = new RaycastHit { distance = float.MaxValue };
            if (dir.y < 0 && origin.y >= 0)
                hitInfo.distance = origin.y / -dir.y;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                var b = c.bounds;
                float near = 0, far = float.MaxValue;
                bool inside = true;
                foreach (var (o, d, lo, hi) in new[] { (origin.x, dir.x, b.center.x - b.extents.x, b.center.x + b.extents.x),
                                                         (origin.y, dir.y, b.center.y - b.extents.y, b.center.y + b.extents.y),
                                                         (origin.z, dir.z, b.center.z - b.extents.z, b.center.z + b.extents.z) })
                {
                    inside &= o >= lo && o <= hi;
                    if (Math.Abs(d) < 1e-6f) { if (o < lo || o > hi) far = -1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { distance = near, collider = c };
            }
            return hitInfo.distance <= maxDistance;
        }
    }

    public static class Resources
    {
        /// <summary>Finds the object under the inactive root object "Resources" by the path of child names.</summary>
        public static Object Load(string path, Type type)
        {
            var t = Engine.objects.FirstOrDefault(o => o.name == "Resources" && o.transform.parent == null)?.transform;
            foreach (var part in path.Split('/'))
                t = t?.FindChild(part);
            if (t == null) return null;
            return type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory, one "key TAB value" a line, written on every change.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= !System.IO.File.Exists(File) ? new Dictionary<string, string>()
            : System.IO.File.ReadAllLines(File).Where(l => l.Contains('\t'))
                .ToDictionary(l => Unescape(l.Substring(0, l.IndexOf('\t'))), l => Unescape(l.Substring(l.IndexOf('\t') + 1)));

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\\\", "\0").Replace("\\t", "\t").Replace("\\n", "\n").Replace("\0", "\\");

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        internal static void Forget() => prefs = null;
        static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }
    public enum AnimationBlendMode { Blend, Additive }

    /// <summary>Every placeholder clip lasts one second.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float playedAt = float.MinValue;
        public void Play() => playedAt = Time.unscaledTime;
        public bool isPlaying => clip != null && Time.unscaledTime - playedAt < 1;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        /// <summary>
        /// Any name is stored and read back here, unlike Unity, which warns about and ignores a
        /// parameter the controller does not define.
        /// </summary>
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Transform rootBone;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
    }

    /// <summary>The platform's achievement service: logs each report and keeps it.</summary>
    public static class Social
    {
        public static readonly List<string> Reported = new List<string>();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Achievement reported: " + achievementID + " " + progress);
            Reported.Add(achievementID);
            // The callback always gets true at once, whereas the platform's service can report
            // failure.
            callback?.Invoke(true);
        }
    }
}
