/*
 * Holds the game's user settings as static properties, most stored as text in Settings.Optional
 * under a key equal to the property name. ContollerVisibility is the one exception, as its own
 * comment notes. SmallDevice and HdPhysics come from SystemInformation instead, and the default
 * for TabletControls depends on SmallDevice. The language members work together.
 * SupportedLanguages builds the allowed names from DefaultLanguages, GetSupportedLanguageFromCode
 * maps a platform code onto one of those names, and the Language setter accepts only a name found
 * in that list.
 */
using BralaVan;
using Delta.InputSystem.Buttons;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Helpers;

namespace Soulcraft
{
    #region Setup class

    /// <summary>
    /// Settings are loaded lazily: each property reads its stored value on first access, then
    /// caches it in a field with a matching Loaded flag. Setters update the cache and write through
    /// to Settings.Optional.
    /// </summary>
    public static class Setup
    {
        //True if the device is too small to play the game properly
        private static bool smallDevice;

        /// <summary>
        /// Like every Loaded flag below, this is set before the value is read, so the source is
        /// read at most once per run.
        /// </summary>
        private static bool smallDeviceLoaded;

        #region Variables

        /// <summary>
        /// Each setting pairs a cached value with a Loaded flag. While the flag is false, the
        /// cached field still holds its type's default value, not a loaded one.
        /// </summary>
        private static KeyboardButton forward;
        private static bool forwardLoaded;
        private static KeyboardButton backward;
        private static bool backwardLoaded;
        private static KeyboardButton leftward;
        private static bool leftwardLoaded;
        private static KeyboardButton rightward;
        private static bool rightwardLoaded;
        private static bool renderDebug;
        private static bool renderDebugLoaded;
        private static bool editPathNodes;
        private static bool editPathNodesLoaded;
        private static bool renderUI;
        private static bool renderUILoaded;
        private static bool screenshotMode;
        private static bool screenshotModeLoaded;
        private static bool usePathCaching;
        private static bool usePathCachingLoaded;
        private static float soundVolume;
        private static bool soundVolumeLoaded;
        private static float musicVolume;
        private static bool musicVolumeLoaded;
        /// <summary>
        /// Unlike the other caches, this one uses null to mean not yet loaded, so it has no Loaded
        /// flag.
        /// </summary>
        private static string[] supportedLanguages;
        // True if the device has at least 4 cores.
        private static bool hdPhysics;
        private static bool hdPhysicsLoaded;
        private static bool dynamicController;
        private static bool dynamicControllerLoaded;
        private static bool tabletControls;
        private static bool tabletControlsLoaded;
        private static bool allowPushNotifications;
        /// <summary>
        /// Loaded flag for allowPushNotifications.
        /// </summary>
        private static bool pushNotificationLoaded;
        private static float controllerVisibility;
        private static bool controllerVisibilityLoaded;
        private static float hudSize;
        private static bool hudSizeLoaded;

        /// <summary>
        /// The member names are the language strings that are stored and compared. Their
        /// declaration order sets the order of the default SupportedLanguages list.
        /// </summary>
        public enum DefaultLanguages
        {
            English, German, French, Italian, Portuguese, Spanish
        }

        #endregion

        #region Small device

        public static bool SmallDevice
        {
            get
            {
                if (!smallDeviceLoaded)
                {
                    smallDeviceLoaded = true;
                    // Defaults to the platform's value; a value set here is cached but not
                    // persisted.
                    smallDevice = SystemInformation.IsSmallDevice;
                }
                return smallDevice;
            }
            // Writes only the cache. TabletControls reads SmallDevice only when it first loads its
            // own value, so a later change here does not alter it.
            set { smallDevice = value; }
        }

        #endregion

        #region Forward

