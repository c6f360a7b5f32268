/*
 * A per-user settings store. Each property reads and writes one named value through the indexer of
 * ApplicationSettingsBase, and its DefaultSettingValue attribute supplies the value until a saved
 * one exists. Every caller reaches the one shared instance through Default, so a value set in one
 * part of the program is seen by every other reader at once, even before it is saved. Setters
 * change only memory: the recording control and Window1 call Save right after the toggles that
 * must persist, while the settings dialog's Cancel calls Reload to drop edits that were never
 * saved.
 */
namespace torlaNia.Properties
{
    /// <summary>
    /// User settings of the client, kept per user by ApplicationSettingsBase; Save writes them,
    /// Reload reads the saved values back.
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that its members are thread-safe, and the static
        /// initializer builds it once, before Default is first read.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            // Returns the same instance on every read, so a change made through it is visible
            // wherever Default is used.
            get { return defaultInstance; }
        }

        // Seconds between two alarm pop-ups or sounds.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("10")]
        public int AlarmAllowedTimer
        {
            // The indexer returns object, so the cast must match the property type. The key must
            // equal the property name, because ApplicationSettingsBase finds the setting by that
            // name, and an unknown key throws.
            get { return (int)this["AlarmAllowedTimer"]; }
            // The change stays in memory until Save, and Reload discards it.
            set { this["AlarmAllowedTimer"] = value; }
        }

        // Seconds between refreshes of the recording days.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("60")]
        public int ReloadTimer
        {
            // Window1 turns this value into TimeSpan(0, 0, value), so the default of 60 gives a
            // one-minute interval.
            get { return (int)this["ReloadTimer"]; }
            set { this["ReloadTimer"] = value; }
        }

        // Seconds the dimming of a quiet tile takes.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("2")]
        public int DimmSpeed
        {
            get { return (int)this["DimmSpeed"]; }
            set { this["DimmSpeed"] = value; }
        }

        // Dimming of a quiet tile in percent.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("50")]
        public int DimmLevel
        {
            get { return (int)this["DimmLevel"]; }
            set { this["DimmLevel"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool AutoPlayNextScene
        {
            // The recording control's AutoPlayNextScene button inverts this value and saves it at
            // once. At EndOfScene the next scene opens only while this value is true.
            get { return (bool)this["AutoPlayNextScene"]; }
            set { this["AutoPlayNextScene"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool AutoSwitchViews
        {
            get { return (bool)this["AutoSwitchViews"]; }
            set { this["AutoSwitchViews"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool Autostart
        {
            get { return (bool)this["Autostart"]; }
            set { this["Autostart"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool DisableChanges
        {
            // setButtons reads this value: while it is true, the splitters and the settings button
            // are disabled and the last entry of the views and hosts lists is hidden.
            get { return (bool)this["DisableChanges"]; }
            set { this["DisableChanges"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool FullScreen
        {
            get { return (bool)this["FullScreen"]; }
            set { this["FullScreen"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool FullscreenStartup
        {
            get { return (bool)this["FullscreenStartup"]; }
            set { this["FullscreenStartup"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool MotionMode
        {
            // SetMotionMode writes this value together with the mode in Config.Data, and
            // MotionButton_Click saves it right afterwards.
            get { return (bool)this["MotionMode"]; }
            set { this["MotionMode"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool StayOnTop
        {
            get { return (bool)this["StayOnTop"]; }
            set { this["StayOnTop"] = value; }
        }

        // Star weights of the grid; the defaults are those of Window1.xaml.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3")]
        public double Col1Width
        {
            // Read with Col2Width and Col3Width, the defaults 3, 1 and 0 give the first column
            // 3/(3+1+0), three quarters of the width, and leave the third column with none.
            get { return (double)this["Col1Width"]; }
            set { this["Col1Width"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public double Col2Width
        {
            get { return (double)this["Col2Width"]; }
            set { this["Col2Width"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double Col3Width
        {
            get { return (double)this["Col3Width"]; }
            set { this["Col3Width"] = value; }
        }

        /// <summary>
        /// The defaults 3, 1 and 1 give the first row 3/5 of the height, that is 60 percent, and
        /// each of the other two rows 20 percent.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("3")]
        public double Row1Height
        {
            get { return (double)this["Row1Height"]; }
            set { this["Row1Height"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public double Row2Height
        {
            get { return (double)this["Row2Height"]; }
            set { this["Row2Height"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("1")]
        public double Row3Height
        {
            get { return (double)this["Row3Height"]; }
            set { this["Row3Height"] = value; }
        }

        // Above 0 the status bar row gets 20 pixels.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double Row4Height
        {
            get { return (double)this["Row4Height"]; }
            set { this["Row4Height"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowLeft
        {
            // The default of 0 sits next to a width and height of -1, so a first start has no
            // saved size, only this origin.
            get { return (double)this["WindowLeft"]; }
            set { this["WindowLeft"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public double WindowTop
        {
            get { return (double)this["WindowTop"]; }
            set { this["WindowTop"] = value; }
        }

        // -1: no size saved.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public double WindowWidth
        {
            get { return (double)this["WindowWidth"]; }
            set { this["WindowWidth"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public double WindowHeight
        {
            // Uses the same -1 sentinel as WindowWidth.
            get { return (double)this["WindowHeight"]; }
            set { this["WindowHeight"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Maximized")]
        public global::System.Windows.WindowState WindowState
        {
            // The default "Maximized" is converted into the enum member of that name.
            // Window_StateChanged never writes Minimized here, and saves the settings on every
            // state change.
            get { return (global::System.Windows.WindowState)this["WindowState"]; }
            set { this["WindowState"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("Camera")]
        public string LastActiveMode
        {
            // A plain string with the default "Camera", stored as given without any check against
            // a set of modes.
            get { return (string)this["LastActiveMode"]; }
            set { this["LastActiveMode"] = value; }
        }

        // Empty: no host saved.
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string LastActiveHost
        {
            get { return (string)this["LastActiveHost"]; }
            set { this["LastActiveHost"] = value; }
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string LastActiveName
        {
            // As with LastActiveHost, the empty default means that no value has been saved.
            get { return (string)this["LastActiveName"]; }
            set { this["LastActiveName"] = value; }
        }
    }
}
