// Stand-in for the Unity engine: objects in a hierarchy, frames of fixed length, sphere triggers, scenes and prefs.
// Engine is the host's side: it registers and loads scenes, makes prefabs, sets serialized fields, steps frames and delivers taps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static string scene, pending;
        internal static bool building, stepping, tapped;

        public static void Register(string name, Action build) => scenes[name] = build;

        internal static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                Object.Destroy(go);
            }
            scene = name;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject go in objects.ToArray())
            {
                go.Wake();
            }
        }

        public static void Prefab(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        public static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        public static void Tap() => tapped = true;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                stepping = true;
                Pass(null);
                DG.Tweening.DOTween.Step(true);
                Triggers();
                DG.Tweening.DOTween.Step(false);
                Pass("Update");
                tapped = false;
                stepping = false;
                if (pending != null)
                {
                    string name = pending;
                    pending = null;
                    Load(name);
                    Pass(null);
                }
            }
        }

        static void Pass(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!go.activeInHierarchy || !m.enabled || m.destroyed)
                    {
                        continue;
                    }
                    if (!m.started)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
                    if (message != null)
                    {
                        Send(m, message);
                        m.RunCoroutines();
                    }
                }
            }
        }

        internal static void Send(MonoBehaviour m, string message, params object[] args)
        {
            if (!messages.TryGetValue((m.GetType(), message), out MethodInfo method))
            {
                method = messages[(m.GetType(), message)] = m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(m, args);
        }

        static void Triggers()
        {
            List<Collider> live = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (Vector3.Distance(live[i].Center, live[j].Center) <= live[i].radius + live[j].radius)
                    {
                        now.Add((live[i], live[j]));
                        if (!touching.Contains((live[i], live[j])))
                        {
                            entered.Add((live[i], live[j]));
                        }
                    }
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy && m.enabled)
                {
                    Send(m, "OnTriggerEnter", other);
                }
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, map);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(c, Remap(f.GetValue(c), map));
                    }
                }
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (GameObject go in map.Values.OfType<GameObject>())
            {
                Engine.objects.Add(go);
            }
            foreach (GameObject go in map.Values.OfType<GameObject>())
            {
                go.Wake();
            }
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = (GameObject)source.MemberwiseClone();
            map[source] = go;
            go.components = new List<Component>();
            foreach (Component c in source.components)
            {
                Component copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            go.transform = (Transform)map[source.transform];
            go.transform.children = new List<Transform>();
            foreach (Transform child in source.transform.children)
            {
                Transform copy = Copy(child.gameObject, map).transform;
                copy.p = go.transform;
                go.transform.children.Add(copy);
            }
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is IList list)
            {
                IList copy = value is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                for (int i = 0; i < copy.Count; i++)
                {
                    copy[i] = Remap(copy[i], map);
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Only game objects are destroyed, at once and with no OnDestroy sent; Unity also removes
        /// a passed component and delays destruction to the end of the frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.parent = null;
                go.Mark();
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Sends Awake on first activation but never OnEnable or OnDisable, which Unity sends as an
        /// object turns active or inactive; setting Behaviour.enabled here likewise sends nothing.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        internal void Wake()
        {
            if (Engine.building || !activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
            {
                if (!m.awoken)
                {
                    m.awoken = true;
                    Engine.Send(m, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Wake();
            }
        }

        internal void Mark()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Mark();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            if (c is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(c);
            Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal Transform p;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation;

        public Transform parent
        {
            get { return p; }
            set
            {
                Vector3 world = position;
                p?.children.Remove(this);
                p = value;
                p?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // World position only adds the parents' local positions, while Unity also applies each
            // parent's rotation and scale, so the two agree only under unrotated, unit-scale
            // parents.
            get { return p == null ? localPosition : p.position + localPosition; }
            set { localPosition = p == null ? value : value - p.position; }
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        List<IEnumerator> routines;

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine; later steps run only after Update in
        /// Engine.Pass, and WaitForSeconds is the only yield value that delays, so a yielded nested
        /// routine does not wait here as it does in Unity.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            routines = routines ?? new List<IEnumerator>();
            if (routine.MoveNext())
            {
                routines.Add(routine);
            }
        }

        public void StopAllCoroutines() => routines?.Clear();

        internal void RunCoroutines()
        {
            foreach (IEnumerator routine in routines?.ToArray() ?? new IEnumerator[0])
            {
                if (routine.Current is WaitForSeconds wait && (wait.left -= Time.deltaTime) > 0f)
                {
                    continue;
                }
                if (!routine.MoveNext())
                {
                    routines.Remove(routine);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal float left;

        public WaitForSeconds(float seconds) => left = seconds;
    }

    /// <summary>
    /// Acts as a sphere of radius around position plus center, which Unity's base Collider lacks;
    /// Engine.Triggers pairs any two active colliders with no trigger flag or Rigidbody, which
    /// Unity requires, and never sends OnTriggerExit.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 Center => transform.position + center;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first active Camera found; Unity returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing and prints the object's name instead, which is how the tests detect
        /// sounds.
        /// </summary>
        public void Play() => Console.WriteLine("sound: " + gameObject.name);
    }

    public class Material
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color) => colors[name] = color;

        public Color GetColor(string name) => colors[name];
    }

    public class MeshRenderer : Behaviour
    {
        Material shared;

        public Material material => shared = shared ?? new Material();
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public Gradient color;

        public bool isEmitting { get; private set; }
        public bool isStopped => !isEmitting;
        public ParticleSystem main => this;
        public ParticleSystem colorOverLifetime => this;

        public void Play() => isEmitting = true;

        public void Stop() => isEmitting = false;
    }

    public class Gradient
    {
        GradientColorKey[] colorKeys;
        GradientAlphaKey[] alphaKeys;

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) => (this.color, this.time) = (color, time);
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) => (this.alpha, this.time) = (alpha, time);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Here identity is the all-default struct, while in Unity it is (0, 0, 0, 1) and differs
        /// from default.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1f, 1f, 1f);

        public static Color black => new Color(0f, 0f, 0f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>
        /// Never returns max, whereas Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs
        {
            get
            {
                return prefs = prefs ?? (File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>());
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        /// <summary>
        /// Rewrites the whole file on every call, where Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(file);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds per Engine.Step frame; in Unity it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// The button index is ignored, so every button reports the host's tap; Unity tells buttons
        /// apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => Engine.tapped;
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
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
        /// <summary>
        /// Outside a frame this loads at once, while Unity completes a non-additive LoadScene in
        /// the next frame; only calls made during Step are deferred.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (Engine.stepping)
            {
                Engine.pending = name;
            }
            else
            {
                Engine.Load(name);
            }
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