        public static KeyboardButton Forward
        {
            get
            {
                if (!forwardLoaded)
                {
                    forwardLoaded = true;
                    // With nothing stored, this key defaults to W. The other movement keys default
                    // to S, A and D.
                    string save = Settings.Optional.Get("Forward", "W");
                    // The key is stored by its enum name, so renaming a KeyboardButton member
                    // breaks saved bindings.
                    forward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return forward;
            }
            // The assignment expression updates the cache and yields the same value. That value's
            // enum name is written, which is the form the getter's ToEnum reads back.
            set { Settings.Optional.Set("Forward", (forward = value).ToString()); }
        }

        #endregion

        #region Backward

        public static KeyboardButton Backward
        {
            get
            {
                if (!backwardLoaded)
                {
                    backwardLoaded = true;
                    string save = Settings.Optional.Get("Backward", "S");
                    backward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return backward;
            }
            set { Settings.Optional.Set("Backward", (backward = value).ToString()); }
        }

        #endregion

        #region Leftward

        public static KeyboardButton Leftward
        {
            get
            {
                if (!leftwardLoaded)
                {
                    leftwardLoaded = true;
                    string save = Settings.Optional.Get("Leftward", "A");
                    leftward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return leftward;
            }
            set { Settings.Optional.Set("Leftward", (leftward = value).ToString()); }
        }

        #endregion

        #region Rightward

        public static KeyboardButton Rightward
        {
            get
            {
                if (!rightwardLoaded)
                {
                    rightwardLoaded = true;
                    string save = Settings.Optional.Get("Rightward", "D");
                    rightward = EnumHelper.ToEnum<KeyboardButton>(save);
                }
                return rightward;
            }
            set { Settings.Optional.Set("Rightward", (rightward = value).ToString()); }
        }

        #endregion

        #region Render debug

        public static bool RenderDebug
        {
            get
            {
                if (!renderDebugLoaded)
                {
                    renderDebugLoaded = true;
                    // If the stored text does not parse, TryParse leaves the value false, whatever
                    // the default is.
                    bool.TryParse(Settings.Optional.Get("RenderDebug", false.ToString()), out renderDebug);
                }
                return renderDebug;
            }
            // bool.ToString writes True or False, and bool.TryParse reads either back regardless
            // of case.
            set { Settings.Optional.Set("RenderDebug", (renderDebug = value).ToString()); }
        }

        #endregion

        #region Edit path nodes

        public static bool EditPathNodes
        {
            get
            {
                if (!editPathNodesLoaded)
                {
                    editPathNodesLoaded = true;
                    bool.TryParse(Settings.Optional.Get("EditPathNodes", false.ToString()), out editPathNodes);
                }
                return editPathNodes;
            }
            set { Settings.Optional.Set("EditPathNodes", (editPathNodes = value).ToString()); }
        }

        #endregion

        #region Render UI

        public static bool RenderUI
        {
            get
            {
                if (!renderUILoaded)
                {
                    renderUILoaded = true;
                    // The default is true, but an unparsable stored value still yields false.
                    bool.TryParse(Settings.Optional.Get("RenderUI", true.ToString()), out renderUI);
                }
                return renderUI;
            }
            set { Settings.Optional.Set("RenderUI", (renderUI = value).ToString()); }
        }

        #endregion

        #region Screenshot mode

        public static bool ScreenshotMode
        {
            get
            {
                if (!screenshotModeLoaded)
                {
                    screenshotModeLoaded = true;
                    bool.TryParse(Settings.Optional.Get("ScreenshotMode", false.ToString()), out screenshotMode);
                }
                return screenshotMode;
            }
            set { Settings.Optional.Set("ScreenshotMode", (screenshotMode = value).ToString()); }
        }

        #endregion

        #region Use path caching

        public static bool UsePathCaching
        {
            get
            {
                if (!usePathCachingLoaded)
                {
                    usePathCachingLoaded = true;
                    bool.TryParse(Settings.Optional.Get("UsePathCaching", false.ToString()), out usePathCaching);
                }
                return usePathCaching;
            }
            set { Settings.Optional.Set("UsePathCaching", (usePathCaching = value).ToString()); }
        }

        #endregion

        #region Sound volume

        public static float SoundVolume
        {
            get
            {
                if (!soundVolumeLoaded)
                {
                    soundVolumeLoaded = true;
                    // Sound starts at full volume, 1.0, when nothing is stored; music below
                    // defaults to 0.8.
                    float defaultVolume = 1.0f;
                    // The invariant culture is used for both write and read, so "0.8" round-trips
                    // on devices whose locale uses a decimal comma. A malformed stored value makes
                    // float.Parse throw.
                    soundVolume = float.Parse(Settings.Optional.Get("SoundVolume", defaultVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return soundVolume;
            }
            set { Settings.Optional.Set("SoundVolume", (soundVolume = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Music volume

        public static float MusicVolume
        {
            get
            {
                if (!musicVolumeLoaded)
                {
                    musicVolumeLoaded = true;
                    float defaultVolume = 0.8f;
                    musicVolume = float.Parse(Settings.Optional.Get("MusicVolume", defaultVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return musicVolume;
            }
            set { Settings.Optional.Set("MusicVolume", (musicVolume = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Supported languages

        // The languages supported by this game
        public static string[] SupportedLanguages
        {
            get
            {
                // Built on the first read and then kept for the rest of the run.
                if (supportedLanguages == null)
                {
                    string text = "";
                    // This builds "English, German, ..." from the enum so the stored value can be
                    // compared against it.
                    DefaultLanguages[] defaultSupportedLanguages = EnumHelper.GetValues<DefaultLanguages>();
                    // The separator is added after every item except the last, so the text has no
                    // trailing comma.
                    for (int i = 0; i < defaultSupportedLanguages.Length; ++i)
                    {
                        text += defaultSupportedLanguages[i].ToString() + (i < defaultSupportedLanguages.Length - 1 ? ", " : "");
                    }

                    // Splitting the joined text on the same separator gives the enum names back as
                    // an array. With six members that is 6 entries, used both as the fallback and
                    // for the count check.
                    string[] defaultSupportedLanguagesStr = text.Split(", ");
                    // The stored text, or the joined default when nothing is stored, is split on
                    // the same separator. Only the number of entries is checked below, so a stored
                    // list of six other names would still be accepted.
                    supportedLanguages = Settings.Optional.Get("SupportedLanguages", text).Split(", ");
                    // A stored list is only accepted when its count matches the enum, for example
                    // 6 entries; otherwise the enum list is used. The setter saves the list, but
                    // this cached array is not refreshed until restart.
                    if (supportedLanguages.Length != defaultSupportedLanguagesStr.Length)
                    {
                        supportedLanguages = defaultSupportedLanguagesStr;
                    }
                }
                return supportedLanguages;
            }
            set
            {
                // A null or empty list is ignored rather than saved.
                if (value != null && value.Length > 0)
                {
                    // Joined with the same separator the getter splits on. A name that itself
                    // contains ", " therefore comes back as two entries on the next read.
                    string text = "";
                    for (int i = 0; i < value.Length; ++i)
                    {
                        text += value[i] + (i < value.Length - 1 ? ", " : "");
                    }
                    Settings.Optional.Set("SupportedLanguages", text);
                }
            }
        }

        //The language code is read from the platform. Return DefaultLanguages as a string.
        public static string GetSupportedLanguageFromCode(string languageCode)
        {
            // Lowercasing and turning "-" into "_" makes "en-US" and "en_us" both reduce to "en";
            // unknown codes fall back to English.
            languageCode = languageCode.ToLower();
            // Example: pt-BR becomes pt_br, then pt, and maps to Portuguese. zh-TW reduces to zh,
            // matches no case and stays English, as does an empty code. A null code fails already
            // at ToLower.
            string returnLanguage = DefaultLanguages.English.ToString();
            //Format: en-US
            languageCode = languageCode.Replace("-", "_");
            if (languageCode.Contains("_"))
            {
                // Only the part before the first underscore is kept. A code like -de therefore
                // leaves an empty string and gives English.
                string[] split = languageCode.Split('_');
                languageCode = split[0];
            }
            // The cases are lowercase two-letter codes, which the lowering above lets input like
            // DE match.
            switch (languageCode)
            {
                case "de":
                    returnLanguage = DefaultLanguages.German.ToString();
                    break;
                case "en":
                    returnLanguage = DefaultLanguages.English.ToString();
                    break;
                case "fr":
                    returnLanguage = DefaultLanguages.French.ToString();
                    break;
                case "it":
                    returnLanguage = DefaultLanguages.Italian.ToString();
                    break;
                case "pt":
                    returnLanguage = DefaultLanguages.Portuguese.ToString();
                    break;
                case "es":
                    returnLanguage = DefaultLanguages.Spanish.ToString();
                    break;
            }
            return returnLanguage;
        }

        // The language to load
        public static string Language
        {
            // Reads Settings.Language on every call; no cache is kept here.
            get { return Settings.Language; }
            // Values not listed in SupportedLanguages are silently dropped, keeping the previous
            // language.
            set
            {
                bool validLanguage = false;
                // The comparison is exact and case-sensitive, so german does not match German.
                // Reading SupportedLanguages here loads that list if it is not loaded yet.
                foreach (string language in SupportedLanguages)
                {
                    if (language == value)
                    {
                        validLanguage = true;
                    }
                }
                if (validLanguage)
                {
                    Settings.Language = value;
                }
            }
        }

        #endregion

        #region HD Physics

        /// <summary>
        /// There is no setter, so once computed the value stays fixed for the run.
        /// </summary>
        public static bool HdPhysics
        {
            get
            {
                if (!hdPhysicsLoaded)
                {
                    hdPhysicsLoaded = true;
                    // This is derived from hardware each run and is never stored; four or more
                    // cores enable physics effects at startup.
                    hdPhysics = SystemInformation.CoreCount >= 4;
                }
                return hdPhysics;
            }
        }

        #endregion

        #region Dynamic controller

        public static bool DynamicController
        {
            get
            {
                if (!dynamicControllerLoaded)
                {
                    dynamicControllerLoaded = true;
                    // Defaults to on when nothing is stored.
                    bool.TryParse(Settings.Optional.Get("DynamicController", true.ToString()), out dynamicController);
                }
                return dynamicController;
            }
            set { Settings.Optional.Set("DynamicController", (dynamicController = value).ToString()); }
        }

        #endregion

        #region Tablet controls

        public static bool TabletControls
        {
            get
            {
                if (!tabletControlsLoaded)
                {
                    tabletControlsLoaded = true;
                    // With no stored value, tablet controls default to on unless the device counts
                    // as small.
                    bool.TryParse(Settings.Optional.Get("TabletControls", (!SmallDevice).ToString()), out tabletControls);
                    // Logged only once, when the value is first loaded.
                    Delta.Utilities.Helpers.Log.Info("TabletControls=" + tabletControls.ToString());
                }
                return tabletControls;
            }
            set { Settings.Optional.Set("TabletControls", (tabletControls = value).ToString()); }
        }

        #endregion

        #region Allow push notifications

        public static bool AllowPushNotifications
        {
            get
            {
                if (!pushNotificationLoaded)
                {
                    pushNotificationLoaded = true;
                    // Push notifications default to allowed when nothing is stored.
                    bool.TryParse(Settings.Optional.Get("AllowPushNotifications", true.ToString()), out allowPushNotifications);
                }
                return allowPushNotifications;
            }
            set { Settings.Optional.Set("AllowPushNotifications", (allowPushNotifications = value).ToString()); }
        }

        #endregion

        #region Controller visibility

        public static float ContollerVisibility
        {
            get
            {
                if (!controllerVisibilityLoaded)
                {
                    controllerVisibilityLoaded = true;
                    // Visibility defaults to 1.0 when nothing is stored.
                    float defaultVisibility = 1.0f;
                    // The key spelling "ContollerVisibility" is what is stored, so it must stay as
                    // it is to read saved values.
                    controllerVisibility = float.Parse(Settings.Optional.Get("ContollerVisibility", defaultVisibility.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return controllerVisibility;
            }
            set { Settings.Optional.Set("ContollerVisibility", (controllerVisibility = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion

        #region Hud size

        public static float HudSize
        {
            get
            {
                if (!hudSizeLoaded)
                {
                    hudSizeLoaded = true;
                    float defaultHudSize = 1.0f;
                    // Defaults to 1.0 and, like the volumes, is read with the invariant number
                    // format.
                    hudSize = float.Parse(Settings.Optional.Get("HudSize", defaultHudSize.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                return hudSize;
            }
            set { Settings.Optional.Set("HudSize", (hudSize = value).ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat)); }
        }

        #endregion
    }

    #endregion
}
