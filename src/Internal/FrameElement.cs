/*
 * Defines the contract for elements built from Figma nodes and a VisualElement base that
 * implements it. The base creates an ElementEvent helper on attach to a panel, routes click and
 * pointer events through it to the virtual handlers, and disposes it on detach. BindDataConnector
 * fetches a named connector from a hub, subscribes OnDataPropertyChanged to it, and applies the
 * hub's custom property handlers. Subclasses change behaviour through the virtual hooks, not
 * through the private panel callbacks.
 */
using System.ComponentModel;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public interface IFigmaElement
    {
        /// <summary>
        /// FigmaID: UniqueName:Id
        /// </summary>
        string FigmaID { get; set; }

        /// <summary>
        /// Figma Component name
        /// </summary>
        string FigmaComponent { get; set; }
        /// <summary>
        /// Default interface member: true for any non-empty component name.
        /// </summary>
        bool HasFigmaComponent => !string.IsNullOrEmpty(FigmaComponent);

        /// <summary>
        /// Figma Custom Property name
        /// <br/>binding (only @binding allowed)
        /// <br/>navigation-button
        /// </summary>
        string CustomProperty { get; set; }
        /// <summary>
        /// True only on an exact match with the binding key, so other values such as
        /// navigation-button give false.
        /// </summary>
        bool HasCustomProperty => CustomProperty == CustomPropertyKeys.BINDING;

        DataHubConnectorBase DataHubConnectorBase { get; set; }
        string DataConnectorName { get; set; }
        void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase;
        void OnClick(ClickEvent evt);
        void OnPointerDown(PointerDownEvent evt);
        void OnPointerUp(PointerUpEvent evt);
    }

    public class FrameNodeBase : VisualElement, IFigmaElement
    {
        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;
        public string FigmaID { get; set; }
        public string FigmaComponent { get; set; }
        public string CustomProperty { get; set; }
        public string DataConnectorName { get; set; }
        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            // The ??= keeps a helper that BindDataConnector may have created before the first
            // attach, so handlers it already applied are not replaced.
            this.ElementEvent ??= new ElementEvent(this);
            var eventConf = new ElementEventConfigData()
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true
            };
            eventConf.OnClick.AddListener(OnClick);
            eventConf.OnPointerDown.AddListener(OnPointerDown);
            eventConf.OnPointerUp.AddListener(OnPointerUp);
            this.ElementEvent.ApplyConfig(eventConf);
            // Null until BindDataConnector runs; after a detach has disposed the old helper, this
            // reapplies the hub handlers to the new one.
            this._applyCustomProperty?.Invoke();

            OnAttachedToPanelInner(evt);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // The subclass hook runs before disposal, while the helper still exists.
            OnDetachFromPanelInner(evt);

            if (this.ElementEvent != null)
            {
                this.ElementEvent.Dispose();
                this.ElementEvent = null;
            }
        }

        public FrameNodeBase()
        {
            // Called from the base constructor, so subclass constructor bodies have not run yet
            // when OnInitialize executes.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        protected virtual void OnInitialize()
        {
        }

        public virtual void OnClick(ClickEvent evt)
        {
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }

        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
        }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
        }

        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            // With no connector name, no data binding is made but custom properties are still
            // applied; a null lookup result also skips Bind without any log.
            if (!string.IsNullOrEmpty(this.DataConnectorName))
            {
                this.DataHubConnectorBase = hub.GetDataConnector(this.DataConnectorName);
                if (this.DataHubConnectorBase != null)
                {
                    this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            this.ElementEvent ??= new ElementEvent(this);
            this._applyCustomProperty = () => this.ElementEvent.ApplyCustomProperty(hub);
            // Applied at once as well, so an element that is already attached gets the handlers
            // without waiting for its next attach.
            this.ElementEvent.ApplyCustomProperty(hub);
        }
    }
}
