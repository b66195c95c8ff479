// Stand-in for the host program's object pool file (<project>.jop, written and read by the native object pool,
// which is not in this repository). The shape is the one Solnolia.JVERCompilerDotNet's readers query:
// JetView-ObjectPool/Objects/Object with Class (the native class: "C" and the type name), ObjectName and JVS-ID;
// Objects/Object[@JVS-ID] for the child references; PropertySheet[@Name]/Property[@Name]/Value for the
// properties. A property named "Sheet/Name" lies in that sheet, any other one in the sheet "Model"; its value is
// written with the invariant TypeConverter text of its type (values that cannot be read back from text are left out).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Solnolia.JetComponentFactory.Native
{
    internal static class NativeObjectPoolFile
    {
        /// <summary>The native classes whose names are not "C" and the type name.</summary>
        private static readonly Dictionary<string, string> ClassNames = new Dictionary<string, string>
        {
            { "Font", "CFontStyle" },
            { "Mask", "CDataMask" },
        };

        public static string FileName(NativeObjectPoolImpl pool)
        {
            return Path.ChangeExtension(pool.ProjectFullFileName, "jop");
        }

        public static void Save(NativeObjectPoolImpl pool)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement objects = doc.CreateElement("Objects");
            doc.AppendChild(doc.CreateElement("JetView-ObjectPool")).AppendChild(objects);
            lock (pool)
            {
                foreach (NativeObjectImpl obj in pool.Objects)
                {
                    if (obj.MarkedToDelete)
                        continue;
                    XmlElement node = doc.CreateElement("Object");
                    string className;
                    node.SetAttribute("Class", ClassNames.TryGetValue(obj.TypeName, out className) ? className : "C" + obj.TypeName);
                    node.SetAttribute("ObjectName", obj.Name);
                    node.SetAttribute("JVS-ID", obj.ObjectId.ToString());
                    node.SetAttribute("Type", obj.Type.ToString());
                    node.SetAttribute("TypeName", obj.TypeName);
                    foreach (KeyValuePair<string, IntPtr> mask in pool.Masks)
                    {
                        if (mask.Value == obj.Ptr)
                            node.SetAttribute("MaskGuid", mask.Key);
                    }
                    lock (obj)
                    {
                        foreach (KeyValuePair<string, object> property in obj.Properties)
                            SaveProperty(node, property.Key, property.Value);
                        if (obj.Children.Count > 0)
                        {
                            XmlNode children = node.AppendChild(doc.CreateElement("Objects"));
                            foreach (IntPtr child in obj.Children)
                                ((XmlElement)children.AppendChild(doc.CreateElement("Object"))).SetAttribute("JVS-ID", NativeHeap.Get<NativeObjectImpl>(child).ObjectId.ToString());
                        }
                    }
                    objects.AppendChild(node);
                }
                pool.Modified = false;
            }
            doc.Save(FileName(pool));
        }

        private static void SaveProperty(XmlElement node, string name, object value)
        {
            TypeConverter converter = value == null ? null : TypeDescriptor.GetConverter(value.GetType());
            if (converter == null || !converter.CanConvertFrom(typeof(string)))
                return;
            int slash = name.IndexOf('/');
            string sheetName = slash < 0 ? "Model" : name.Substring(0, slash);
            XmlElement sheet = (XmlElement)node.SelectSingleNode("PropertySheet[@Name='" + sheetName + "']");
            if (sheet == null)
            {
                sheet = (XmlElement)node.AppendChild(node.OwnerDocument.CreateElement("PropertySheet"));
                sheet.SetAttribute("Name", sheetName);
            }
            XmlElement property = (XmlElement)sheet.AppendChild(node.OwnerDocument.CreateElement("Property"));
            property.SetAttribute("Name", name.Substring(slash + 1));
            if (value.GetType() != typeof(string))
                property.SetAttribute("Type", value.GetType().AssemblyQualifiedName);
            property.AppendChild(node.OwnerDocument.CreateElement("Value")).InnerText = converter.ConvertToInvariantString(value);
        }

        /// <summary>Reads the pool's file into the new pool; a pool without a file stays empty.</summary>
        public static void Load(NativeObjectPoolImpl pool)
        {
            if (string.IsNullOrEmpty(pool.ProjectFullFileName) || !File.Exists(FileName(pool)))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(FileName(pool));
            Dictionary<uint, NativeObjectImpl> byId = new Dictionary<uint, NativeObjectImpl>();
            XmlNodeList nodes = doc.SelectNodes("JetView-ObjectPool/Objects/Object");
            foreach (XmlElement node in nodes)
            {
                NativeObjectImpl obj = pool.Create(int.Parse(node.GetAttribute("Type")), node.GetAttribute("TypeName"));
                obj.Name = node.GetAttribute("ObjectName");
                obj.ObjectId = uint.Parse(node.GetAttribute("JVS-ID"));
                byId[obj.ObjectId] = obj;
                if (node.HasAttribute("MaskGuid"))
                    pool.Masks[node.GetAttribute("MaskGuid")] = obj.Ptr;
                foreach (XmlElement property in node.SelectNodes("PropertySheet/Property"))
                {
                    string sheet = ((XmlElement)property.ParentNode).GetAttribute("Name");
                    string name = sheet == "Model" ? property.GetAttribute("Name") : sheet + "/" + property.GetAttribute("Name");
                    Type type = property.HasAttribute("Type") ? Type.GetType(property.GetAttribute("Type")) : typeof(string);
                    if (type != null)
                        obj.Properties[name] = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(property.InnerText);
                }
            }
            foreach (XmlElement node in nodes)
            {
                NativeObjectImpl obj = byId[uint.Parse(node.GetAttribute("JVS-ID"))];
                foreach (XmlElement child in node.SelectNodes("Objects/Object"))
                {
                    NativeObjectImpl target;
                    if (byId.TryGetValue(uint.Parse(child.GetAttribute("JVS-ID")), out target))
                        obj.Children.Add(target.Ptr);
                }
            }
            pool.Modified = false;
        }
    }
}
