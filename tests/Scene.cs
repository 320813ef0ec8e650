using FigmaToUnityUiToolKit;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

// The engine's state (selected locale, tables, caches) is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FigmaToUnityUiToolKit.Tests
{
    /// <summary>Joins hub and document as the engine does when it loads a scene.</summary>
    internal static class Scene
    {
        public static T Hub<T>(params DataConnector[] connectors) where T : DataHub
        {
            var hub = ScriptableObject.CreateInstance<T>();
            foreach (var connector in connectors) hub.AddConnector(connector);
            hub.OnAfterDeserialize();
            return hub;
        }

        public static DataHub Hub(params DataConnector[] connectors) => Hub<DataHub>(connectors);

        public static VisualTreeAsset Tree(string body) => new($"<ui:UXML xmlns:ui=\"UnityEngine.UIElements\">{body}</ui:UXML>");

        public static DataHubRoot Load(DataHub hub, string body)
        {
            var gameObject = new GameObject();
            gameObject.SetActive(false);
            var root = gameObject.AddComponent<DataHubRoot>();
            root.SetDataHub(hub, Tree(body));
            gameObject.SetActive(true);
            return root;
        }

        /// <summary>Puts the element on a document's panel and gives the document's root.</summary>
        public static VisualElement Attach(VisualElement element)
        {
            var document = new GameObject().AddComponent<UIDocument>().rootVisualElement;
            document.Add(element);
            return document;
        }

        public static T Get<T>(this DataHub hub, string name) where T : DataConnector => (T)hub.GetDataConnector(name);
    }
}
