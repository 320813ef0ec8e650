namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// ローカライズテーブル名
    /// </summary>
    public static class LocalizationTableNames
    {
        /// <summary>
        /// テキストとフォントの既定のテーブル
        /// </summary>
        public const string Default = "LocalizationTable0";
    }
}
