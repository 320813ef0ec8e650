// Stand-in for the Unity engine's UI Toolkit (UnityEngine.UIElements): not the engine. It keeps
// the element tree, its panel, class list, inline style and event callbacks, and builds a tree
// from UXML text, with only the members that this package, its example and its tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public interface IPanel { }

    internal sealed class Panel : IPanel { }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public enum TrickleDown { NoTrickleDown, TrickleDown }

    public abstract class EventBase { }
    public class ClickEvent : EventBase { }
    public class PointerDownEvent : EventBase { }
    public class PointerUpEvent : EventBase { }
    public class AttachToPanelEvent : EventBase { }
    public class DetachFromPanelEvent : EventBase { }

    public class VisualElement
    {
        private readonly List<VisualElement> _children = new();
        private readonly List<string> _classList = new();
        private readonly Dictionary<Type, List<(Delegate callback, Action<EventBase> invoke)>> _callbacks = new();

        public string name { get; set; }
        public IPanel panel { get; private set; }
        public IStyle style { get; } = new InlineStyle();

        public void Add(VisualElement child)
        {
            _children.Add(child);
            // Unlike Unity, which first takes a child out of its old parent, this stub only
            // appends the child, so an element that already has a parent ends up in both child
            // lists.
            child.SetPanel(panel);
        }

        /// <summary>Removes every child; those on a panel leave it.</summary>
        public void Clear()
        {
            var children = _children.ToArray();
            _children.Clear();
            foreach (var child in children) child.SetPanel(null);
        }

        /// <summary>Joins or leaves a panel with the whole subtree; each element is told so.</summary>
        internal void SetPanel(IPanel value)
        {
            if (panel == value) return;
            if (value == null) SendEvent(new DetachFromPanelEvent());
            panel = value;
            if (value != null) SendEvent(new AttachToPanelEvent());
            foreach (var child in _children.ToArray()) child.SetPanel(value);
        }

        public void AddToClassList(string className)
        {
            if (!_classList.Contains(className)) _classList.Add(className);
        }

        public void RemoveFromClassList(string className) => _classList.Remove(className);

        public bool ClassListContains(string className) => _classList.Contains(className);

        /// <summary>A callback registered again for the same event type is kept once.</summary>
        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase
        {
            // The TrickleDown argument is ignored here, so every callback runs in one phase,
            // unlike Unity, which keeps trickle-down and bubble-up callbacks apart.
            if (!_callbacks.TryGetValue(typeof(TEventType), out var list)) _callbacks[typeof(TEventType)] = list = new();
            if (!list.Exists(c => c.callback.Equals(callback))) list.Add((callback, e => callback((TEventType)e)));
        }

        public void UnregisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase
        {
            if (_callbacks.TryGetValue(typeof(TEventType), out var list)) list.RemoveAll(c => c.callback.Equals(callback));
        }

        /// <summary>Calls the callbacks registered on this element for the event's type.</summary>
        public void SendEvent(EventBase e)
        {
            // Unlike Unity, which hands the event to the panel's dispatcher to propagate through
            // the element's ancestors, this stub calls only this element's own callbacks, and
            // calls them at once.
            if (!_callbacks.TryGetValue(e.GetType(), out var list)) return;
            foreach (var (_, invoke) in list.ToArray()) invoke(e);
        }

        public UQueryBuilder<VisualElement> Query() => Query<VisualElement>();

        public UQueryBuilder<T> Query<T>() where T : VisualElement => new(this, _ => true);

        /// <summary>This element, then its descendants, in tree order.</summary>
        internal IEnumerable<VisualElement> SelfAndDescendants() => _children.SelectMany(c => c.SelfAndDescendants()).Prepend(this);
    }

    /// <summary>Matches the root and its descendants of type T, in tree order.</summary>
    public sealed class UQueryBuilder<T> where T : VisualElement
    {
        private readonly VisualElement _root;
        private readonly Func<T, bool> _filter;

        internal UQueryBuilder(VisualElement root, Func<T, bool> filter)
        {
            _root = root;
            _filter = filter;
        }

        public UQueryBuilder<T> Where(Func<T, bool> selectorPredicate)
        {
            var filter = _filter;
            return new UQueryBuilder<T>(_root, e => filter(e) && selectorPredicate(e));
        }

        public T First() => ToList().FirstOrDefault();

        public List<T> ToList() => _root.SelfAndDescendants().OfType<T>().Where(_filter).ToList();
    }

    public class TextElement : VisualElement
    {
        public string text { get; set; }
    }

    public class Label : TextElement { }
    public class Button : TextElement { }

    public class Image : VisualElement
    {
        public Sprite sprite { get; set; }
    }

    public class ScrollView : VisualElement { }
    public class Slider : VisualElement { }
    public class TextField : VisualElement { }
    public class Toggle : VisualElement { }
    public class ProgressBar : VisualElement { }

    public enum StyleKeyword { Undefined, Null }

    public interface IStyle
    {
        StyleBackground backgroundImage { get; set; }
        StyleFontDefinition unityFontDefinition { get; set; }
    }

    internal sealed class InlineStyle : IStyle
    {
        public StyleBackground backgroundImage { get; set; }
        public StyleFontDefinition unityFontDefinition { get; set; }
    }

    public readonly struct StyleBackground
    {
        public StyleBackground(Sprite v) => value = v;
        public StyleBackground(Texture2D v) => value = v;
        public Object value { get; }
        public static implicit operator StyleBackground(Texture2D v) => new(v);
    }

    public readonly struct StyleFontDefinition
    {
        public StyleFontDefinition(Font v)
        {
            value = v;
            keyword = StyleKeyword.Undefined;
        }

        public StyleFontDefinition(StyleKeyword keyword)
        {
            value = null;
            this.keyword = keyword;
        }

        public Font value { get; }
        public StyleKeyword keyword { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UxmlElementAttribute : Attribute
    {
        public UxmlElementAttribute(string name = null) => this.name = name;
        public string name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UxmlAttributeAttribute : Attribute
    {
        public UxmlAttributeAttribute(string name = null) => this.name = name;
        public string name { get; }
    }

    /// <summary>A tree read from UXML text, as the engine imports a .uxml file.</summary>
    public class VisualTreeAsset : Object
    {
        private readonly XElement _uxml;

        public VisualTreeAsset(string uxml) => _uxml = XElement.Parse(uxml);

        public void CloneTree(VisualElement target)
        {
            foreach (var node in _uxml.Elements()) Add(target, node);
        }

        /// <summary>
        /// Makes the element of the [UxmlElement] type that the tag names (its namespace left out),
        /// sets each [UxmlAttribute] property from the attribute of that name, then its children.
        /// </summary>
        private static void Add(VisualElement parent, XElement node)
        {
            var tag = node.Name.LocalName.Split('.').Last();
            var engine = typeof(VisualElement).Assembly;
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.GetCustomAttribute<UxmlElementAttribute>(false) is { } a && (a.name ?? t.Name) == tag);
            if (type == null)
            {
                Debug.LogError($"UXML: no element is registered as '{tag}'.");
                return;
            }

            var element = (VisualElement)Activator.CreateInstance(type);
            foreach (var attribute in node.Attributes())
            {
                // Only an attribute whose name equals the name given in [UxmlAttribute] is set,
                // and only with the raw string; Unity also derives a name from the property when
                // none is given and converts the text to the property's type.
                type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<UxmlAttributeAttribute>()?.name == attribute.Name.LocalName)
                    ?.SetValue(element, attribute.Value);
            }

            foreach (var child in node.Elements()) Add(element, child);
            parent.Add(element);
        }
    }

    /// <summary>
    /// Shows its visual tree asset under a root on a panel while it is enabled; emptied when
    /// disabled.
    /// </summary>
    public class UIDocument : MonoBehaviour
    {
        private VisualTreeAsset _visualTreeAsset;
        private bool _isEnabled;

        /// <summary>
        /// The root is put on its own panel when the component is constructed, whereas Unity
        /// attaches it to the panel of the document's panel settings.
        /// </summary>
        public UIDocument() => rootVisualElement.SetPanel(new Panel());

        public VisualElement rootVisualElement { get; } = new();

        public VisualTreeAsset visualTreeAsset
        {
            get => _visualTreeAsset;
            set
            {
                _visualTreeAsset = value;
                if (_isEnabled) Fill();
            }
        }

        private void OnEnable()
        {
            _isEnabled = true;
            Fill();
        }

        private void OnDisable()
        {
            _isEnabled = false;
            rootVisualElement.Clear();
        }

        private void Fill()
        {
            rootVisualElement.Clear();
            _visualTreeAsset?.CloneTree(rootVisualElement);
        }
    }
}
