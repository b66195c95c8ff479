/*
 * Holds an IP address, a user name and an RSA-encrypted password for logging into a remote system,
 * and stores them as XML attributes. The password is encrypted on entry with one RSA key that all
 * instances share, loaded once in the static constructor. It is decrypted again only when
 * GetPassword asks for it. XML carries the encrypted bytes as Base64, so ReadXml takes them over
 * without decrypting. Validity combines the checks made at construction with a parse of the
 * address part of the stored text.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Class storing IP adresses and handles login for remote systems (files).
    /// </summary>
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class JVIPAdress : IXmlSerializable, IDisposable
    {
        public JVIPAdress()
        {
            // Marked valid although the address is empty; IsValid still reports false, because
            // IsValidIP fails on an empty address.
            _isValid = true;
        }

        /// <summary>
        /// Creates an instance of type 'JVIPAdress'.
        /// </summary>
        public JVIPAdress(string user, string plainPsw, string ipAdress)
        {
            _isValid = true;
            // A missing user or address marks the object invalid, but both values are still
            // stored.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(ipAdress))
            {
                _isValid = false;
            }
            _user = user;
            _ipAdress = ipAdress;

            // A missing password is allowed; only a failed encryption marks the object invalid.
            if (!string.IsNullOrEmpty(plainPsw) && !WritePassword(plainPsw))
            {
                _isValid = false;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid && IsValidIP;
            }
        }

        /// <summary>
        /// Is the ipadress valid?
        /// </summary>
        public bool IsValidIP
        {
            get
            {
                if (string.IsNullOrEmpty(_ipAdress))
                {
                    return false;
                }
                var strIP = _ipAdress;
                // Text in the ToString form, an address followed by " (user)", is cut before the
                // space and the parenthesis so that only the address is parsed.
                if (_ipAdress.IndexOf("(", StringComparison.Ordinal) > -1 && _ipAdress.IndexOf("(", StringComparison.Ordinal) < _ipAdress.Length)
                {
                    strIP = _ipAdress.Substring(0, _ipAdress.IndexOf("(", StringComparison.Ordinal) - 1);
                }
                IPAddress ip;
                // IPAddress.TryParse accepts IPv4 and IPv6 literals; host names fail.
                return IPAddress.TryParse(strIP, out ip);
            }
        }

        /// <summary>
        /// Turns the object into an instance to an empty state.
        /// </summary>
        public void Dispose()
        {
            // A second call does nothing; _isValid is left as it was.
            if (!_disposed)
            {
                _disposed = true;
                _ipAdress = String.Empty;
                _user = String.Empty;
                _password = null;
                _isPassword = false;
            }
        }

        public override string ToString()
        {
            // Gives the address alone, or the address followed by the user in parentheses, the
            // same form IsValidIP can cut back.
            return (String.IsNullOrEmpty(_user)) ? _ipAdress : _ipAdress + " (" + _user + ")";
        }

        #region IXmlSerializable Members

        /// <summary>
        /// One static provider serves every instance, so bytes encrypted by one object can be
        /// decrypted by any other.
        /// </summary>
        private static readonly RSACryptoServiceProvider Rsa = new RSACryptoServiceProvider();
        /// <summary>
        /// UnicodeEncoding turns the password into UTF-16 bytes before encryption and back again
        /// after decryption.
        /// </summary>
        private static readonly UnicodeEncoding ConverterEncoding = new UnicodeEncoding();
        private string _ipAdress = String.Empty;
        private string _user = String.Empty;
        private byte[] _password;
        /// <summary>
        /// True once encrypted password bytes are held, whether they came from WritePassword or
        /// from XML.
        /// </summary>
        private bool _isPassword;
        private bool _disposed;
        private bool _isValid;
        private const string DefaultKey = "<RSA_KEY_XML_PLACEHOLDER>";

        private const string IpAdress = "IPAdress";
        private const string User = "User";
        private const string Password = "Password";

        static JVIPAdress()
        {
            // Loads the key from the DefaultKey XML text once for the type; every Encrypt and
            // Decrypt below uses it.
            Rsa.FromXmlString(DefaultKey);
        }

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return (null);
        }

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Reads only the attributes of the current element and never moves the reader; the
            // caller must advance it. A missing attribute gives null.
            _user = reader.GetAttribute(User);
            _ipAdress = reader.GetAttribute(IpAdress);
            var psw = reader.GetAttribute(Password);
            if (!string.IsNullOrEmpty(psw))
            {
                // The Base64 text is decoded to the stored encrypted bytes without decrypting; bad
                // Base64 throws out of this method.
                _password = Convert.FromBase64String(psw);
                _isPassword = true;
            }
        }

        /// <summary>
        /// does not take a more specific SecurityTransparent method
        /// Currently the XmlSerializer ignores this. This only affects the security attribute inference engine
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            try
            {
                writer.WriteAttributeString(User, _user);
                writer.WriteAttributeString(IpAdress, _ipAdress);
                // A missing password is written as an empty attribute, which ReadXml treats as no
                // password.
                writer.WriteAttributeString(Password, (_password == null) ? String.Empty : Convert.ToBase64String(_password));
            }
            catch (Exception exc)
            {
                // Write errors are only traced, so the output may hold only some of the
                // attributes.
                Trace.WriteLine(exc.ToString());
            }
        }

        #endregion

        #region Password

        /// <summary>
        /// Stores a password.
        /// </summary>
        /// <param name="plainPsw">The password to store.</param>
        private bool WritePassword(string plainPsw)
        {
            if (string.IsNullOrEmpty(plainPsw))
            {
                return false;
            }
            try
            {
                var array = ConverterEncoding.GetBytes(plainPsw);
                // Passing false selects PKCS#1 v1.5 padding instead of OAEP; input too long for
                // the key throws, and the method then returns false.
                _password = Rsa.Encrypt(array, false);
                _isPassword = true;
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
                return false;
            }
        }

        public string GetUser()
        {
            return _user;
        }

        /// <summary>
        /// Get the ip adress.
        /// </summary>
        public string GetIPAdress()
        {
            return _ipAdress;
        }

        /// <summary>
        /// Return if a password is set.
        /// </summary>
        public bool IsPasswordSet()
        {
            return _isPassword;
        }

        /// <summary>
        /// Retrieve password as plain text.
        /// </summary>
        public string GetPassword()
        {
            // Returns null when no password has been set.
            if (!_isPassword || _password == null)
            {
                return null;
            }
            try
            {
                byte[] array = Rsa.Decrypt(_password, false);
                return ConverterEncoding.GetString(array);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                // When decryption fails the stored password is dropped, so later calls return null
                // and IsPasswordSet reports false.
                _isPassword = false;
                _password = null;
                return null;
            }
        }
        #endregion
    }
}
