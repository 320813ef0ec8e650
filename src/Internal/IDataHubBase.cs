namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// データハブの共通型
    /// </summary>
    public interface IDataHubBase
    {
    }
}
