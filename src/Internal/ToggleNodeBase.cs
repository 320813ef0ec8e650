/*
 * Toggle base with the same event-helper lifecycle as the other node bases. Each attach builds the
 * helper when missing, routes click and pointer events to the overridable handlers, reapplies
 * stored custom property handlers and then calls the subclass hook. Detach runs the hook and
 * disposes the helper. BindDataConnector subscribes OnDataPropertyChanged to a named hub connector
 * and applies custom properties at once. It creates the helper if binding happens before attach.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class ToggleNodeBase : Toggle, IFigmaElement
    {
        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            // Null on first attach and after every detach, so each attach period gets a fresh
            // helper.
            if (ElementEvent == null)
            {
                ElementEvent = new ElementEvent(this);
            }

            var eventConfig = new ElementEventConfigData()
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true
            };

            eventConfig.OnClick.AddListener(OnClick);
            eventConfig.OnPointerDown.AddListener(OnPointerDown);
            eventConfig.OnPointerUp.AddListener(OnPointerUp);
            ElementEvent.ApplyConfig(eventConfig);
            _applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // Subclass cleanup runs while the helper is still live.
            OnDetachFromPanelInner(evt);

            if (ElementEvent != null)
            {
                ElementEvent.Dispose();
                ElementEvent = null;
            }
        }

        public string DataConnectorName { get; set; }
        public string FigmaComponent { get; set; }


        protected virtual void OnInitialize() { }
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt) { }
        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt) { }
        protected virtual void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }
        
        public ToggleNodeBase()
        {
            // An override runs before the derived constructor body, so it cannot rely on fields
            // that body sets.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        public string FigmaID { get; set; }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {

        }

        public string CustomProperty { get; set; }
        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;




        public virtual void OnClick(ClickEvent evt)
        {

        }

        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        public void BindDataConnector<T>(DataHubBase<T> hub)
            where T : DataHubConnectorBase
        {
            // With an empty name the connector property keeps any earlier value and nothing is
            // subscribed.
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);

                if (DataHubConnectorBase != null)
                {
                    DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            if (ElementEvent == null)
            {
                ElementEvent = new ElementEvent(this);
            }

            // Reads ElementEvent when invoked, so it targets whichever helper exists at that
            // attach.
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            ElementEvent.ApplyCustomProperty<T>(hub);
        }

    }
}
