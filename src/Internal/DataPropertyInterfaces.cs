/*
 * Declares the roles a view element can take: receiving a connector's text, receiving a
 * localization table and key for its text or for its font, and rebuilding its localization setup
 * and refreshing what it shows.
 */
namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// <see cref="DataConnector_Address"/>の値を受け取るビュー
    /// </summary>
    public interface ITextSettable
    {
        string text { get; set; }
    }

    /// <summary>
    /// テキストのローカライズテーブルとキーを受け取るビュー
    /// </summary>
    public interface ITextLocalizable
    {
        string LocalizationTable { get; set; }
        string LocalizationKey { get; set; }
    }

    /// <summary>
    /// フォントのローカライズテーブルとキーを受け取るビュー
    /// </summary>
    public interface IFontLocalizable
    {
        string FontLocalizationTable { get; set; }
        string FontLocalizationKey { get; set; }
    }

    /// <summary>
    /// ローカライズ設定を作り直して表示を更新できるビュー
    /// </summary>
    public interface IViewUpdatable
    {
        void RefreshLocalizationSetup();
        void UpdateContent();
    }
}
