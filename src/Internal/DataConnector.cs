using System;
using UnityEngine;

namespace FigmaToUnityUiToolKit.Internal {
    [Serializable]
    public abstract partial class DataHubConnectorBase : System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Create instance
        /// </summary>
        /// <param name="name"></param>
        protected DataHubConnectorBase(string name = "Connector") {
            _name = name;
        }

        /// <summary>
        /// Property Name Shown in UI
        /// </summary>
        [SerializeField] private string _name;

        /// <summary>
        /// Is Property Name
        /// </summary>
        public string Name {
            get => _name;

            set {
                // Only a real change raises the notification, which keeps bound views from
                // redrawing when the same name is assigned again.
                if (_name != value) {
                    _name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Updates UI
        /// </summary>
        public void UpdateConnector() {
            // Passing null as the property name tells INotifyPropertyChanged listeners that every
            // property changed, so bound views refresh all values.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Notifies all bindings that every property changed.
        /// </summary>
        public void NotifyAllChanged() {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Raises a change notification for all properties.
        /// </summary>
        public void RaiseAllChanged() {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// IValueConnectableHub: A property was changed ?
        /// Updates a bound connector.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void Bind(System.ComponentModel.PropertyChangedEventHandler handler) {
            PropertyChanged += handler;
        }

        public void BindHandler(System.ComponentModel.PropertyChangedEventHandler handler) {
            PropertyChanged += handler;
        }

        public void AddHandler(System.ComponentModel.PropertyChangedEventHandler handler) {
            PropertyChanged += handler;
        }

        public void Subscribe(System.ComponentModel.PropertyChangedEventHandler handler) {
            PropertyChanged += handler;
        }

        /// <summary>
        /// Removing a handler that was never added does nothing. A handler added twice is called
        /// twice until it is removed twice.
        /// </summary>
        public void Unbind(System.ComponentModel.PropertyChangedEventHandler handler) {
            PropertyChanged -= handler;
        }
        
        /// <summary>
        /// IValueConnectableHub: create a clone of this connector.
        /// The Clone is used to bind for every DataHubInstance.
        /// </summary>
        /// <returns></returns>
        public virtual DataHubConnectorBase Clone() {
            // Subclasses must override this, because each DataHubInstance binds to its own clone
            // and the base class cannot copy derived state.
            throw new NotImplementedException(
                $"IValueConnectableHub.Clone() NotImplementedException in {GetType().ToString()}");
        }
    }

    /// <summary>
    /// Database connector
    /// </summary>
    [Serializable]
    public class DataConnector : DataHubConnectorBase {
        /// <inheritdoc/>
        public DataConnector(string name = "Connector") : base(name) {

        }
        
        /// <inheritdoc/>
        public override DataHubConnectorBase Clone() {
            // The clone copies only the name. Handlers subscribed to PropertyChanged are not
            // carried over, so the clone starts with no bindings.
            return new DataConnector(Name);
        }
    }
}
