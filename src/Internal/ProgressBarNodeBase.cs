/*
 * Makes the engine's progress bar an imported Figma element that binds to a data hub and passes
 * pointer input to overridable hooks. BindDataConnector subscribes OnDataPropertyChanged to the
 * named connector and applies the hub's custom properties through an ElementEvent helper. Each
 * attach creates that helper if it is missing, wires click, pointer-down and pointer-up to the
 * virtual handlers and applies the properties again. Each detach disposes the helper, and
 * subclasses change behaviour through the empty virtual methods.
 */
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class ProgressBarNodeBase : UnityEngine.UIElements.ProgressBar, IFigmaElement
    {
        public string FigmaComponent { get; set; }

        public string FigmaID { get; set; }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
        }
        public string DataConnectorName { get; set; }

        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                // The property takes the lookup's result even when it is null, which replaces a
                // connector from an earlier bind; only a non-null connector gets
                // OnDataPropertyChanged.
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
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            // The properties are also applied at once, so an element bound while already on a
            // panel needs no new attach; an element bound before attach has them applied again in
            // OnAttachToPanel.
            ElementEvent.ApplyCustomProperty(hub);
        }

        private void OnDetachFromPanel(UnityEngine.UIElements.DetachFromPanelEvent evt)
        {
            OnDetachFromPanelInner(evt);
            // The helper is null if no attach or bind has created it since the last detach.
            if(ElementEvent != null)
            {
                ElementEvent.Dispose();
                ElementEvent = null;
            }
        }

        public virtual void OnClick(ClickEvent evt)
        {
        }
        
        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        private void OnAttachToPanel(UnityEngine.UIElements.AttachToPanelEvent evt)
        {
            if (ElementEvent == null)
            {
                ElementEvent = new ElementEvent(this);
            }
            var evtConfig = new ElementEventConfigData()
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true
            };
            // Delegates made from virtual methods call the subclass overrides.
            evtConfig.OnClick.AddListener(OnClick);
            evtConfig.OnPointerDown.AddListener(OnPointerDown);
            evtConfig.OnPointerUp.AddListener(OnPointerUp);
            ElementEvent.ApplyConfig(evtConfig);
            _applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }
        
        protected virtual void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }
        
        protected virtual void OnAttachedToPanelInner(UnityEngine.UIElements.AttachToPanelEvent evt)
        {
        }
        
        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }

        Internal.ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;
        public ProgressBarNodeBase()
        {
            // OnInitialize runs inside the base constructor, before a subclass constructor's body,
            // so an override cannot rely on fields that body sets.
            OnInitialize();
            RegisterCallback<UnityEngine.UIElements.AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<UnityEngine.UIElements.DetachFromPanelEvent>(OnDetachFromPanel);
        }
        
        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }
        
        protected virtual void OnInitialize()
        {
        }

        public string CustomProperty { get; set; }
    }
}
