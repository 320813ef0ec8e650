// Stand-in for the Unity engine's core (UnityEngine): not the engine. It holds only the members
// that this package, its example and its tests call, and does their work in plain .NET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, whose CreateInstance calls Awake and OnEnable on the new object, this stub
        /// only constructs it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>Blank placeholders for the engine's assets.</summary>
    public class Font : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    /// <summary>
    /// Holds components; adds what [RequireComponent] asks for first, and sends each component
    /// OnEnable and OnDisable, public or private, as the object is activated and deactivated.
    /// </summary>
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new();

        public GameObject(string name = null) => this.name = name;

        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!_components.Any(require.RequiredType.IsInstanceOfType)) AddComponent(require.RequiredType);
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            _components.Add(component);
            // Only OnEnable is sent here; Unity calls Awake before it when a component is added to
            // an active object.
            if (activeSelf) SendMessage(component, "OnEnable");
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            foreach (var component in _components) SendMessage(component, value ? "OnEnable" : "OnDisable");
        }

        private static void SendMessage(Component component, string message)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) => RequiredType = requiredComponent;
        public Type RequiredType { get; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

        /// <summary>
        /// System.Text.Json here reads public fields and properties alike, while Unity's
        /// JsonUtility reads public and [SerializeField] fields but no properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    /// <summary>The assets of the Resources folders, put there by the caller with Add.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new();

        public static void Add(string path, Object asset) => Assets[path] = asset;

        public static T Load<T>(string path) where T : Object => Assets.GetValueOrDefault(path) as T;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call) => _calls += call;

        public void Invoke(T0 arg0) => _calls?.Invoke(arg0);
    }
}

namespace UnityEngine.Pool
{
    internal static class Namespace { }
}

namespace Unity.Properties
{
    internal static class Namespace { }
}
