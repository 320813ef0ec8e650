/*
 * Image element base that creates an ImageAsset per instance, plus a node class that handles click
 * and pointer events through an event helper tied to panel attachment and binds to a data hub
 * connector. On attach, events are configured and the stored custom property step repeats. Then
 * the image named by FigmaImage and the localized entry are requested, each only when its names
 * are set. Detach calls OnDetach through the subclass hook before disposing the helper.
 * LocalizationTable starts from the localization asset setting.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;

namespace FigmaToUnityUiToolKit.Internal
{
    public abstract partial class ImageElementNodeBase : Image
    {
        private ImageAsset _imageAsset { get; set; }

        /// <summary>
        /// Every instance gets its own ImageAsset before any derived constructor code runs.
        /// </summary>
        protected ImageElementNodeBase()
        {
            _imageAsset = new ImageAsset();
        }

        private void UpdateImage(Sprite sprite)
        {
            this.sprite = sprite;
        }
    }

    

    public class ImageNodeBase : ImageElementNodeBase, IFigmaElement
    {
        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        public virtual void OnClick(ClickEvent evt)
        {
        }

        public string CustomProperty { get; set; }

        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;


        public void BindDataConnector<T>(DataHubBase<T> hub)
            where T : DataHubConnectorBase
        {
            // Lookup and subscription happen only with a non-empty name; a failed lookup leaves
            // the connector property null.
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

            // The closure reads ElementEvent at call time, so after reattach it reaches the newly
            // built helper.
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            ElementEvent.ApplyCustomProperty<T>(hub);
        }


        /// <summary>
        /// Overrides that skip the base call also skip image loading and localization.
        /// </summary>
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {

            if (!string.IsNullOrEmpty(FigmaImage))
            {

                OnAttachedAddressables(FigmaImage);
            }
            // Table and key must both be non-empty, so a missing key alone turns localization off.
            if (!string.IsNullOrEmpty(LocalizationTable) && !string.IsNullOrEmpty(LocalizationKey))
            {
                OnAttachedLocalization(LocalizationTable, LocalizationKey);
            }

        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {

        }

        public string FigmaComponent { get; set; }




        protected virtual void OnDataPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }




        /// <summary>
        /// The hook, and with it OnDetach, runs before the helper is disposed.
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

        public DataHubConnectorBase DataHubConnectorBase { get; set; }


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
            // Runs before OnAttachedToPanelInner, so custom properties are applied before the
            // image and localization requests.
            _applyCustomProperty?.Invoke();

            OnAttachedToPanelInner(evt);
        }


        public string LocalizationKey { get; set; }

        protected virtual void OnInitialize() { }
        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
            OnDetach();
        }

        /// <summary>
        /// The initializer runs before the constructor body, so OnInitialize already sees this
        /// default.
        /// </summary>
        public string LocalizationTable { get; set; } = LocalizationSettingsAsset.GetAssetSetting();

        public ImageNodeBase()
        {
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }

        public string FigmaID { get; set; }
        public string FigmaImage { get; set; }

        public string DataConnectorName { get; set; }
    }
}
