// Stand-in for the Unity engine (not Unity itself): its player loop, as far as the game's scripts
// need it, and the small types that the loop and the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    /// <summary>
    /// The scene and its frames. Awake runs when a component is added, Start before its first
    /// Update; a frame is Update, one physics step (coroutines go on) and LateUpdate. Inactive
    /// objects take no part. End() ends play: OnDestroy everywhere, and the scene is empty again.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> Coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static readonly HashSet<Component> Started = new HashSet<Component>();

        public static void Frame(float deltaTime = 0.1f)
        {
            Time.deltaTime = deltaTime;
            foreach (var component in Live())
                if (Started.Add(component))
                    Call(component, "Start");
            foreach (var component in Live())
                Call(component, "Update");
            foreach (var pair in Coroutines.ToList())
            {
                GameObject owner = pair.Key.gameObject;
                if (!Objects.Contains(owner) || owner.activeSelf && !pair.Value.MoveNext())
                    Coroutines.Remove(pair);
            }
            foreach (var component in Live())
                Call(component, "LateUpdate");
        }

        public static void End()
        {
            foreach (var gameObject in Objects.ToList())
                Destroy(gameObject);
            Coroutines.Clear();
            Started.Clear();
        }

        internal static void Destroy(GameObject gameObject)
        {
            foreach (var component in gameObject.Components.ToList())
                Call(component, "OnDestroy");
            gameObject.transform.parent = null;
            Objects.Remove(gameObject);
        }

        /// <summary>
        /// The components of active objects, each checked again when its turn comes.
        /// </summary>
        private static IEnumerable<Component> Live()
        {
            foreach (var component in Objects.SelectMany(o => o.Components).ToList())
                if (component.gameObject.activeSelf && Objects.Contains(component.gameObject))
                    yield return component;
        }

        /// <summary>
        /// Calls the component's method of that name with no parameters, of any access, if it has one.
        /// </summary>
        internal static void Call(Component component, string method)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                var info = type.GetMethod(method, flags, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class WaitForFixedUpdate
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    /// <summary>
    /// Values kept in a file beside the program, so that they last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue)
        {
            return HasKey(key) ? int.Parse(Values[key]) : defaultValue;
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static string GetString(string key) { return Values[key]; }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }
}
