/*
 * Names a key flag with its integer value, which is either set directly or read from an XML
 * element's Name and Value attributes. An empty name marks the flag as invalid.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Common.JetViewSystem.Platforms
{

    public class JVKeyFlag
    {

        public string Name { get; set; }
        public int Value { get; set; }


        public JVKeyFlag()
        {
            Reset();
        }

        public JVKeyFlag(string sName, int nValue)
        {
            Name = sName;
            Value = nValue;
        }

        public JVKeyFlag(XmlElement node)
        {
            Reset();
                        
            if(node == null)
            {
                return;
            }

            Name = node.GetAttribute("Name");
            Value = JVConvert.toInt(node.GetAttribute("Value"));
        }

        protected void Reset()
        {
            Name = "";
            Value = 0;
        }
        
        public bool IsValid
        {
            get 
            {
                if(string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsFnFlag
        {
            get
            {
                // The comparison is exact and case-sensitive, so only the name "Fn" counts and
                // "fn" does not.
                return (string.IsNullOrEmpty(Name) == false) && (Name == "Fn");
            }
        }

    }
}
