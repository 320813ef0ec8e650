namespace FigmaToUnityUiToolKit.Internal
{
    using System.ComponentModel;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Localization;
    using UnityEngine.Localization.Settings;
    using UnityEngine.UIElements;

    /// <summary>
    /// Base class for button nodes.
    /// </summary>
    public class ButtonNodeBase : Button, IFigmaElement
    {
        public string LocalizationTable { get; set; } = "YourLocalizationTable";
        public string LocalizationKey { get; set; }

        // Backing field for the LocalizedString
        private LocalizedString _localizedString;

        public string FigmaComponent { get; set; }
        /// <summary>
        /// Font family localization table (separate from text keys).
        /// </summary>
        public string FontLocalizationTable { get; set; } = "YourFontTable";

        // Holds the key in the Font table (e.g., "FontFamily1")
        public string FontLocalizationKey { get; set; }

        /// <summary>
        /// Optional hook for subclasses.
        /// </summary>
        protected virtual void OnInitialize() { }

        // Backing field for the LocalizedAsset<Font>
        private LocalizedAsset<Font> _localizedFont;

        private void UpdateFont(Font localizedFont)
        {
            // A null result leaves the current font untouched, so a missing font entry for a
            // locale does not wipe the font already shown.
            if (localizedFont != null)
            {
                // Set the font on the UI Toolkit visual element
                style.unityFontDefinition = new StyleFontDefinition(localizedFont);
            }
        }

        private void UpdateText(string localizedText)
        {
            this.text = localizedText;
        }

        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;

        /// <summary>
        /// Subclasses can override to handle data property change notificationss.
        /// </summary>
        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public string CustomProperty { get; set; }

        private bool _isLocaleChangedHandlerRegistered = false;

        public string FigmaID { get; set; }

        private void UpdateFontFromLocalizedAsset()
        {
            if (_localizedFont != null && !_localizedFont.IsEmpty)
            {
                var op = _localizedFont.LoadAssetAsync();
                if (op.IsDone)
                {
                    UpdateFont(op.Result);
                }
                else
                {
                    // The lookup may finish on a later frame; by then the element could be
                    // detached and the fields nulled, but the captured operation still applies its
                    // result.
                    op.Completed += (handle) =>
                    {
                        UpdateFont(handle.Result);
                    };
                }
            }
            else
            {
                // Clearing to StyleKeyword.Null drops any earlier localized font so the element
                // falls back to the font its stylesheet resolves, rather than keeping the last
                // locale's font.
                style.unityFontDefinition = new StyleFontDefinition(StyleKeyword.Null);
            }
        }

        public void UpdateContent()
        {
            UpdateTextFromLocalizedString();
            UpdateFontFromLocalizedAsset();
        }

        private void UpdateTextFromLocalizedString()
        {
            if (_localizedString != null && !_localizedString.IsEmpty)
            {
                var op = _localizedString.GetLocalizedStringAsync();
                if (op.IsDone)
                {
                    UpdateText(op.Result);
                }
                else
                {
                    // The text arrives asynchronously when the table is not loaded yet; the button
                    // keeps its previous text until this callback runs.
                    op.Completed += (handle) =>
                    {
                        UpdateText(handle.Result);
                    };
                }
            }
        }

        public DataHubConnectorBase DataHubConnectorBase { get; set; }

        /// <summary>
        /// Unity Button constructor.
        /// </summary>
        public ButtonNodeBase() : base()
        {
            // Runs inside the base constructor chain, before any derived constructor body, so
            // overrides must not rely on fields that a subclass constructor sets.
            OnInitialize();
            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel, TrickleDown.NoTrickleDown);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel, TrickleDown.NoTrickleDown);
        }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            var config = new ElementEventConfigData
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true
            };

            config.OnPointerDown.AddListener(OnPointerDown);

            config.OnClick.AddListener(OnClick);

            config.OnPointerUp.AddListener(OnPointerUp);

            // Reuses an instance that BindDataConnector may have created before attach, so the
            // custom property applied there is kept.
            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }
            // Click and pointer listeners are wired fresh on every attach, because detach disposes
            // the ElementEvent.
            this.ElementEvent.ApplyConfig(config);
            this._applyCustomProperty?.Invoke();

            // Call any subclass-specific logic
            OnAttachedToPanelInner(evt);
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // Subclass teardown runs first, while ElementEvent still exists, so overrides can
            // still reach it.
            OnDetachFromPanelInner(evt);

            if (this.ElementEvent != null)
            {
                this.ElementEvent.Dispose();
                this.ElementEvent = null;
            }
        }

        /// <summary>
        /// Subclasses can override to handle their own logic after attach.
        /// </summary>
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
            // A connector set through BindDataConnector is bound again here after a detach; it is
            // unbound first, so a connector set before attach is bound once.
            if (this.DataHubConnectorBase != null)
            {
                this.DataHubConnectorBase.Unbind(OnDataPropertyChanged);
                this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
            }

            // Rebuilt on each attach because detach nulls both localized references; changes made
            // to the table and key properties while detached take effect here.
            RefreshLocalizationSetup();

            UpdateContent();
        }

        /// <summary>
        /// Subclasses can override for unbinding, etc. after detaching.
        /// </summary>
        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent _evt)
        {
            // The flag keeps unsubscription paired with a single subscription, so a detached
            // element is not kept alive by the static locale event.
            if (_isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = false;
            }

            if (this.DataHubConnectorBase != null)
                this.DataHubConnectorBase.Unbind(OnDataPropertyChanged);

            // After this, UpdateContent skips the text and resets the font until
            // RefreshLocalizationSetup runs again.
            _localizedString = null;
            _localizedFont = null;
        }

        public string DataConnectorName { get; set; }

        /// <summary>
        /// Binds this element to the named data connector of the given hub.
        /// </summary>
        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            // With no name, the connector property keeps whatever value it had, but the custom
            // property is still applied to the hub.
            if (!string.IsNullOrEmpty(DataConnectorName)) // Only bind if a name is provided
            {
                this.DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);

                if (this.DataHubConnectorBase != null)
                {
                    this.DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            if (this.ElementEvent == null)
            {
                this.ElementEvent = new ElementEvent(this);
            }
            this._applyCustomProperty = () => this.ElementEvent.ApplyCustomProperty(hub);
            this.ElementEvent.ApplyCustomProperty(hub);
        }

        // Call this method whenever LocalizationTable, LocalizationKey, FontLocalizationTable, or FontLocalizationKey might have changed
        public void RefreshLocalizationSetup()
        {
            // True when either text or font localization is configured; only then does the element
            // listen for locale changes.
            bool localizationActive = false;

            // Setup for text localization
            if (!string.IsNullOrEmpty(LocalizationTable) && !string.IsNullOrEmpty(LocalizationKey))
            {
                _localizedString = new LocalizedString(LocalizationTable, LocalizationKey);
                localizationActive = true;
            }
            else
            {
                _localizedString = null;
            }

            // Setup for font localization
            if (!string.IsNullOrEmpty(FontLocalizationTable) && !string.IsNullOrEmpty(FontLocalizationKey))
            {
                _localizedFont = new LocalizedAsset<Font>
                {
                    TableReference = FontLocalizationTable,
                    TableEntryReference = FontLocalizationKey
                };
                localizationActive = true;
            }
            else
            {
                _localizedFont = null;
            }

            // Subscribe or unsubscribe based on whether there's any localization to listen for
            if (localizationActive && !_isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = true;
            }
            else if (!localizationActive && _isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = false;
            }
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

        /// <summary>
        /// Fires for every locale switch while subscribed; it re-requests both text and font for
        /// the new locale.
        /// </summary>
        protected void OnLocaleChanged(Locale locale)
        {
            UpdateContent();
        }
    }
}
