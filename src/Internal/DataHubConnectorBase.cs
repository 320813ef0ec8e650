using System.ComponentModel;

namespace FigmaToUnityUiToolKit.Internal {
    public abstract partial class DataHubConnectorBase {
        /// <summary>
        /// Raises PropertyChanged; a null name means every property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
