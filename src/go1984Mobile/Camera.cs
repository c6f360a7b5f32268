/*
 * Represents one camera as a name, an IsPtz flag, a thumbnail brush and a Recording. Name and
 * Recording both read and write fields of the single shared _nameAndRecording object. The
 * constructor sets the name first and then builds the Recording from the WebClient and that same
 * name.
 */
using Microsoft.Win32;
using System.Net;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace go1984Mobile
{
    public class Camera
    {
        /// <summary>
        /// The request that switches an I/O contact; "name=" and "&amp;state=" follow.
        /// </summary>
        public const string LOCAL_GET_IO = "/services/io/set?";

        /// <summary>
        /// Backing store for both Name and Recording; it is created with the field, so the
        /// constructor can assign through it straight away.
        /// </summary>
        private torlaNia.lwArrowButton.__ButtonIndex _nameAndRecording = new torlaNia.lwArrowButton.__ButtonIndex();
        private bool _isPTZ = false;

        public string Name
        {
            get
            {
                return this._nameAndRecording._name;
            }
            set
            {
                // Changes only the stored name; the Recording built in the constructor is not
                // rebuilt with the new name.
                this._nameAndRecording._name = value;
            }
        }
        public bool IsPtz
        {
            get
            {
                return this._isPTZ;
            }
            set
            {
                this._isPTZ = value;
            }
        }
        private ImageBrush _thumb;
        public ImageBrush Thumb
        {
            get
            {
                return this._thumb;
            }
            set
            {
                this._thumb = value;
            }
        }

        public Recording Recording
        {
            get
            {
                return this._nameAndRecording.__recording;
            }
            set
            {
                this._nameAndRecording.__recording = value;
            }
        }
        public Camera(string Name, WebClient WebClient)
        {
            this.Name = Name;
            // Uses the constructor argument, so the Recording gets the same name the camera starts
            // with.
            this.Recording = new Recording(WebClient, Name);
            // Every camera starts with IsPtz false, and callers set it afterwards when needed.
            this.IsPtz = false;
        }

    }

}
