/*
 * Keeps one process-wide set of settings that is read from and written to an XML file with
 * XmlSerializer. The static constructor builds the single instance, whose private constructor
 * loads the default file if it exists or falls back to field defaults. Callers read the settings
 * through Data and persist them with Save. Load can later swap in a whole new settings object.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;
using torlaNia;

namespace go1984Mobile
{
    sealed class Config
    {
        /// <summary>
        /// Reads through Instance on every call, so after a Load, callers see the new object, while
        /// any reference they kept earlier still points to the old one.
        /// </summary>
        public static ConfigData Data { get { return Instance._Data; } }

        public sealed class ConfigData
        {
            /// <summary>
            /// Live is 0, so Motion is 1 and Record is 2.
            /// </summary>
            public enum ModeState { Live = 0, Motion, Record }

            public sealed class ConfigConnect
            {
                public string Web = "cgi";
                public int Port = 80;
                public string Host;
                public string Username;
                public string Password;
            }

            public ModeState Mode = ModeState.Motion;
            public ConfigConnect Connect = new ConfigConnect();
            public bool ConnectOnStartup = true;
            public string StartupCamera = "Main camera";
            public int Timeout = 15000;
            public int NotifyPause = 10;
            public bool SoundOnMotion = true;
            public bool ShowMotionInfo = false;
            public bool VibrationOnMotion = true;
            public bool ActivateAppOnMotion = true;
            public bool ShowFeedbackLed = true;
            public bool ActivateBacklightOnMotion = true;
            public bool KeepConnected = true;
            public int BackLightTime = 10;
            public string SoundFile = @"\go1984Mobile\Sound1.wav";
            public bool Stretch = true;
            public bool KeepRatio = true;
            public int ImageHeight = 240;
            public int ImageWidth = 320;
            public int ReplayCacheSize = 30;
        }

        public string DefaultFileName
        {
            // For example, an assembly named Foo gives Foo.Config.xml, a relative path.
            get { return Assembly.GetCallingAssembly().GetName().Name + ".Config.xml"; }
        }

        static Config()
        {
            // An exception thrown while loading here surfaces as a TypeInitializationException on
            // first use of Config.
            Instance = new Config();
        }

        public void Save()
        {
            Save(DefaultFileName);
        }

        public void Save(string FileName)
        {
            XmlTextWriter textWriter = new XmlTextWriter(FileName, System.Text.Encoding.UTF8);
            XmlSerializer serializer = new XmlSerializer(typeof(ConfigData));

            try
            {
                // The writer is closed in the finally block even if serialization throws.
                serializer.Serialize(textWriter, _Data);
            }
            finally
            {
                textWriter.Close();
            }
        }

        public void Load(string FileName)
        {
            XmlTextReader textReader = new XmlTextReader(FileName);
            // Forbidding DTDs and clearing the resolver keep the reader from expanding or fetching
            // external entities.
            textReader.DtdProcessing = DtdProcessing.Prohibit;
            textReader.XmlResolver = null;
            XmlSerializer deSerializer = new XmlSerializer(typeof(ConfigData));

            try
            {
                // A field missing from the file keeps its ConfigData initializer value, because
                // the serializer builds a fresh object.
                _Data = (ConfigData)deSerializer.Deserialize(textReader);
            }
            finally
            {
                textReader.Close();
            }
        }

        private Config()
        {
            if (File.Exists(DefaultFileName))
                Load(DefaultFileName);
            else
                _Data = new ConfigData();
        }

        private ConfigData _Data;

        public static readonly Config Instance;
    }
}
