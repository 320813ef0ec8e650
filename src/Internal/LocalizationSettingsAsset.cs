/*
 * Stores the default image localization table in an asset made from the editor's create menu, and
 * reads it at run time from the Resources asset named after the class.
 */
using UnityEngine;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// ローカライズ設定 (Resources/LocalizationSettingsAsset)
    /// </summary>
    [CreateAssetMenu(fileName = nameof(LocalizationSettingsAsset), menuName = "FigmaToUnityUiToolKit/LocalizationSettingsAsset")]
    public class LocalizationSettingsAsset : ScriptableObject
    {
        /// <summary>
        /// 画像の既定のローカライズテーブル
        /// </summary>
        public string LocalizationTable = LocalizationTableNames.Default;

        /// <summary>
        /// Resourcesの設定アセットのテーブル名。アセットが無いときは<see cref="LocalizationTableNames.Default"/>
        /// </summary>
        public static string GetAssetSetting()
        {
            var asset = Resources.Load<LocalizationSettingsAsset>(nameof(LocalizationSettingsAsset));
            // With no asset at that path, Resources.Load gives null and the constant is used;
            // otherwise the asset's field is returned as it is.
            return asset != null ? asset.LocalizationTable : LocalizationTableNames.Default;
        }
    }
}
