/*
 * Base for a plain container element that routes click and pointer events to overridable handlers
 * through an event helper, built on attach and disposed on detach. BindDataConnector looks up a
 * named connector on a hub, subscribes to its property changes and applies the hub's custom
 * properties. It stores that last step so each attach can repeat it. Binding may happen before or
 * after attach, since both paths create the helper when it is missing.
 */
using System.ComponentModel;
using UnityEngine.Events;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public class GroupNodeBase : VisualElement, IFigmaElement
    {
        protected virtual void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }
        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt) { }
        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt) { }

        /// <summary>
        /// Runs the subclass hook while the helper still exists, then disposes it and clears the
        /// property so the next attach builds a new one.
        /// </summary>
        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            OnDetachFromPanelInner(evt);

            if (ElementEvent != null)
            {
                ElementEvent.Dispose();
                ElementEvent = null;
            }
        }

        public virtual void OnClick(ClickEvent evt)
        {

        }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }
        public string CustomProperty { get; set; }

        public virtual void OnPointerUp(PointerUpEvent evt)
        {

        }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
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
            // Runs after ApplyConfig and before the subclass hook, so overrides run with custom
            // properties already in place.
            _applyCustomProperty?.Invoke();
            OnAttachedToPanelInner(evt);
        }

        /// <summary>
        /// A failed lookup sets the connector property to null and subscribes nothing; with an
        /// empty name the property keeps its earlier value.
        /// </summary>
        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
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

            // The closure reads ElementEvent when invoked, so after detach and reattach it acts on
            // the rebuilt helper rather than the disposed one.
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            ElementEvent.ApplyCustomProperty<T>(hub);
        }

        public string FigmaID { get; set; }
        public string DataConnectorName { get; set; }
        public string FigmaComponent { get; set; }

        public GroupNodeBase()
        {
            // OnInitialize is virtual, so an override runs before the derived constructor body and
            // before the panel callbacks are registered.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {

        }
        protected virtual void OnInitialize() { }
    }
}
