/*
 * Applies a changed data connector's value to a target view object. UpdateProperties checks the
 * sender's runtime type and picks the matching UpdateFrom overload. That overload writes the value
 * through whichever text or localization interfaces the target implements. When an overload
 * reports that it applied something, TryUpdateView refreshes the target's localization setup and
 * then its content. A sender of any other type leaves the target untouched.
 */
using FigmaToUnityUiToolKit.Internal;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// データ接続先を更新するクラス
    /// </summary>
    public static class DataPropertyUpdater
    {
        /// <summary>
        /// UXMLから生成したビュー型に存在しない文字列プロパティを接続先に反映
        /// </summary>
        private static bool UpdateFrom(object target, DataConnector_Address connector)
        {
            // 接続先がITextSettableを実装していれば実行
            var iTextSettable = target as ITextSettable;
            // Plain text is assigned directly. A target without ITextSettable ignores the
            // connector.
            if (iTextSettable != null)
            {
                iTextSettable.text = connector.Value;
            }

            return false;
        }

        /// <summary>
        /// UXMLから生成したビュー型に存在しないテキストプロパティを接続先に反映
        /// </summary>
        private static bool UpdateFrom(object target, DataConnector_CollectionKey connector)
        {
            // 接続先がITextLocalizableを実装していれば実行
            var iTextLocalizable = target as ITextLocalizable;
            if (iTextLocalizable != null)
            {
                // Table and key come from the same connector value, so both change together.
                iTextLocalizable.LocalizationTable = connector.Value.Collection;
                iTextLocalizable.LocalizationKey = connector.Value.Key;
                return true;
            }

            return false;
        }

        /// <summary>
        /// UXMLから生成したビュー型に存在しないテキストプロパティを接続先に反映
        /// </summary>
        private static bool UpdateFrom(object target, DataConnector_TextSet connector)
        {
            // Stays false only when the target implements neither interface. A target implementing
            // both gets both the text and the font table and key.
            var isApply = false;
            var iTextLocalizable = target as ITextLocalizable;
            if (iTextLocalizable != null)
            {
                iTextLocalizable.LocalizationTable = connector.Value.Text.Collection;
                iTextLocalizable.LocalizationKey = connector.Value.Text.Key;
                isApply = true;
            }

            var iFontLocalizable = target as IFontLocalizable;
            if (iFontLocalizable != null)
            {
                iFontLocalizable.FontLocalizationTable = connector.Value.Font.Collection;
                iFontLocalizable.FontLocalizationKey = connector.Value.Font.Key;
                isApply = true;
            }
            return isApply;
        }

        /// <summary>
        /// Targets that are not IViewUpdatable receive the new values but are not redrawn here.
        /// </summary>
        private static void TryUpdateView(object target)
        {
            if (target is IViewUpdatable iViewUpdatable)
            {
                // The localization setup is refreshed before the content update, after the
                // overloads have assigned the new tables and keys.
                iViewUpdatable.RefreshLocalizationSetup();
                iViewUpdatable.UpdateContent();
            }
        }

        /// <summary>
        /// プロパティが更新時に呼ばれる
        /// </summary>
        public static void UpdateProperties(object target, object sender)
        {
            // Stays false when the sender is none of the three connector types, so no view refresh
            // happens.
            var result = false;

            // プロパティ変更を検知
            if (sender is DataConnector_Address connector_Address)
            {
                result = UpdateFrom(target, connector_Address);
            }
            else if (sender is DataConnector_CollectionKey connector_CollectionKey)
            {
                result = UpdateFrom(target, connector_CollectionKey);
            }
            else if (sender is DataConnector_TextSet connector_TextSet)
            {
                result = UpdateFrom(target, connector_TextSet);
            }
            
            // The refresh runs only when an overload reports that it applied a value.
            if (result)
            {
                TryUpdateView(target);
            }
        }
    }
}
