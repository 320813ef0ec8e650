namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// <see cref="FigmaElementCaches"/>で要素を探すキーの種類
    /// </summary>
    public enum SearchKeyType
    {
        FigmaID,
        FigmaComponent
    }
}
