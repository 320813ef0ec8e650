/*
 * Checks how a DataHub's connectors push values into Figma nodes. Tests build a hub with
 * Scene.Hub, load UXML with Scene.Load, then change a connector's Value and read the bound
 * TextNode or ButtonNode. The constructor fills the shared localization tables and selects English
 * before each test, so tests that switch locale rely on that reset. Later tests cover resending
 * every connector, swapping hub and tree on a DataHubRoot, binding before attachment, detachment,
 * the static DataPropertyUpdater and the property-change names a connector raises.
 */
using System;
using System.Collections.Generic;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.UIElements;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class BindingTests
    {
        /// <summary>
        /// The text and the button both name the connector 'title', so one Value change is expected
        /// to reach two elements of different types.
        /// </summary>
        private const string TextAndButton =
            "<FrameNode figma-id='1:1'><TextNode figma-id='1:2' data-connector='title'/><ButtonNode figma-id='1:3' data-connector='title'/></FrameNode>";

        /// <summary>
        /// Locales and fonts are compared by reference with Assert.Same, so each test instance
        /// keeps its own objects.
        /// </summary>
        private readonly Locale _en = new() { name = "en" };
        private readonly Locale _ja = new() { name = "ja" };
        private readonly Font _serif = new();
        private readonly Font _gothic = new();

        /// <summary>
        /// xUnit builds a new instance for each test, so SelectedLocale is set back to English here
        /// even after a test switched it to Japanese.
        /// </summary>
        public BindingTests()
        {
            LocalizationTables.AddEntry(_en, "Texts", "greeting", "Hello");
            LocalizationTables.AddEntry(_ja, "Texts", "greeting", "こんにちは");
            LocalizationTables.AddEntry(_en, "Fonts", "body", _serif);
            LocalizationTables.AddEntry(_ja, "Fonts", "body", _gothic);
            LocalizationSettings.SelectedLocale = _en;
        }

        [Fact]
        public void Address_value_becomes_the_text_of_the_bound_text_and_button()
        {
            var hub = Scene.Hub(new DataConnector_Address("title"));
            var root = Scene.Load(hub, TextAndButton);

            // Scene.Hub rebuilds the connectors as runtime clones, so the bound connector must be
            // fetched from the hub by name; the instance passed to Scene.Hub is not the one the
            // elements listen to.
            hub.Get<DataConnector_Address>("title").Value = "Start";

            Assert.Equal("Start", root.GetElement<TextNode>("1:2").text);
            Assert.Equal("Start", root.GetElement<ButtonNode>("1:3").text);
        }

        [Fact]
        public void Collection_key_localizes_the_text_and_follows_the_locale()
        {
            var hub = Scene.Hub(new DataConnector_CollectionKey("title"));
            var text = Scene.Load(hub, TextAndButton).GetElement<TextNode>("1:2");

            // A CollectionKey value is resolved through the named table for the selected locale,
            // so {Texts, greeting} gives Hello under en.
            hub.Get<DataConnector_CollectionKey>("title").Value = new CollectionKey { Collection = "Texts", Key = "greeting" };
            Assert.Equal("Hello", text.text);

            // Only the locale changes here, with no new connector write, so the bound text is
            // expected to resolve the same key again for ja.
            LocalizationSettings.SelectedLocale = _ja;
            Assert.Equal("こんにちは", text.text);
        }

        [Fact]
        public void Text_set_gives_text_and_font_and_a_missing_font_keeps_the_last()
        {
            // The arguments are the connector name, the text's collection and key, then the font's
            // collection and key.
            var hub = Scene.Hub(new DataConnector_TextSet("title", "Texts", "greeting", "Fonts", "body"));
            var text = Scene.Load(hub, TextAndButton).GetElement<TextNode>("1:2");

            // The value given at construction reaches the element only when the hub resends it.
            hub.UpdateAllConnectors();
            Assert.Equal("Hello", text.text);
            Assert.Same(_serif, text.style.unityFontDefinition.value);

            // A locale with no entries finds no font under Fonts/body, and the font set under en
            // stays on the element instead of being cleared.
            LocalizationSettings.SelectedLocale = new Locale();
            Assert.Same(_serif, text.style.unityFontDefinition.value);

            // With no font key the inline font is cleared, so the stylesheet's applies.
            hub.Get<DataConnector_TextSet>("title").Value = new TextSet { Text = new CollectionKey(), Font = new CollectionKey() };
            Assert.Equal(StyleKeyword.Null, text.style.unityFontDefinition.keyword);
        }

        /// <summary>
        /// Each lambda calls a different hub method, and the theory expects all five to resend
        /// every connector in the same way.
        /// </summary>
        public static TheoryData<Action<DataHub>> Resends => new()
        {
            hub => hub.UpdateAllConnectors(),
            hub => hub.UpdateConnectors(),
            hub => hub.RefreshConnector(),
            hub => hub.UpdateRuntime(),
            hub => hub.RefreshAllConnectors(),
        };

        [Theory, MemberData(nameof(Resends))]
        public void Hub_resends_every_connector_to_its_elements(Action<DataHub> resend)
        {
            var hub = Scene.Hub(new DataConnector_Address("title", "Loaded"));
            var text = Scene.Load(hub, TextAndButton).GetElement<TextNode>("1:2");
            // The connector starts with the value Loaded, but loading alone leaves the text null;
            // only a resend copies the value into it.
            Assert.Null(text.text);

            resend(hub);

            Assert.Equal("Loaded", text.text);
        }

        [Fact]
        public void Set_data_hub_binds_the_new_tree_to_the_new_hub_once_enabled_again()
        {
            var root = Scene.Load(Scene.Hub(new DataConnector_Address("title")), TextAndButton);
            var other = Scene.Hub(new DataConnector_Address("name"));

            // The tree is swapped while the GameObject is inactive. Reactivating builds the
            // document from the new tree, so 2:1 is bound to the new hub's 'name' and the old 1:2
            // element is no longer found.
            root.gameObject.SetActive(false);
            root.SetDataHub(other, Scene.Tree("<TextNode figma-id='2:1' data-connector='name'/>"));
            root.gameObject.SetActive(true);
            other.Get<DataConnector_Address>("name").Value = "Ada";

            Assert.Equal("Ada", root.GetElement<TextNode>("2:1").text);
            Assert.Null(root.GetElement<TextNode>("1:2"));
        }

        /// <summary>
        /// Overriding OnDataPropertyChanged replaces the text update with a counter, so these tests
        /// measure how often a change notification arrives.
        /// </summary>
        private class CountingText : TextNode { public int Changes; protected override void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => Changes++; }
        private class CountingButton : ButtonNode { public int Changes; protected override void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => Changes++; }

        public static TheoryData<Func<VisualElement>, Func<VisualElement, int>> Counters => new()
        {
            { () => new CountingText(), e => ((CountingText)e).Changes },
            { () => new CountingButton(), e => ((CountingButton)e).Changes },
        };

        [Theory, MemberData(nameof(Counters))]
        public void A_node_bound_before_it_is_attached_hears_each_change_once_and_none_once_detached(Func<VisualElement> make, Func<VisualElement, int> changes)
        {
            var hub = Scene.Hub(new DataConnector_Address("title"));
            var element = make();
            var node = (IFigmaElement)element;
            node.DataConnectorName = "title";
            // Binding happens before the element has a panel. A count of 1 after one change shows
            // the handler is registered once, not a second time on attach.
            node.BindDataConnector(hub);
            var document = Scene.Attach(element);

            hub.Get<DataConnector_Address>("title").Value = "Start";
            Assert.Equal(1, changes(element));

            // Clearing the document detaches the element, so the later change to Stop must leave
            // the count at 1.
            document.Clear();
            hub.Get<DataConnector_Address>("title").Value = "Stop";
            Assert.Equal(1, changes(element));
        }

        [Fact]
        public void A_detached_text_follows_neither_its_connector_nor_the_locale()
        {
            var hub = Scene.Hub(new DataConnector_CollectionKey("title", "Texts", "greeting"));
            var root = Scene.Load(hub, TextAndButton);
            var text = root.GetElement<TextNode>("1:2");
            hub.UpdateAllConnectors();

            // Deactivating the GameObject detaches the tree, so neither the locale switch nor the
            // new key changes the text from Hello.
            root.gameObject.SetActive(false);
            LocalizationSettings.SelectedLocale = _ja;
            hub.Get<DataConnector_CollectionKey>("title").Value = new CollectionKey { Collection = "Texts", Key = "other" };

            Assert.Equal("Hello", text.text);
        }

        [Fact]
        public void Updater_applies_each_connector_only_to_the_views_that_take_it()
        {
            var frame = new FrameNode();
            var text = new TextNode { LocalizationTable = "Texts", LocalizationKey = "greeting" };

            // UpdateProperties is called directly, with no hub. A FrameNode takes no address
            // value, and a plain DataConnector gives the TextNode nothing, so its own table and
            // key do not fill the text either.
            DataPropertyUpdater.UpdateProperties(frame, new DataConnector_Address("a", "x"));
            DataPropertyUpdater.UpdateProperties(text, new DataConnector("plain"));
            Assert.Null(text.text);

            // A plain text value sets the text without a localization refresh over it.
            DataPropertyUpdater.UpdateProperties(text, new DataConnector_Address("a", "x"));
            Assert.Equal("x", text.text);
        }

        [Fact]
        public void Connectors_notify_a_name_only_when_it_changes_and_every_value()
        {
            var connector = new DataConnector_Address("a", "x");
            var changed = new List<string>();
            connector.Bind((_, e) => changed.Add(e.PropertyName));

            // Setting Name to its current 'a' raises nothing and the new name raises Name. Value
            // raises even though 'x' equals the old value, and UpdateConnector raises with a null
            // property name, giving the three recorded entries in that order.
            connector.Name = "a";
            connector.Name = "b";
            connector.Value = "x";
            connector.UpdateConnector();

            Assert.Equal(new[] { "Name", "Value", null }, changed);
        }
    }
}
