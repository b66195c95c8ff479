using System;
using System.IO;
using System.Xml;

namespace Solnolia.Common.JetViewSystem.Library.Xml
{
    public static class JvsDataXmlParser
    {
        // Elements and attributes
        private const string XmlRootElement = "JVS-Control";
        private const string XmlObjectsListElement = "Objects";
        private const string XmlSingleObjectElement = "Object";
        private const string XmlSingleObjectClassAttribute = "Class";

        /// <summary>
        /// Read the Control Data Xml without worrying about version of grammar, just try to parse whatever it can
        /// </summary>
        /// <param name="controlDataXml">Xml data to read</param>
        /// <param name="maxJvsObjects">The maxJvsObjects used to fast fail if too many objects for the platform (i.e. GT3)</param>
        /// <param name="useExcludeArray"></param>
        /// <param name="addRootObject">the same flag under the name its library callers use</param>
        /// <param name="delayAccessedString">the same flag under the name its view callers use</param>
        public static int CountJvsObjects(string controlDataXml, int maxJvsObjects, bool useExcludeArray = false, bool addRootObject = false, bool delayAccessedString = false)
        {
            useExcludeArray |= addRootObject || delayAccessedString;
            // -1 means the input is null or the root or Objects element is missing; 0 means the
            // list has no Object element.
            if (controlDataXml == null)
                return -1;

            using (var xmlReader = XmlReader.Create(new StringReader(controlDataXml)))
            {
                // <JVS-Control>
                if (!xmlReader.ReadToFollowing(XmlRootElement))
                    return -1;

                // <Objects>
                if (!xmlReader.ReadToFollowing(XmlObjectsListElement))
                    return -1;

                // Counting stays at the first Objects element found; Object elements are walked as
                // siblings only, so nested ones are not counted.
                if (!xmlReader.ReadToFollowing(XmlSingleObjectElement))
                    return 0;

                var numObjects = 0;

                do
                {
                    // <Object Class=...>
                    var objectClass = xmlReader.GetAttribute(XmlSingleObjectClassAttribute);
                    // Objects without a Class attribute are never counted.
                    if (objectClass != null)
                    {
                        if (!useExcludeArray ||
                            Array.IndexOf(XmlExcludeObjectClassAttributesArr, objectClass) < 0)
                        {
                            numObjects++;
                            // Returns early once the count passes the limit, so the result is
                            // max+1 rather than the full count; a negative limit disables this.
                            if (maxJvsObjects >= 0 && maxJvsObjects < numObjects)
                            {
                                return numObjects;
                            }
                        }
                    }
                } while (xmlReader.ReadToNextSibling(XmlSingleObjectElement));

                return numObjects;
            }
        }

        /// <summary>
        /// With useExcludeArray set, objects of these classes are not counted.
        /// </summary>
        private static readonly string[] XmlExcludeObjectClassAttributesArr =
            { "CProxy", "CGroup" };
    }
}
