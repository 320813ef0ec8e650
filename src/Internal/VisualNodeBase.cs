/*
 * Gives plain imported nodes the same binding and event wiring as the progress bar base, built on
 * the VisualElementNodeBase parent. The constructor calls OnInitialize and registers the panel
 * handlers. BindDataConnector subscribes the named connector and applies the hub's custom
 * properties through the ElementEvent helper. Attach creates and configures that helper if needed,
 * and detach disposes it. The empty virtual methods are the extension points.
 */
using System.ComponentModel;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    /// <summary>
    /// Base for imported visual nodes; same life cycle as the group node: handlers wired on
    /// attach, released on detach.
    /// </summary>
    public class VisualNodeBase : VisualElementNodeBase, IFigmaElement
    {
        public string FigmaID { get; set; }
        public string FigmaComponent { get; set; }
        public string CustomProperty { get; set; }
        public string DataConnectorName { get; set; }
        public DataHubConnectorBase DataHubConnectorBase { get; set; }
        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;

        public VisualNodeBase()
        {
            // This is called before a subclass constructor body runs, so overrides see none of the
            // field values that body sets.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        protected virtual void OnInitialize() { }
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt) { }
        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt) { }
        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        public virtual void OnClick(ClickEvent evt) { }
        public virtual void OnPointerDown(PointerDownEvent evt) { }
        public virtual void OnPointerUp(PointerUpEvent evt) { }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            // Keeps a helper made by an earlier bind, whose custom properties are applied again
            // below.
            ElementEvent ??= new ElementEvent(this);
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
            // This is null until BindDataConnector runs, so an unbound node gets only the click
            // and pointer wiring.
            _applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            OnDetachFromPanelInner(evt);
            ElementEvent?.Dispose();
            ElementEvent = null;
        }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);
                // A null lookup result still replaces the property, and nothing is subscribed in
                // that case.
                DataHubConnectorBase?.Bind(OnDataPropertyChanged);
            }

            ElementEvent ??= new ElementEvent(this);
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            // The properties are applied immediately as well, so a node bound while on a panel is
            // ready without a new attach.
            ElementEvent.ApplyCustomProperty(hub);
        }
    }
}
