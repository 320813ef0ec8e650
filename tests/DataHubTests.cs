/*
 * Checks how a DataHub turns its serialized connectors into runtime clones when OnAfterDeserialize
 * runs, and that those clones keep their values apart from the asset's list. Connectors go in
 * through AddConnector or the raw _connectors list and are looked up by name through
 * GetDataConnector.
 */
using System.Linq;
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class DataHubTests
    {
        /// <summary>
        /// A Clone that returns null stands for a connector that cannot be copied; the hub then has
        /// no runtime entry under its name.
        /// </summary>
        private class Uncloneable : DataConnector
        {
            public Uncloneable() : base("uncloneable") { }
            public override DataHubConnectorBase Clone() => null;
        }

        [Fact]
        public void Loading_rebuilds_runtime_clones_that_keep_their_values()
        {
            var address = new DataConnector_Address("address", "v");
            var asset = new DataConnector_AddressableAsset("asset", "group", "icon");
            var key = new DataConnector_CollectionKey("key", "Texts", "greeting");
            var custom = new DataConnector_CostomProperty("custom", "{\"Properties\":[{\"Key\":\"k\",\"Value\":\"v\"}]}");
            var textSet = new DataConnector_TextSet("textSet", "Texts", "greeting", "Fonts", "body");
            var hub = ScriptableObject.CreateInstance<DataHub>();
            // The list ends with a second 'address' connector, and the lookup later still gives
            // 'v', so the first connector of a repeated name is the one kept.
            foreach (var connector in new DataConnector[] { address, asset, key, custom, textSet, new Uncloneable(), new DataConnector_Address("address", "dropped") })
            {
                hub.AddConnector(connector);
            }
            // A null entry in the serialized list is expected not to stop the rebuild.
            hub._connectors.Add(null);

            hub.OnAfterDeserialize();

            var clone = hub.Get<DataConnector_Address>("address");
            Assert.NotSame(address, clone);
            Assert.Equal("v", clone.Value);
            Assert.Equal(("group", "icon"), (hub.Get<DataConnector_AddressableAsset>("asset").Value.GroupName, hub.Get<DataConnector_AddressableAsset>("asset").Value.Address));
            // The addressable value is a different object from the original's, though its group
            // and address match.
            Assert.NotSame(asset.Value, hub.Get<DataConnector_AddressableAsset>("asset").Value);
            Assert.Equal(("Texts", "greeting"), (hub.Get<DataConnector_CollectionKey>("key").Value.Collection, hub.Get<DataConnector_CollectionKey>("key").Value.Key));
            Assert.Equal("v", hub.Get<DataConnector_CostomProperty>("custom").Value.Properties.Single().Value);
            var set = hub.Get<DataConnector_TextSet>("textSet").Value;
            Assert.Equal(("greeting", "Fonts", "body"), (set.Text.Key, set.Font.Collection, set.Font.Key));
            // Both the uncloneable name and a name never added give null.
            Assert.Null(hub.GetDataConnector("uncloneable"));
            Assert.Null(hub.GetDataConnector("missing"));
        }

        [Fact]
        public void Runtime_clones_keep_changes_off_the_asset_and_reload_from_it()
        {
            var hub = Scene.Hub(new DataConnector_Address("a", "asset"));
            hub.Get<DataConnector_Address>("a").Value = "runtime";

            // Writing the runtime clone leaves _connectors[0] at 'asset'. OnAfterDeserialize
            // rebuilds the clones from that list, so the runtime value is lost.
            Assert.Equal("asset", ((DataConnector_Address)hub._connectors[0]).Value);
            hub.OnAfterDeserialize();
            Assert.Equal("asset", hub.Get<DataConnector_Address>("a").Value);
        }

        [Fact]
        public void Custom_property_connector_reads_its_pairs_from_json()
        {
            // The JSON holds a Properties array of Key/Value objects, and Value.Properties keeps
            // them in array order.
            var connector = new DataConnector_CostomProperty("c", "{\"Properties\":[{\"Key\":\"a\",\"Value\":\"1\"},{\"Key\":\"b\",\"Value\":\"2\"}]}");

            Assert.Equal(new[] { ("a", "1"), ("b", "2") }, connector.Value.Properties.Select(p => (p.Key, p.Value)));
        }
    }
}
