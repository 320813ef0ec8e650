/*
 * Checks where an ImageNode gets its sprite once it is attached: from the Addressables catalogue
 * by FigmaImage, or from a localization table by table and key. Also checks which table name a new
 * ImageNode starts with.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using Xunit;

namespace FigmaToUnityUiToolKit.Tests
{
    public class ImageNodeTests
    {
        [Fact]
        public void Loads_its_sprite_from_addressables_or_its_table_when_attached()
        {
            var icon = new Sprite();
            var flag = new Sprite();
            var locale = new Locale();
            Addressables.AddAsset("icons/play", icon);
            LocalizationTables.AddEntry(locale, "Images", "flag", flag);
            LocalizationSettings.SelectedLocale = locale;

            var fromCatalogue = new ImageNode { FigmaImage = "icons/play" };
            var fromTable = new ImageNode { LocalizationTable = "Images", LocalizationKey = "flag" };
            var missing = new ImageNode { FigmaImage = "icons/missing" };
            // The sprites are expected only after attachment, so each image is put on a panel
            // before its sprite is read. A FigmaImage with no registered asset leaves the sprite
            // null.
            foreach (var image in new[] { fromCatalogue, fromTable, missing }) Scene.Attach(image);

            Assert.Same(icon, fromCatalogue.sprite);
            Assert.Same(flag, fromTable.sprite);
            Assert.Null(missing.sprite);
        }

        [Fact]
        public void Default_table_comes_from_the_settings_asset_when_there_is_one()
        {
            // With no settings asset registered in Resources, a new node starts with
            // LocalizationTableNames.Default.
            Assert.Equal(LocalizationTableNames.Default, new ImageNode().LocalizationTable);

            var settings = ScriptableObject.CreateInstance<LocalizationSettingsAsset>();
            settings.LocalizationTable = "Images";
            // The asset is registered under its type name, and the finally block sets that entry
            // back to null so later tests see no settings asset.
            Resources.Add(nameof(LocalizationSettingsAsset), settings);
            try
            {
                Assert.Equal("Images", new ImageNode().LocalizationTable);
            }
            finally
            {
                Resources.Add(nameof(LocalizationSettingsAsset), null);
            }
        }
    }
}
