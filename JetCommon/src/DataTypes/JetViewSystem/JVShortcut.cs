/*
 * Represents a keyboard shortcut as up to three modifier strings plus a key name, stored as XML
 * attributes. It can be built from a Windows Forms Keys value, whose modifier bits are split off
 * into the three strings, or from text such as "Ctrl+Shift+A". GetKeys reverses the split through
 * KeysConverter. Equality compares the rebuilt Keys values, not the strings. ToString gives a
 * display form in which digit keys lose their D prefix.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Implements a shortcut for JetView
    /// </summary>
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(false)]
    [XmlRoot("JVShortcut", Namespace = "", IsNullable = true)]
    public sealed class JVShortcut : IEquatable<JVShortcut>
    {
        /// <summary>
        /// This static converter is used only by Equals to compare rebuilt Keys values.
        /// </summary>
        private static KeysConverter m_KeyConverter = new KeysConverter();
        /// <summary>
        /// The names of these values are the exact texts stored in the modifier fields.
        /// </summary>
        public enum Modifiers
        {
            None,
            Ctrl,
            Alt,
            Shift
        }

        /// <summary>
        /// A modifier counts as present when its string is non-empty; the code stores the enum
        /// name, such as "Ctrl".
        /// </summary>
        [XmlAttribute]
        public string CtrlModifier = string.Empty;

        [XmlAttribute]
        public string AltModifier = string.Empty;

        [XmlAttribute]
        public string ShiftModifier = string.Empty;

        [XmlAttribute]
        public string Key = string.Empty;

        /// <summary>
        /// Not serialized, and no shown code changes it, so it keeps its default of true.
        /// </summary>
        [XmlIgnore]
        public bool ValidShortcut = true;

        public JVShortcut()
        {
        }

        public JVShortcut(Keys keys)
        {
            SetKeys(keys);
        }

        public JVShortcut(string keys)
        {
            SetKeysFromString(keys);
        }

        private void SetKeysFromString(string strkeys)
        {
            // Empty pieces are dropped, so "Ctrl++A" acts like "Ctrl+A". Modifier names match
            // ignoring case and are stored in their canonical form. Any other piece becomes Key,
            // and a later piece replaces an earlier one, e.g. "ctrl + a" gives CtrlModifier "Ctrl"
            // and Key "a".
            string[] arrKeys = strkeys.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
            string strMod = null;
            foreach (string strKey in arrKeys)
            {
                strMod = strKey.Trim();
                if (strMod.Equals(Modifiers.Ctrl.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    CtrlModifier = Modifiers.Ctrl.ToString();
                }
                else if (strMod.Equals(Modifiers.Alt.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    AltModifier = Modifiers.Alt.ToString();
                }
                else if (strMod.Equals(Modifiers.Shift.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    ShiftModifier = Modifiers.Shift.ToString();
                }
                else
                {
                    Key = strMod;
                }
            }

        }

        public override string ToString()
        {
            // Without a key the fixed text is returned, even when modifiers are set.
            if (!string.IsNullOrEmpty(Key))
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // Modifiers always appear in the order Ctrl, Alt, Shift, whatever order the input
                // had.
                if (IsCtrlModifier())
                {
                    builder.Append(CtrlModifier + "+");
                }

                if (IsAltModifier())
                {
                    builder.Append(AltModifier + "+");
                }

                if (IsShiftModifier())
                {
                    builder.Append(ShiftModifier + "+");
                }

                if (!String.IsNullOrEmpty(Key))
                {
                    // E.g. the Ctrl modifier with Key "D5" displays as "Ctrl+5".
                    builder.Append(RemoveNumericModifier(Key));
                }
                return builder.ToString();
            }
            return "No valid Key selected";
        }

        public static string RemoveNumericModifier(Keys key)
        {
            return RemoveNumericModifier(key.ToString());
        }

        public static string RemoveNumericModifier(string key)
        {
            if (string.IsNullOrEmpty(key)) { return string.Empty; }

            // Only the digit key names D0 to D9 are shortened; every other name passes through
            // unchanged.
            switch (key)
            {
                case "D0":
                    return "0";
                case "D1":
                    return "1";
                case "D2":
                    return "2";
                case "D3":
                    return "3";
                case "D4":
                    return "4";
                case "D5":
                    return "5";
                case "D6":
                    return "6";
                case "D7":
                    return "7";
                case "D8":
                    return "8";
                case "D9":
                    return "9";
                default:
                    return key;
            }
        }

        public JVShortcut Clone()
        {
            // The copy goes through GetKeys, so a modifier string that is not exactly its enum
            // name is lost, and ValidShortcut starts again at true.
            return new JVShortcut(GetKeys());
        }
        public void SetKeys(Keys keys)
        {
            // Each modifier bit is cleared once recorded, so Key keeps only the key code name,
            // e.g. Control|A gives CtrlModifier "Ctrl" and Key "A". Modifier strings already set
            // stay when their bit is absent.
            if ((keys & Keys.Control) == Keys.Control)
            {
                CtrlModifier = Modifiers.Ctrl.ToString();
                keys = keys & ~Keys.Control;
            }

            if ((keys & Keys.Alt) == Keys.Alt)
            {
                AltModifier = Modifiers.Alt.ToString();
                keys = keys & ~Keys.Alt;
            }

            if ((keys & Keys.Shift) == Keys.Shift)
            {
                ShiftModifier = Modifiers.Shift.ToString();
                keys = keys & ~Keys.Shift;
            }

            // Digit keys name themselves "D0" to "D9" here, which is why ToString removes the
            // prefix.
            Key = keys.ToString();
        }

        public Keys GetKeys()
        {
            // An empty key gives Keys.None even when modifiers are set.
            if (!string.IsNullOrEmpty(Key))
            {
                System.Windows.Forms.KeysConverter converter = new System.Windows.Forms.KeysConverter();
                System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)converter.ConvertFromString(Key);
                // The comparison is exact and case-sensitive, unlike IsCtrlModifier, which accepts
                // any non-empty text.
                if (CtrlModifier.Equals(Modifiers.Ctrl.ToString()))
                {
                    keys |= System.Windows.Forms.Keys.Control;
                }

                if (AltModifier.Equals(Modifiers.Alt.ToString()))
                {
                    keys |= System.Windows.Forms.Keys.Alt;
                }

                if (ShiftModifier.Equals(Modifiers.Shift.ToString()))
                {
                    keys |= System.Windows.Forms.Keys.Shift;
                }

                return keys;
            }

            return System.Windows.Forms.Keys.None;
        }

        public bool IsCtrlModifier()
        {
            return !string.IsNullOrEmpty(CtrlModifier);
        }

        public bool IsAltModifier()
        {
            return !string.IsNullOrEmpty(AltModifier);
        }

        public bool IsShiftModifier()
        {
            return !string.IsNullOrEmpty(ShiftModifier);
        }

        /// <summary>
        /// Two shortcuts are equal when their rebuilt Keys values compare equal, so different
        /// spellings of the same combination match.
        /// </summary>
        public bool Equals(JVShortcut other)
        {
            // Keys do not need to be synchronized, these are read only temporary variables
            if (other == null)
                return (false);
            // compare Keys, not strings
            if (m_KeyConverter.Compare(GetKeys(), other.GetKeys()) == 0)
                return (true);
            else
                return (false);
        }
    }
}
