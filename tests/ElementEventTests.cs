/*
 * Checks that click and pointer events reach each Figma node type and, for nodes whose
 * CustomProperty is BINDING, are also forwarded to the bound DataHub with the node's connector
 * name. Every subclass and RecordingHub write into the shared static Calls list, which each test
 * clears first, so the order of entries shows which handler ran first. The last test covers
 * ElementEvent, which applies an ElementEventConfigData to a plain element: its class names, its
 * click handler and its disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class ElementEventTests
    {
        /// <summary>
        /// Every recorder and every test share this list. The assembly runs tests one at a time,
        /// and each test clears the list first.
        /// </summary>
        private static readonly List<string> Calls = new();

        private static void Record(string call) => Calls.Add(call);

        // One subclass of each node type, recording the events that reach it.
        private class Button : ButtonNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Text : TextNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Picture : ImageNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Frame : FrameNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Group : GroupNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Instance : InstanceNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Section : SectionNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Visual : VisualNode { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Scroll : ScrollViewNodeBase { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Slide : SliderNodeBase { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Field : TextFieldNodeBase { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Check : ToggleNodeBase { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }
        private class Progress : ProgressBarNodeBase { public override void OnClick(ClickEvent e) => Record("click"); public override void OnPointerDown(PointerDownEvent e) => Record("down"); public override void OnPointerUp(PointerUpEvent e) => Record("up"); }

        /// <summary>
        /// Overrides the hub's three forwarding hooks to log the event kind together with the
        /// connector name it was given.
        /// </summary>
        private class RecordingHub : DataHub
        {
            public override void OnClickCustomProperty(ClickEvent evt, string dataConnectorName) => Record("hub click " + dataConnectorName);
            public override void OnPointerDownCustomProperty(PointerDownEvent evt, string dataConnectorName) => Record("hub down " + dataConnectorName);
            public override void OnPointerUpCustomProperty(PointerUpEvent evt, string dataConnectorName) => Record("hub up " + dataConnectorName);
        }

        /// <summary>
        /// Thirteen factories, one for each node subclass above, so each event test runs once for
        /// every node type.
        /// </summary>
        public static TheoryData<Func<VisualElement>> Nodes => new()
        {
            () => new Button(), () => new Text(), () => new Picture(), () => new Frame(), () => new Group(), () => new Instance(), () => new Section(),
            () => new Visual(), () => new Scroll(), () => new Slide(), () => new Field(), () => new Check(), () => new Progress(),
        };

        /// <summary>
        /// Sends one event of each kind in a fixed order: click, down, up. The expected lists
        /// depend on that order.
        /// </summary>
        private static void SendAll(VisualElement element)
        {
            element.SendEvent(new ClickEvent());
            element.SendEvent(new PointerDownEvent());
            element.SendEvent(new PointerUpEvent());
        }

        [Theory, MemberData(nameof(Nodes))]
        public void Events_reach_the_node_and_a_binding_hub_only_while_attached(Func<VisualElement> make)
        {
            Calls.Clear();
            var element = make();
            var node = (IFigmaElement)element;
            node.CustomProperty = CustomPropertyKeys.BINDING;
            node.DataConnectorName = "play";
            var document = Scene.Attach(element);
            // Here the element is attached first and bound second, and the expected order puts the
            // node's own handler before the hub's for each event.
            node.BindDataConnector(Scene.Hub<RecordingHub>());

            SendAll(element);
            // After detaching, the second SendAll records nothing, so the expected list holds only
            // the first round.
            document.Clear();
            SendAll(element);

            Assert.Equal(new[] { "click", "hub click play", "down", "hub down play", "up", "hub up play" }, Calls);

            // Attached again, the node takes its events and forwards them to the hub as before.
            Calls.Clear();
            document.Add(element);
            SendAll(element);

            Assert.Equal(new[] { "click", "hub click play", "down", "hub down play", "up", "hub up play" }, Calls);
        }

        [Theory, MemberData(nameof(Nodes))]
        public void A_node_bound_before_it_is_attached_takes_its_events_once_attached(Func<VisualElement> make)
        {
            Calls.Clear();
            var element = make();
            var node = (IFigmaElement)element;
            node.CustomProperty = CustomPropertyKeys.BINDING;
            node.DataConnectorName = "play";
            // Bound before it is attached, the order flips: the hub's entry comes before the
            // node's own for each event.
            node.BindDataConnector(Scene.Hub<RecordingHub>());
            Scene.Attach(element);

            SendAll(element);

            Assert.Equal(new[] { "hub click play", "click", "hub down play", "down", "hub up play", "up" }, Calls);
        }

        [Fact]
        public void Only_the_binding_custom_property_forwards_to_the_hub()
        {
            Calls.Clear();
            // A custom property other than BINDING leaves the hub unused, even though a connector
            // name and a hub are set.
            var frame = new Frame { CustomProperty = "navigation-button", DataConnectorName = "play" };
            Scene.Attach(frame);
            frame.BindDataConnector(Scene.Hub<RecordingHub>());

            SendAll(frame);

            Assert.Equal(new[] { "click", "down", "up" }, Calls);
        }

        /// <summary>
        /// Five apply methods, each expected to have the same effect on classes and handlers.
        /// </summary>
        public static TheoryData<Action<ElementEvent, ElementEventConfigData>> Applies => new()
        {
            (e, c) => e.ApplyConfig(c),
            (e, c) => e.ApplyConfigEffect(c),
            (e, c) => e.ApplyConfigGame(c),
            (e, c) => e.ApplyConfigHub(c),
            (e, c) => e.ApplyConfigLab(c),
        };

        [Theory, MemberData(nameof(Applies))]
        public void Config_changes_classes_by_difference_registers_once_and_disposes(Action<ElementEvent, ElementEventConfigData> apply)
        {
            var element = new VisualElement();
            // 'design' is a class the element had before any config. The asserts show configs
            // leave it in place and remove only the classes an earlier config added.
            element.AddToClassList("design");
            var elementEvent = new ElementEvent(element);
            var clicks = 0;
            ElementEventConfigData Config(params string[] classes)
            {
                // Each config adds its own listener on the shared counter, so a handler registered
                // twice would show up as an extra count.
                var config = new ElementEventConfigData { EnableClick = true, DynamicClassNames = new(classes) };
                config.OnClick.AddListener(_ => clicks++);
                return config;
            }

            // Applying {a,b} and then {b,c} removes a, keeps b and adds c. One click after both
            // counts once, so the handler is registered only once.
            apply(elementEvent, Config("a", "b"));
            apply(elementEvent, Config("b", "c"));
            element.SendEvent(new ClickEvent());

            Assert.Equal(1, clicks);
            Assert.Equal(new[] { false, true, true, true }, new[] { "a", "b", "c", "design" }.Select(element.ClassListContains));
            // A null config throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => apply(elementEvent, null));

            // A config that disables the click takes the handler off; enabling it again puts it back once.
            var off = Config("c");
            off.EnableClick = false;
            apply(elementEvent, off);
            element.SendEvent(new ClickEvent());
            Assert.Equal(1, clicks);
            apply(elementEvent, Config("c"));
            element.SendEvent(new ClickEvent());
            Assert.Equal(2, clicks);

            // Dispose takes the click handler off, so the count stays at 2. It also removes the
            // dynamic class c and leaves design.
            elementEvent.Dispose();
            element.SendEvent(new ClickEvent());

            Assert.Equal(2, clicks);
            Assert.Equal(new[] { false, false, true }, new[] { "b", "c", "design" }.Select(element.ClassListContains));
        }
    }
}
