/*
 * Pairs a name with an on/off flag, both freely settable after construction, and holds a disposed
 * flag shared by the explicit Dispose call and the finalizer.
 */
using System;
using System.Windows;

namespace go1984Mobile
{
    public class IO
    {
        private bool _Disposed = false;
        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        private bool _IsOn;
        public bool IsOn
        {
            get
            {
                return _IsOn;
            }
            set
            {
                _IsOn = value;
            }
        }

        #region Lifetime

        /// <summary>
        /// Konstruktor: erstellt den IO-Objekt
        /// </summary>
        public IO(string Name, bool isOn)
        {
            this.Name = Name;
            this.IsOn = isOn;
        }


        public void Dispose()
        {

            // The _Disposed flag makes repeated calls do nothing; the first call also suppresses
            // finalization, so ~IO will not run for this object afterwards.
            if (!_Disposed)
            {
                _Disposed = true;
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// Destruktor
        /// </summary>
        ~IO()
        {
            // Runs only if Dispose was never called directly, since that call removes the object
            // from finalization.
            Dispose();
        }
        #endregion
    }

    
}
