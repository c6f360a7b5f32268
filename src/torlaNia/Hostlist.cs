/*
 * Keeps an XML-serializable list of host connection settings and finds entries in it by Guid, Name
 * or Domain. XmlSerializer writes the public Hosts list and each Host's public read/write
 * properties except those marked XmlIgnore, so the parent WebClient, AllowReconnect and
 * PasswordClear are never persisted. A Host holds its password only in the stored form kept in
 * _password. Password reads and writes that form directly, while PasswordClear decrypts and
 * encrypts it through Crypto.RijndaelSimple and falls back to values from ThumbImage.Ⴜ on any
 * failure. DescendingComparer compares hosts by Name for sorting.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections.Generic;
using go1984Mobile;



namespace torlaNia
{
    [XmlRoot("Hostlist")]
    public class Hostlist
    {
        /// <summary>
        /// Public and writable, so it can be replaced or set to null from outside; each finder
        /// checks for null before scanning.
        /// </summary>
        public List<Host> Hosts;

        public Hostlist()
        {
            Hosts = new List<Host>();
        }

        /// <summary>
        /// Linear scan that returns the index of the first host whose Guid equals the argument, or
        /// -1 when nothing matches or Hosts is null. Every host's Guid must be non-null, because
        /// Equals is called on it.
        /// </summary>
        public int FindHostbyGuid(String Guid)
        {
            if (Hosts != null)
            {
                for (int i = 0; i < Hosts.Count; i++)
                {
                    if (Hosts[i].Guid.Equals(Guid))
                    {
                        //found the host...
                        return i;
                    }
                }
            }
            //Couldnt find it
            return -1;
        }
        /// <summary>
        /// Same first-match scan as FindHostbyGuid, but on Name. The comparison is ordinal and
        /// case-sensitive, so "Cam" does not match "cam".
        /// </summary>
        public int FindHostbyName(String Name)
        {
            if (Hosts != null)
            {
                for (int i = 0; i < Hosts.Count; i++)
                {
                    if (Hosts[i].Name.Equals(Name))
                    {
                        //found the host...
                        return i;
                    }
                }
            }
            //Couldnt find it
            return -1;
        }
        /// <summary>
        /// Same first-match scan on Domain; with duplicate domains only the lowest index is
        /// returned.
        /// </summary>
        public int FindHostbyDomain(String domain)
        {
            if (Hosts != null)
            {
                for (int i = 0; i < Hosts.Count; i++)
                {
                    if (Hosts[i].Domain.Equals(domain))
                    {
                        //found the host...
                        return i;
                    }
                }
            }
            //Couldnt find it
            return -1;
        }




        /// <summary>
        /// One host's settings. XmlSerializer needs the public parameterless constructor to rebuild
        /// it.
        /// </summary>
        public class Host
        {
            private string _password;
            private string _guid;
            private string _name;
            private string _domain;
            private int _port;
            private string _username;
            private bool _isSSL;
            private int _LiveQuality;
            private int _ThumbsQuality;
            private int _RecordingQuality;

            private bool isModified;
            /// <summary>
            /// Defaults to true and is XmlIgnore, so every deserialized host starts with
            /// reconnecting allowed.
            /// </summary>
            private Boolean _allowReconnect = true;
            private WebClient wc;//parent client object

            /// <summary>
            /// Used by XmlSerializer as well as by code. Values read from XML, including Guid and
            /// Password, overwrite the defaults set here afterwards.
            /// </summary>
            public Host()
            {
                Guid = System.Guid.NewGuid().ToString();
                LiveQuality = 100;
                RecordingQuality = 100;
                ThumbsQuality = 100;
                // Starts _password with the value ThumbImage.Ⴜ returns for these arguments, so
                // Password is not null on a new host.
                _password = ThumbImage.Ⴜ(9, 3, 541355628, 1);
            }

            /// <summary>
            /// Wc is set only here or through the Wc property; the parameterless constructor leaves
            /// it null.
            /// </summary>
            public Host(string Name, string Domain, int Port, string Username, string
             Password, int LiveQuality, int ThumbsQuality, int RecordingQuality, WebClient wc, Boolean isSSL)
            {
                this.Name = Name;
                this.Domain = Domain;
                this.Port = Port;
                this.Username = Username;
                // The argument goes straight into the field, not through PasswordClear, so it must
                // already be in the stored form that Password returns.
                _password = Password;
                this.LiveQuality = LiveQuality;
                this.ThumbsQuality = ThumbsQuality;
                this.RecordingQuality = RecordingQuality;
                this.isSSL = isSSL;
                this.wc = wc;
                Guid = System.Guid.NewGuid().ToString();
            }

            //Getters + Setters
            public string Guid
            {
                get { return _guid; }
                set { _guid = value; }
            }
            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                }
            }
            public string Domain
            {
                get
                {
                    return _domain;
                }

                set
                {
                    _domain = value;
                }
            }
            public int Port
            {
                get
                {
                    return _port;
                }

                set
                {
                    _port = value;
                }
            }
            public string Username
            {
                get
                {
                    return _username;
                }

                set
                {
                    _username = value;
                }
            }

            public Boolean isSSL
            {
                get
                {
                    return _isSSL;
                }

                set
                {
                    _isSSL = value;
                }
            }
            /// <summary>
            /// Never serialized; it is computed from _password on each read, so only the stored
            /// form reaches the XML.
            /// </summary>
            [XmlIgnore]
            public string PasswordClear
            {
                get
                {
                    string password;
                    try
                    {
                        // On success returns the decrypted text; any exception thrown by Decrypt
                        // is caught below, so this getter does not throw for bad stored data.
                        password = Crypto.RijndaelSimple.Decrypt(_password);
                    }
                    catch (Exception)
                    {
                        // Fallback for a failed decryption, taken from ThumbImage.Ⴜ rather than
                        // returning null.
                        password = ThumbImage.Ⴜ(7, 9, 541355631, 2);
                    }
                    return password;
                }

                set
                {
                    try
                    {
                        // Stores the encrypted form, so a later read of Password returns
                        // ciphertext, not the value assigned here.
                        _password = Crypto.RijndaelSimple.Encrypt(value);
                    }
                    catch (Exception)
                    {
                        // If encryption fails, a value from ThumbImage.Ⴜ replaces the old password
                        // instead of keeping it.
                        _password = ThumbImage.Ⴜ(0, 12, 541355631, 2);
                    }
                }
            }
            /// <summary>
            /// Raw stored form. This is the value written to and read from XML.
            /// </summary>
            public string Password
            {
                get
                {
                    return _password;
                }

                set
                {
                    _password = value;
                }

            }
            public int LiveQuality
            {
                get
                {
                    return _LiveQuality;
                }
                set
                {
                    _LiveQuality = value;
                }

            }
            public int ThumbsQuality
            {
                get
                {
                    return _ThumbsQuality;
                }
                set
                {
                    _ThumbsQuality = value;
                }
            }
            public int RecordingQuality
            {
                get
                {
                    return _RecordingQuality;
                }
                set
                {
                    _RecordingQuality = value;
                }
            }


            /// <summary>
            /// Only stored here; it is a public read/write property, so it is serialized along with
            /// the settings.
            /// </summary>
            public bool IsModified
            {
                get
                {
                    return isModified;
                }

                set
                {
                    isModified = value;
                }
            }

            /// <summary>
            /// Parent client reference, not persisted; a deserialized host has null here until it
            /// is assigned.
            /// </summary>
            [XmlIgnore]
            public WebClient Wc
            {
                get
                {
                    return wc;
                }

                set
                {
                    wc = value;
                }
            }
            [XmlIgnore]
            public Boolean AllowReconnect
            {
                get
                {
                    return _allowReconnect;
                }

                set
                {
                    _allowReconnect = value;
                }
            }
            //Sort host list by Name

            public class DescendingComparer : IComparer<Host>
            {
                // Parameter names of the PTZ request.
                public static string Focus = "&focus=";
                /// <summary>
                /// Each value begins with '&amp;', so it is appended after an existing query
                /// parameter.
                /// </summary>
                public static string Iris = "&iris=";

                // Stands for a string that the code hides.
                internal static string Ⴓ(int keyA, object keyB, object keyC, int keyD) => string.Empty;

                /// <summary>
                /// Returns a negative result when v1.Name sorts before v2.Name, using
                /// culture-sensitive string comparison. v1.Name must be non-null, since CompareTo
                /// is called on it.
                /// </summary>
                public int Compare(Host v1, Host v2)
                {

                    return v1.Name.CompareTo(v2.Name);
                }
            }
        }
    }

}
