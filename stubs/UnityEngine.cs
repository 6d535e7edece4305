// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts, the example and
// the tests call, with Unity's names. Every object is a UI object, so its transform is a RectTransform.
// Engine is not Unity's API: it is the engine's own part, the frame loop that calls Start and Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;

        // Clones the object with its children and components, and points the fields of the clone that
        // referred into the original at the matching parts of the clone, as Unity does with a prefab.
        public static T Instantiate<T>(T original) where T : Object {
            Dictionary<Object, Object> cloneMap = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)(Object)original).cloneTree(cloneMap);
            foreach (Object one in cloneMap.Values) {
                for (Type type = one.GetType(); type != null; type = type.BaseType) {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        Object value = field.GetValue(one) as Object;
                        if (value != null && cloneMap.ContainsKey(value))
                            field.SetValue(one, cloneMap[value]);
                    }
                }
            }
            return (T)(Object)copy;
        }

        internal Object cloneObject() {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object {
        internal static List<GameObject> sceneObjects = new List<GameObject>();

        private List<Component> components = new List<Component>();
        private bool isActive = true;

        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<RectTransform>();
            sceneObjects.Add(this);
        }

        public bool activeSelf {
            get { return isActive; }
        }

        public bool activeInHierarchy {
            get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            isActive = value;
        }

        public T AddComponent<T>() where T : Component {
            T component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        internal IEnumerable<MonoBehaviour> behaviours() {
            return components.OfType<MonoBehaviour>();
        }

        internal GameObject cloneTree(Dictionary<Object, Object> pCloneMap) {
            GameObject copy = (GameObject)cloneObject();
            pCloneMap[this] = copy;
            copy.components = new List<Component>();
            foreach (Component component in components) {
                Component componentCopy = component.cloneFor(copy);
                pCloneMap[component] = componentCopy;
                copy.components.Add(componentCopy);
            }
            copy.transform = (Transform)pCloneMap[transform];
            sceneObjects.Add(copy);
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.cloneTree(pCloneMap).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component cloneFor(GameObject pOwner) {
            Component copy = (Component)cloneObject();
            copy.gameObject = pOwner;
            return copy;
        }
    }

    public class MonoBehaviour : Component {
        internal bool isStarted;

        internal override Component cloneFor(GameObject pOwner) {
            MonoBehaviour copy = (MonoBehaviour)base.cloneFor(pOwner);
            copy.isStarted = false;
            return copy;
        }
    }

    public class Transform : Component {
        private List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public int childCount {
            get { return children.Count; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform parent) {
            SetParent(parent, true);
        }

        // Keeping the world position keeps the world scale too: the local scale then takes out the new parent's.
        public void SetParent(Transform parent, bool worldPositionStays) {
            // Only localScale is recomputed; the local angles and anchored position stay as they
            // were, whereas Unity would change them too to keep the world rotation and position.
            Vector3 scale = worldScale(this);
            if (this.parent != null)
                this.parent.children.Remove(this);
            this.parent = parent;
            if (parent != null)
                parent.children.Add(this);
            if (worldPositionStays) {
                Vector3 parentScale = worldScale(parent);
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        // The scene's root, a null parent, has scale one.
        private static Vector3 worldScale(Transform pTransform) {
            if (pTransform == null)
                return new Vector3(1, 1, 1);
            Vector3 parentScale = worldScale(pTransform.parent);
            Vector3 scale = pTransform.localScale;
            return new Vector3(scale.x * parentScale.x, scale.y * parentScale.y, scale.z * parentScale.z);
        }

        internal override Component cloneFor(GameObject pOwner) {
            Transform copy = (Transform)base.cloneFor(pOwner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public static class Engine {
        public static List<string> playedSounds = new List<string>();

        // Drops every object, as loading a new scene does.
        public static void clearScene() {
            GameObject.sceneObjects.Clear();
        }

        // One frame: Start once for each behaviour that is active with all its parents, then Update.
        public static void runFrame(float pDeltaTime) {
            Time.deltaTime = pDeltaTime;
            List<MonoBehaviour> behaviours = GameObject.sceneObjects.Where(one => one.activeInHierarchy)
                .SelectMany(one => one.behaviours()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(one => !one.isStarted)) {
                behaviour.isStarted = true;
                callMessage(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(one => one.gameObject.activeInHierarchy))
                callMessage(behaviour, "Update");
        }

        private static void callMessage(MonoBehaviour pBehaviour, string pMethodName) {
            MethodInfo method = pBehaviour.GetType().GetMethod(pMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(pBehaviour, null);
        }
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Screen {
        /// <summary>
        /// The size is fixed at 1080 by 1920, whereas Unity reports the real screen's size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b) {
            return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public override string ToString() {
            return "(" + x.ToString("0.#") + ", " + y.ToString("0.#") + ")";
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color HSVToRGB(float H, float S, float V) {
            float sector = H * 6f % 6f;
            float chroma = V * S;
            float second = chroma * (1f - Math.Abs(sector % 2f - 1f));
            float low = V - chroma;
            float[] rgb;
            switch ((int)sector) {
                case 0: rgb = new[] { chroma, second, 0f }; break;
                case 1: rgb = new[] { second, chroma, 0f }; break;
                case 2: rgb = new[] { 0f, chroma, second }; break;
                case 3: rgb = new[] { 0f, second, chroma }; break;
                case 4: rgb = new[] { second, 0f, chroma }; break;
                default: rgb = new[] { chroma, 0f, second }; break;
            }
            return new Color(rgb[0] + low, rgb[1] + low, rgb[2] + low, 1f);
        }

        public static implicit operator Color(Color32 c) {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        public static implicit operator Color32(Color c) {
            return new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a));
        }

        private static byte toByte(float pValue) {
            return (byte)Math.Round(Math.Clamp(pValue, 0f, 1f) * 255f);
        }
    }

    public struct Color32 {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() {
            // Gives #RRGGBB in hex and drops alpha, whereas Unity prints the four values as
            // RGBA(...).
            return "#" + r.ToString("X2") + g.ToString("X2") + b.ToString("X2");
        }
    }

    public static class Mathf {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
    }

    public static class Random {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        // The maximum is left out.
        public static int Range(int minInclusive, int maxExclusive) {
            return generator.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    // Kept in a small file outside the repository, so that the values survive a restart, as on a phone.
    public static class PlayerPrefs {
        private static readonly string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in",
            Assembly.GetEntryAssembly().GetName().Name + ".prefs");
        private static Dictionary<string, int> values;

        public static int GetInt(string key, int defaultValue) {
            int value;
            return load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            // The file is written on every call, whereas Unity writes preferences on quitting or
            // on PlayerPrefs.Save.
            load()[key] = value;
            save();
        }

        public static void DeleteAll() {
            load().Clear();
            save();
        }

        private static Dictionary<string, int> load() {
            if (values == null) {
                values = new Dictionary<string, int>();
                if (File.Exists(filePath)) {
                    foreach (string line in File.ReadAllLines(filePath)) {
                        string[] parts = line.Split('=');
                        values[parts[0]] = int.Parse(parts[1]);
                    }
                }
            }
            return values;
        }

        private static void save() {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllLines(filePath, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public class AudioSource : MonoBehaviour {
        public void Play() {
            // Nothing is played: the object's name is added to Engine.playedSounds, whereas
            // Unity's Play starts the clip.
            Engine.playedSounds.Add(gameObject.name);
        }
    }

    public class Sprite : Object {
    }

    public static class Resources {
        // A file of the game's Assets/Resources folder, copied beside the build's output, by its path without extension.
        public static T Load<T>(string path) where T : Object {
            string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length == 0)
                return null;
            // The asset is an empty instance named after the file, and its content is never read,
            // whereas Unity loads the asset's data.
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
