/*
 * Wraps a ScrollView as a Figma node whose click and pointer handling lives in an ElementEvent
 * helper that exists only while the element is attached to a panel. The constructor registers the
 * attach and detach callbacks. Attaching creates or reuses the helper, routes click, pointer-down
 * and pointer-up to the virtual OnClick, OnPointerDown and OnPointerUp, and replays any stored hub
 * custom-property step. Detaching disposes the helper and clears it. BindDataConnector may run
 * before or after attachment: it resolves the named connector, subscribes OnDataPropertyChanged,
 * and keeps the hub step so every later attach reapplies it.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class ScrollViewNodeBase : ScrollView, IFigmaElement
    {
        public string FigmaComponent { get; set; }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }
        /// <summary>
        /// When this is null or empty, BindDataConnector keeps whatever connector is already in
        /// DataHubConnectorBase instead of looking one up.
        /// </summary>
        public string DataConnectorName { get; set; }

        protected virtual void OnInitialize()
        {

        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // The subclass hook runs before the helper is disposed, and because the helper is then
            // set to null, the next attach builds a fresh one.
            OnDetachFromPanelInner(evt);
            if (this.ElementEvent != null)
            {
                this.ElementEvent.Dispose();
                this.ElementEvent = null;
            }
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }

        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {

        }

        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;

        public virtual void OnClick(ClickEvent evt)
        {
        }

        public string FigmaID { get; set; }

        /// <summary>
        /// The null check keeps a helper already made by BindDataConnector; the handlers are
        /// configured on it either way.
        /// </summary>
        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }

            var config = new ElementEventConfigData()
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true,
            };
            config.OnClick.AddListener(OnClick);
            config.OnPointerDown.AddListener(OnPointerDown);
            config.OnPointerUp.AddListener(OnPointerUp);
            this.ElementEvent.ApplyConfig(config);
            this._applyCustomProperty?.Invoke();

            // Runs last, so an override sees the pointer handlers and custom properties already
            // applied.
            OnAttachedToPanelInner(evt);
        }

        public ScrollViewNodeBase()
        {
            // This virtual call runs before the callbacks are registered and before any derived
            // constructor body, so an override sees its own field initializers but not state set
            // in its constructor.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        public string CustomProperty { get; set; }
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
        }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                // If the lookup returns null, the Bind step below is skipped.
                this.DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);
            }

            if (this.DataHubConnectorBase != null)
            {
                this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
            }

            // The lambda reads ElementEvent when it is invoked rather than now, so on a later
            // attach it targets the helper made there; binding again replaces the stored hub.
            this._applyCustomProperty = () => this.ElementEvent.ApplyCustomProperty(hub);
            // A helper created here has no click or pointer config until a later attach adds it.
            if (this.ElementEvent != null)
            {
                this.ElementEvent.ApplyCustomProperty(hub);
                return;
            }

            this.ElementEvent = new ElementEvent(this);
            this.ElementEvent.ApplyCustomProperty(hub);
        }
    }
}
