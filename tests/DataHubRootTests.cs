/*
 * Checks how a DataHubRoot lists the elements of its loaded document and how FigmaElementCaches
 * finds them by Figma ID or component key. The Document tree holds a frame with a text and a
 * button that share the component 'Title', which lets the cache test ask one key for different
 * element types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine.UIElements;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class DataHubRootTests
    {
        private const string Document =
            "<FrameNode figma-id='1:1'><TextNode figma-id='1:2' figma-component='Title'/><ButtonNode figma-id='1:3' figma-component='Title'/></FrameNode>";

        /// <summary>
        /// Five listing methods are each expected to give the same result: the elements in tree
        /// order from the frame down.
        /// </summary>
        public static TheoryData<Func<DataHubRoot, List<VisualElement>>> Listings => new()
        {
            root => root.GetAllElements(),
            root => root.GetAllElement(),
            root => root.GetElements(),
            root => root.CollectAllElements(),
            root => root.FindAllElements(),
        };

        [Theory, MemberData(nameof(Listings))]
        public void Lists_the_documents_elements_in_tree_order(Func<DataHubRoot, List<VisualElement>> list)
        {
            var root = Scene.Load(Scene.Hub(), Document);

            // Only IFigmaElement entries are compared, so elements of other kinds in the list do
            // not affect the result.
            var figmaIds = list(root).OfType<IFigmaElement>().Select(e => e.FigmaID);

            Assert.Equal(new[] { "1:1", "1:2", "1:3" }, figmaIds);
        }

        [Fact]
        public void Finds_an_element_by_figma_id_and_the_rebuilt_one_after_re_enabling()
        {
            var root = Scene.Load(Scene.Hub(), Document);
            var button = root.GetElement<ButtonNode>("1:3");

            Assert.Equal("1:3", button.FigmaID);
            // An unknown ID and an empty ID both give null rather than throwing.
            Assert.Null(root.GetElement<ButtonNode>("9:9"));
            Assert.Null(root.GetElement<ButtonNode>(""));

            // Deactivating and reactivating builds the tree again, so the earlier reference is
            // stale, and a new lookup returns a different element that is on a panel.
            root.gameObject.SetActive(false);
            root.gameObject.SetActive(true);
            var rebuilt = root.GetElement<ButtonNode>("1:3");

            Assert.NotSame(button, rebuilt);
            Assert.NotNull(rebuilt.panel);
        }

        [Fact]
        public void Cache_drops_detached_elements_and_answers_by_key_type()
        {
            var root = Scene.Load(Scene.Hub(), Document);
            // The cache is queried with the UIDocument's root visual element, not with the
            // DataHubRoot.
            var document = root.GetComponent<UIDocument>().rootVisualElement;
            var text = FigmaElementCaches.GetElement<TextNode>(document, SearchKeyType.FigmaComponent, "Title");

            Assert.Equal("1:2", text.FigmaID);
            // A component key that several elements share answers each type with an element of that type.
            Assert.Equal("1:3", FigmaElementCaches.GetElement<ButtonNode>(document, SearchKeyType.FigmaComponent, "Title").FigmaID);
            Assert.Null(FigmaElementCaches.GetElement<ImageNode>(document, SearchKeyType.FigmaComponent, "Title"));
            // A null root gives null from GetElement and an empty list from GetAllElements.
            Assert.Null(FigmaElementCaches.GetElement<TextNode>(null, SearchKeyType.FigmaID, "1:2"));
            Assert.Empty(FigmaElementCaches.GetAllElements(null));

            // A stale entry, left by a rebuild that did not clear the cache, is searched again.
            document.Clear();
            Scene.Tree(Document).CloneTree(document);
            // After the clear and re-clone, the lookup is expected to return the newly cloned
            // element, not the one found before.
            Assert.NotSame(text, FigmaElementCaches.GetElement<TextNode>(document, SearchKeyType.FigmaComponent, "Title"));
        }
    }
}
