/*
 * Base visual element for Figma section nodes, with the same lifecycle as the instance node base.
 * Attaching the element wires click and pointer events to the virtual handlers through a fresh
 * ElementEvent helper. Detaching disposes that helper. Binding a hub looks up a named connector,
 * subscribes to its property changes, and stores a closure so custom properties are reapplied on
 * each later attach.
 */
using System.ComponentModel;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class SectionNodeBase : VisualElement, IFigmaElement
    {
        public string FigmaID { get; set; }
        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        public virtual void OnClick(ClickEvent evt)
        {
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
        }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            // Without a connector name, no connector lookup or property-change subscription takes
            // place, but custom properties are still applied below.
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                this.DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);
                if (this.DataHubConnectorBase != null)
                {
                    // OnDataPropertyChanged is empty here and does nothing until a subclass
                    // overrides it.
                    this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }

            // The closure captures the hub but reads ElementEvent at call time, so on reattach it
            // targets the new helper.
            this._applyCustomProperty = () => this.ElementEvent.ApplyCustomProperty(hub);
            this.ElementEvent.ApplyCustomProperty(hub);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // The subclass hook runs before the helper is disposed and cleared.
            OnDetachFromPanelInner(evt);
            if (this.ElementEvent != null)
            {
                this.ElementEvent.Dispose();
                this.ElementEvent = null;
            }
        }

        public string CustomProperty { get; set; }

        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;

        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        public string DataConnectorName { get; set; }

        public string FigmaComponent { get; set; }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
        }

        public SectionNodeBase()
        {
            // Because this virtual call runs in the base constructor, derived constructor code has
            // not yet executed when an override runs.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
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
            config.OnClick.AddListener(OnClick);
            config.OnPointerDown.AddListener(OnPointerDown);
            config.OnPointerUp.AddListener(OnPointerUp);
            this.ElementEvent.ApplyConfig(config);
            // Custom properties are applied after ApplyConfig, and both complete before
            // OnAttachedToPanelInner runs.
            this._applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }
    }
}
