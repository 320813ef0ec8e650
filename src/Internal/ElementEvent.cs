namespace FigmaToUnityUiToolKit.Internal
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.UIElements;

    /// <summary>
    /// Manages event registration and unregistration for a specific VisualElement.
    /// It centralizes event management to avoid redundant registration/unregistration code.
    /// </summary>
    public class ElementEvent : IDisposable
    {
        #region Fields

        /// <summary>
        /// The visual element whose events are managed.
        /// </summary>
        private readonly VisualElement _targetElement;

        /// <summary>
        /// Actions that unregister the handlers registered so far.
        /// </summary>
        private readonly List<Action> _unregisterActions = new List<Action>();

        /// <summary>
        /// Each flag guards one handler so repeated ApplyConfig calls register it at most once. A
        /// later config that disables an event unregisters the handler and turns its flag off, and
        /// Dispose resets them all.
        /// </summary>
        private bool _isClickRegistered;
        private bool _isPointerDownRegistered;
        private bool _isPointerUpRegistered;
        /// <summary>
        /// Custom property handlers have their own flags, so they can coexist with the configured
        /// handlers for the same event type; a click on such an element reaches both
        /// CurrentConfig.OnClick and the hub.
        /// </summary>
        private bool _isClickRegisteredCustomProperty;
        private bool _isPointerDownRegisteredCustomProperty;
        private bool _isPointerUpRegisteredCustomProperty;

        /// <summary>
        /// The USS classes currently added to the element by this manager.
        /// </summary>
        private HashSet<string> _appliedDynamicClasses = new HashSet<string>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementEvent"/> class.
        /// </summary>
        /// <param name="element">The target visual element against which event operations will be performed.</param>
        /// <exception cref="ArgumentNullException">Thrown when element is null.</exception>
        public ElementEvent(VisualElement element)
        {
            // A null element is rejected here so later calls never have to check the target.
            this._targetElement = element ?? throw new ArgumentNullException(nameof(element));
        }

        /// <summary>
        /// Gets or sets the current configuration data for this element.
        /// </summary>
        private ElementEventConfigData CurrentConfig { get; set; }

        /// <summary>
        /// Configures the element with the provided event configuration.
        /// </summary>
        /// <param name="config">The new event configuration to apply.</param>
        /// <exception cref="ArgumentNullException">Thrown when config is null.</exception>
        public void ApplyConfig(ElementEventConfigData config)
        {
            // A null config is rejected before anything changes, so the previous config, handlers
            // and classes stay intact.
            this.CurrentConfig = config ?? throw new ArgumentNullException(nameof(config));
            // Handlers are set up before the classes are updated; both read CurrentConfig, so it
            // must be assigned first. The handlers invoke CurrentConfig at event time, so a later
            // config also changes what already attached handlers call.
            this.SetupHandler();
            this.UpdateDynamicClasses();
        }

        /// <summary>
        /// Configures the element with the provided event configuration.
        /// </summary>
        /// <param name="config">The new event configuration to apply.</param>
        /// <exception cref="ArgumentNullException">Thrown when config is null.</exception>
        public void ApplyConfigEffect(ElementEventConfigData config)
        {
            // Same steps as ApplyConfig; every ApplyConfig variant replaces the whole
            // configuration and reconciles classes against the previous one.
            this.CurrentConfig = config ?? throw new ArgumentNullException(nameof(config));
            this.SetupHandler();
            this.UpdateDynamicClasses();
        }

        /// <summary>
        /// Configures the element with the provided event configuration.
        /// </summary>
        /// <param name="config">The new event configuration to apply.</param>
        /// <exception cref="ArgumentNullException">Thrown when config is null.</exception>
        public void ApplyConfigGame(ElementEventConfigData config)
        {
            // Same steps as ApplyConfig, with the same once-only handler registration.
            this.CurrentConfig = config ?? throw new ArgumentNullException(nameof(config));
            this.SetupHandler();
            this.UpdateDynamicClasses();
        }

        /// <summary>
        /// Configures the element with the provided event configuration.
        /// </summary>
        /// <param name="config">The new event configuration to apply.</param>
        /// <exception cref="ArgumentNullException">Thrown when config is null.</exception>
        public void ApplyConfigHub(ElementEventConfigData config)
        {
            // Same steps as ApplyConfig, with the same once-only handler registration.
            this.CurrentConfig = config ?? throw new ArgumentNullException(nameof(config));
            this.SetupHandler();
            this.UpdateDynamicClasses();
        }

        /// <summary>
        /// Configures the element with the provided event configuration.
        /// </summary>
        /// <param name="config">The new event configuration to apply.</param>
        /// <exception cref="ArgumentNullException">Thrown when config is null.</exception>
        public void ApplyConfigLab(ElementEventConfigData config)
        {
            // Same steps as ApplyConfig, with the same once-only handler registration.
            this.CurrentConfig = config ?? throw new ArgumentNullException(nameof(config));
            this.SetupHandler();
            this.UpdateDynamicClasses();
        }

        /// <summary>
        /// Attaches event listeners for custom properties defined in the data hub.
        /// </summary>
        /// <typeparam name="T">The type of data hub connector, constrained to DataHubConnectorBase.</typeparam>
        /// <param name="hub">The data hub implementing business logic for handling field-specific events.</param>
        public void ApplyCustomProperty<T>(DataHubBase<T> hub) where T : DataHubConnectorBase
        {
            // Attempt to retrieve the target element as a custom figma element
            var customElement = this._targetElement as IFigmaElement;

            // Only proceed if the element implements the required interface
            if (customElement is null)
            {
                // Only elements implementing IFigmaElement carry a DataConnectorName to forward;
                // others are silently left without hub handlers.
                return;
            }

            // Register event handlers only if custom properties exist
            if (!customElement.HasCustomProperty)
            {
                // Without custom properties nothing is registered, so a later call for the same
                // element can still attach the handlers.
                return;
            }

            // Register click event handler if not already registered
            this.ManageEventRegistration(
            shouldBeActive: true,
            isRegisteredFlag: ref this._isClickRegisteredCustomProperty,
            registerActions: () => this._targetElement.RegisterCallback<ClickEvent>(OnClickCustomProperty),
            unregisterActions: () => this._targetElement.UnregisterCallback<ClickEvent>(OnClickCustomProperty));

            // Register pointer down event handler if not already registered
            this.ManageEventRegistration(
                shouldBeActive: true,
                isRegisteredFlag: ref this._isPointerDownRegisteredCustomProperty,
                registerActions: () => this._targetElement.RegisterCallback<PointerDownEvent>(OnPointerDownCustomProperty)                                                                          ,
                unregisterActions: () => this._targetElement.UnregisterCallback<PointerDownEvent>(OnPointerDownCustomProperty));
            // Register pointer up event handler if not already registered
            this.ManageEventRegistration(
            shouldBeActive: true,
            isRegisteredFlag: ref this._isPointerUpRegisteredCustomProperty,
            registerActions: () => this._targetElement.RegisterCallback<PointerUpEvent>(OnPointerUpCustomProperty),
            unregisterActions: () => this._targetElement.UnregisterCallback<PointerUpEvent>(OnPointerUpCustomProperty));

            // Custom Property event
            void OnClickCustomProperty(ClickEvent evt) => hub.OnClickCustomProperty(evt, customElement.DataConnectorName);

            // Custom Property event
            void OnPointerDownCustomProperty(PointerDownEvent evt) => hub.OnPointerDownCustomProperty(evt, customElement.DataConnectorName);

            // Custom Property event
            void OnPointerUpCustomProperty(PointerUpEvent evt) => hub.OnPointerUpCustomProperty(evt, customElement.DataConnectorName);
        }

        /// <summary>
        /// Disposes the event manager by clearing all handlers and removing registered classes.
        /// </summary>
        public void Dispose()
        {
            // Return early if the target element is not available
            if (this._targetElement == null)
            {
                // The constructor rejects null, so this guard only matters if the field were ever
                // left unset.
                return;
            }

            // Unregister all active event handlers before cleanup
            foreach (var unregisterAction in _unregisterActions)
            {
                // These delegates capture the exact method or local function instances that were
                // registered, which UnregisterCallback needs in order to find and remove them.
                unregisterAction?.Invoke();
            }

            // Clear all registered handler flags and tracking data
            _unregisterActions.Clear();
            // Resetting the flags lets this instance be configured again after Dispose, and
            // ApplyConfig or ApplyCustomProperty would then register fresh handlers.
            _isClickRegistered = false;
            _isPointerDownRegistered = false;
            _isPointerUpRegistered = false;
            // Because the custom property flags are cleared too, only the hub passed to the next
            // ApplyCustomProperty call is used after a dispose; until then the first hub stays
            // bound, since repeated calls with a different hub are ignored.
            _isClickRegisteredCustomProperty = false;
            _isPointerDownRegisteredCustomProperty = false;
            _isPointerUpRegisteredCustomProperty = false;

            // Remove all dynamically added USS classes from the element
            foreach (var cssClass in this._appliedDynamicClasses)
            {
                // Remove each dynamically added USS class from the element
                this._targetElement.RemoveFromClassList(cssClass);
            }

            // Clear the collection of applied dynamic classes
            this._appliedDynamicClasses.Clear();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Centralized method to manage the registration of event handlers and to record how to unregister them.
        /// </summary>
        /// <param name="shouldBeActive">Determines whether the handler should be active.</param>
        /// <param name="isRegisteredFlag">A reference flag indicating if the handler is already registered.</param>
        /// <param name="registerActions">The action to perform when registering the handler.</param>
        /// <param name="unregisterActions">The action to perform when unregistering the handler.</param>
        private void ManageEventRegistration(bool shouldBeActive, ref bool isRegisteredFlag, Action registerActions, Action unregisterActions)
        {
            // Check if the event should be registered and isn't already registered
            if (shouldBeActive && !isRegisteredFlag)
            {
                // Execute the registration actions
                registerActions?.Invoke();

                // Update registration status flag
                isRegisteredFlag = true;

                // Store the unregister action for later cleanup if it was provided
                if (unregisterActions != null)
                {
                    // Every registration records its matching unregister action here, so Dispose
                    // can detach handlers without knowing which events or which local functions
                    // were involved.
                    this._unregisterActions.Add(unregisterActions);
                }
            }
            // A handler that should no longer be active is taken off; its recorded unregister
            // action stays, and running it again in Dispose removes nothing.
            else if (!shouldBeActive && isRegisteredFlag)
            {
                unregisterActions?.Invoke();
                isRegisteredFlag = false;
            }
        }

        /// <summary>
        /// Handles the pointer down event and triggers the configured callback.
        /// </summary>
        /// <param name="evt">The pointer down event data containing information about the pointer action.</param>
        private void OnPointerDown(PointerDownEvent evt)
        {
            // Invoke the configured pointer down callback
            this.CurrentConfig.OnPointerDown.Invoke(evt);
        }

        /// <summary>
        /// Handles the click event on the target element.
        /// </summary>
        /// <param name="evt">The click event containing data about the user interaction.</param>
        private void OnClick(ClickEvent evt)
        {
            // Invoke the configured click callback
            this.CurrentConfig.OnClick.Invoke(evt);
        }

        /// <summary>
        /// Handles the pointer up event on the target element.
        /// </summary>
        /// <param name="evt">The pointer up event data containing details about the interaction.</param>
        private void OnPointerUp(PointerUpEvent evt)
        {
            // Invoke the configured pointer up callback
            this.CurrentConfig.OnPointerUp.Invoke(evt);
        }

        /// <summary>
        /// Sets up event handlers based on the current configuration.
        /// </summary>
        private void SetupHandler()
        {
            // Handle click event registration
            this.ManageEventRegistration(
                shouldBeActive: this.CurrentConfig.EnableClick,
                isRegisteredFlag: ref this._isClickRegistered,
                registerActions: () => this._targetElement.RegisterCallback<ClickEvent>(this.OnClick),
                unregisterActions: () => this._targetElement.UnregisterCallback<ClickEvent>(this.OnClick));

            // Handle pointer down event registration
            this.ManageEventRegistration(
                shouldBeActive: this.CurrentConfig.EnablePointerDown,
                isRegisteredFlag: ref this._isPointerDownRegistered,
                registerActions: () => this._targetElement.RegisterCallback<PointerDownEvent>(this.OnPointerDown),
                unregisterActions: () => this._targetElement.UnregisterCallback<PointerDownEvent>(this.OnPointerDown));

            // Handle pointer up event registration
            this.ManageEventRegistration(
                shouldBeActive: this.CurrentConfig.EnablePointerUp,
                isRegisteredFlag: ref this._isPointerUpRegistered,
                registerActions: () => this._targetElement.RegisterCallback<PointerUpEvent>(this.OnPointerUp),
                unregisterActions: () => this._targetElement.UnregisterCallback<PointerUpEvent>(this.OnPointerUp));
        }

        /// <summary>
        /// Applies dynamic CSS classes to the target element while cleaning up previously applied ones.
        /// </summary>
        private void UpdateDynamicClasses()
        {
            // Create copies of current classes for manipulation during comparison
            var newClasses = new HashSet<string>(this.CurrentConfig.DynamicClassNames);
            // The copy matters because ExceptWith mutates in place; running it on the tracking set
            // itself would corrupt the record that classesToAdd is computed against.
            var currentClasses = new HashSet<string>(this._appliedDynamicClasses);

            // Identify classes that exist in currentClasses but not in newClasses (to be removed)
            currentClasses.ExceptWith(newClasses);

            // Identify new classes that aren't already applied to add incrementally
            var classesToAdd = new HashSet<string>(newClasses);
            // Diffing against the set applied before, not against the element's whole class list,
            // means classes the element got from its design file or from other code are never
            // removed here. Example: applied {a, b}, new config {b, c} removes a and adds c,
            // leaving b untouched.
            classesToAdd.ExceptWith(this._appliedDynamicClasses);

            // Remove outdated dynamic classes from the target element
            foreach (var cssClass in currentClasses)
            {
                // Only classes this manager added earlier are removed; a class also present in the
                // new config stays on the element without being toggled.
                this._targetElement.RemoveFromClassList(cssClass);
            }

            // Add new dynamic classes that weren't previously applied
            foreach (var cssClass in classesToAdd)
            {
                // Adding only the difference avoids redundant class-list changes for classes that
                // stay applied.
                this._targetElement.AddToClassList(cssClass);
            }

            // Update the tracking collection to reflect the current state
            this._appliedDynamicClasses = newClasses;
        }
        #endregion
    }
}
