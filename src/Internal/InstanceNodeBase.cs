/*
 * Base visual element for Figma instance nodes. The constructor runs an initialization hook and
 * registers attach and detach callbacks. Each attach builds an ElementEvent helper that routes
 * click and pointer events to the virtual handlers, and each detach disposes that helper.
 * BindDataConnector finds a named connector on a hub, subscribes OnDataPropertyChanged to it, and
 * applies the hub's custom properties. Subclasses customise behaviour by overriding the empty
 * virtual hooks.
 */
using System.ComponentModel;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class InstanceNodeBase : VisualElement, IFigmaElement
    {
        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            // The helper is set to null on every detach, so a reattached element gets a new one
            // here.
            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }

            var config = new ElementEventConfigData
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true,
            };
            // Listeners point at the virtual handlers, so subclass overrides receive the events
            // without registering callbacks of their own.
            config.OnClick.AddListener(OnClick);
            config.OnPointerDown.AddListener(OnPointerDown);
            config.OnPointerUp.AddListener(OnPointerUp);
            this.ElementEvent.ApplyConfig(config);
            // Does nothing until BindDataConnector has run at least once.
            this._applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }

        public string FigmaComponent { get; set; }

        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }

        public virtual void OnClick(ClickEvent evt)
        {
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            OnDetachFromPanelInner(evt);
            if (this.ElementEvent != null)
            {
                this.ElementEvent.Dispose();
                this.ElementEvent = null;
            }
        }

        public string CustomProperty { get; set; }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
        }

        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;

        public string FigmaID { get; set; }

        public InstanceNodeBase()
        {
            // OnInitialize is virtual and runs inside this constructor, so an override executes
            // before any derived constructor body.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
        }

        public string DataConnectorName { get; set; }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                // If the hub has no connector under this name, DataHubConnectorBase ends up null
                // and no change handler is bound.
                this.DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);
                if (this.DataHubConnectorBase != null)
                {
                    this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            // Custom properties are applied even when DataConnectorName is empty, so a helper is
            // created here if binding happens before the first attach.
            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }

            this._applyCustomProperty = () => this.ElementEvent.ApplyCustomProperty(hub);
            this.ElementEvent.ApplyCustomProperty(hub);
        }
    }
}
