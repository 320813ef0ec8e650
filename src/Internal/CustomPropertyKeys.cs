namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// Figmaのカスタムプロパティの値
    /// </summary>
    public static class CustomPropertyKeys
    {
        /// <summary>
        /// データハブにイベントを送る要素 (only @binding allowed)
        /// </summary>
        public const string BINDING = "@binding";
    }
}
