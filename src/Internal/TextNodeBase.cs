/*
 * A UI Toolkit label that fills its text and font from Unity Localization tables and reloads them
 * when the locale changes. It routes click and pointer events to overridable handlers, and can
 * bind to a data connector taken from a hub. Attaching to a panel creates the event helper,
 * reapplies stored custom properties, rebinds the connector, rebuilds the localized references and
 * loads content. Detaching removes the locale handler, unbinds the connector, clears the
 * references and disposes the event helper. BindDataConnector may run before attach, and its hub
 * is captured so custom properties come back after each reattach.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UIElements;
using Font = UnityEngine.Font;

namespace FigmaToUnityUiToolKit.Internal
{
    public class TextNodeBase : Label, IFigmaElement
    {
        /// <summary>
        /// Text localization needs both table and key non-empty; otherwise the text reference stays
        /// null and the label's text is left as it is.
        /// </summary>
        public string LocalizationTable { get; set; } = LocalizationTableNames.Default;
        public string LocalizationKey { get; set; }
        /// <summary>
        /// The font pair follows the same rule; when either is empty, each content update clears
        /// the inline font instead.
        /// </summary>
        public string FontLocalizationTable { get; set; } = LocalizationTableNames.Default;
        public string FontLocalizationKey { get; set; }
        public string DataConnectorName { get; set; }
        public string FigmaID { get; set; }
        public string FigmaComponent { get; set; }
        public string CustomProperty { get; set; }
        
        /// <summary>
        /// Rebuilt by RefreshLocalizationSetup on each attach and cleared on detach, so
        /// UpdateContent while detached leaves the text alone and clears the font.
        /// </summary>
        private LocalizedString _localizedString;
        private LocalizedAsset<Font> _localizedFont;
        
        public DataHubConnectorBase DataHubConnectorBase { get; set; }
        private ElementEvent ElementEvent { get; set; }
        // Applies the bound hub's custom property handlers again on each attach, since detach
        // disposes them with the event helper.
        private System.Action _applyCustomProperty;
        /// <summary>
        /// Keeps the locale handler from being added twice when RefreshLocalizationSetup is called
        /// again.
        /// </summary>
        private bool _isLocaleChangedHandlerRegistered = false;

        public TextNodeBase()
        {
            // Runs before the panel callbacks are registered and before any object-initializer
            // assignments, so overrides see default property values.
            OnInitialize();

            RegisterCallback<AttachToPanelEvent>(OnAttachToPanel);
            RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel);
        }
        
        protected virtual void OnInitialize()
        {
        }

        private void UpdateTextFromLocalizedString()
        {
            if (_localizedString != null && !_localizedString.IsEmpty)
            {
                // A finished operation sets the text at once; otherwise the completion handler
                // sets it when loading ends.
                var op = _localizedString.GetLocalizedStringAsync();
                if (op.IsDone)
                {
                    UpdateText(op.Result);
                }
                else
                {
                    op.Completed += handle => { UpdateText(handle.Result); };
                }
            }
        }

        private void UpdateText(string localizedText)
        {
            text = localizedText;
        }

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
                    op.Completed += handle => { UpdateFont(handle.Result); };
                }
            }
            else
            {
                // Removing the inline value lets the font from the stylesheet apply again.
                style.unityFontDefinition = new StyleFontDefinition(StyleKeyword.Null);
            }
        }

        private void UpdateFont(Font localizedFont)
        {
            // A null result leaves the current font unchanged.
            if (localizedFont != null)
            {
                style.unityFontDefinition = new StyleFontDefinition(localizedFont);
            }
        }

        /// <summary>
        /// Called on attach and on every locale change; text and font load independently of each
        /// other.
        /// </summary>
        public void UpdateContent()
        {
            UpdateTextFromLocalizedString();
            UpdateFontFromLocalizedAsset();
        }

        private void OnAttachToPanel(AttachToPanelEvent evt)
        {
            // Kept when created earlier by BindDataConnector; the custom properties applied there
            // are applied again below after a detach.
            if (ElementEvent == null)
            {
                ElementEvent = new ElementEvent(this);
            }
            
            // Click, pointer-down and pointer-up go to the virtual handlers, so subclasses
            // override those methods rather than registering their own callbacks.
            ElementEventConfigData config = new ()
            {
                EnableClick = true,
                EnablePointerDown = true,
                EnablePointerUp = true,
            };

            config.OnClick.AddListener(OnClick);
            config.OnPointerDown.AddListener(OnPointerDown);
            config.OnPointerUp.AddListener(OnPointerUp);
            
            ElementEvent.ApplyConfig(config);
            // Null until BindDataConnector has run.
            _applyCustomProperty?.Invoke();

            OnAttachedToPanelInner(evt);
        }
        
        protected virtual void OnAttachedToPanelInner(AttachToPanelEvent evt)
        {
            // A connector set through BindDataConnector is bound again here after a detach; it is
            // unbound first, so after a bind-then-attach it is bound once.
            if (DataHubConnectorBase != null)
            {
                DataHubConnectorBase.Unbind(OnDataPropertyChanged);
                DataHubConnectorBase.Bind(OnDataPropertyChanged);
            }

            // Rebuilt here because detach cleared both references, and the localization properties
            // may have changed while detached.
            RefreshLocalizationSetup();

            UpdateContent();
        }
        
        public virtual void OnPointerUp(PointerUpEvent evt)
        {
        }

        private void OnDetachFromPanel(DetachFromPanelEvent evt)
        {
            // Subclass cleanup runs while the event helper still exists.
            OnDetachFromPanelInner(evt);

            if (ElementEvent != null)
            {
                ElementEvent.Dispose();
                ElementEvent = null;
            }
        }

        protected virtual void OnDetachFromPanelInner(DetachFromPanelEvent evt)
        {
            if (_isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = false;
            }

            if (DataHubConnectorBase != null)
            {
                DataHubConnectorBase.Unbind(OnDataPropertyChanged);
            }

            _localizedString = null;
            _localizedFont = null;
        }

        /// <summary>
        /// Builds fresh references from the current properties. Call UpdateContent afterwards to
        /// load them. The locale handler is registered when at least one pair is valid and removed
        /// when none is. For example, with a text key set and an empty font key, the text reference
        /// is created, the font reference is null, and the handler is registered.
        /// </summary>
        public void RefreshLocalizationSetup()
        {
            bool hasValidSetup = false;
            
            // Text Localization
            if (!string.IsNullOrEmpty(LocalizationTable) && !string.IsNullOrEmpty(LocalizationKey))
            {
                _localizedString = new LocalizedString(LocalizationTable, LocalizationKey);
                hasValidSetup = true;
            }
            else
            {
                _localizedString = null;
            }

            // Font Localization
            if (!string.IsNullOrEmpty(FontLocalizationTable) && !string.IsNullOrEmpty(FontLocalizationKey))
            {
                _localizedFont = new LocalizedAsset<Font>
                {
                    TableReference = FontLocalizationTable,
                    TableEntryReference = FontLocalizationKey
                };
                hasValidSetup = true;
            }
            else
            {
                _localizedFont = null;
            }

            if (hasValidSetup && !_isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = true;
            }
            else if (!hasValidSetup && _isLocaleChangedHandlerRegistered)
            {
                LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
                _isLocaleChangedHandlerRegistered = false;
            }
        }

        /// <summary>
        /// Reloads both text and font for the new locale.
        /// </summary>
        protected void OnLocaleChanged(Locale locale)
        {
            UpdateContent();
        }

        public virtual void OnClick(ClickEvent evt)
        {
        }

        public virtual void OnPointerDown(PointerDownEvent evt)
        {
        }

        protected virtual void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Looks up a connector only when DataConnectorName is set; a null lookup binds nothing.
        /// Custom properties are applied whether or not a connector was found.
        /// </summary>
        public void BindDataConnector<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            if (!string.IsNullOrEmpty(DataConnectorName))
            {
                DataHubConnectorBase = hub.GetDataConnector(DataConnectorName);

                if (DataHubConnectorBase != null)
                {
                    // If the element is already attached, this binding stays until detach.
                    // Otherwise the next attach unbinds and then binds it again, so the handler is
                    // bound once.
                    DataHubConnectorBase.Bind(OnDataPropertyChanged);
                }
            }

            if (ElementEvent == null)
            {
                ElementEvent = new ElementEvent(this);
            }

            // Stored so OnAttachToPanel can reapply it after detach disposes the helper. The
            // lambda reads ElementEvent when it is invoked, so it uses whichever helper exists at
            // that moment.
            _applyCustomProperty = () => ElementEvent.ApplyCustomProperty(hub);
            ElementEvent.ApplyCustomProperty(hub);
        }
    }
}
