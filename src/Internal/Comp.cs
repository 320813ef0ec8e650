namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// ローカライズテーブル名
    /// </summary>
    public static class Comp
    {
        /// <summary>
        /// テキストとフォントの既定のテーブル
        /// </summary>
        public const string LocalizationTable0 = "LocalizationTable0";
    }
}
