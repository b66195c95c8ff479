using System.Collections.Generic;
using System.IO;
using System.Xml;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.ObjectTemplates
{
  /// <summary>
  /// Stores properties data of the object templates located in the project's object template file.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  internal class ObjectTemplatesData
  {
    #region ATTRIBUTES
    private readonly XmlDocument m_XmlDocument;
    private string _objectTemplatePath;
    private XmlNode _prefixNode;

    private PropertyChangedNotifier m_PropertyChangedNotifier;
    #endregion ATTRIBUTES

    #region CONSTRUCTOR
    public ObjectTemplatesData()
    {
      m_XmlDocument = new XmlDocument();
      ObjectTemplateDataSourceList = new List<IObjectTemplateDataSource>();
    }
    #endregion CONSTRUCTOR

    #region METHODS
    /// <summary>
    /// Loads object template data from the object template file of the project
    /// </summary>
    public void LoadData(string strProjectPath, PlatformType platform)
    {
      // The template file shares the project's path and name, differing only in extension.
      _objectTemplatePath = Path.ChangeExtension(strProjectPath, ResFile.EXT_JOT);
      // A project without its own file starts from the object templates of its platform template,
      // which SaveData then writes as the project's file.
      XmlNode platformTemplates = JVPlatformMgr.GetPlatformTemplate(platform)?.XmlRoot.SelectSingleNode(ResXML.OBJECTTEMPLATES);
      if (File.Exists(_objectTemplatePath) || platformTemplates != null)
      {
        if (m_XmlDocument != null)
        {
          // Nothing is loaded when neither exists, leaving the list empty and the prefix node null.
          if (File.Exists(_objectTemplatePath))
            m_XmlDocument.Load(_objectTemplatePath);
          else
            m_XmlDocument.AppendChild(m_XmlDocument.ImportNode(platformTemplates, true));

          // Files without a Prefix element get one with an empty Value attribute, so PrefixValue
          // always has a node to read and write once a file has loaded.
          _prefixNode = m_XmlDocument.SelectSingleNode("descendant::Prefix");
          if (_prefixNode == null)
          {
            _prefixNode = m_XmlDocument.CreateNode(XmlNodeType.Element, "Prefix", string.Empty);
            _prefixNode.Attributes.Append(m_XmlDocument.CreateAttribute("Value"));
            m_XmlDocument.DocumentElement.AppendChild(_prefixNode);
          }
          var templateXmlNodeList = m_XmlDocument.SelectNodes("descendant::Template");
          foreach (XmlNode templateXmlNode in templateXmlNodeList)
          {
            var templateData = new TemplateData();
            templateData.PropertyChangedNotifier = PropertyChangedNotifier;
            // These three types always have their format string overwritten on load, so the change
            // is saved with the next SaveData even if the user edited nothing.
            if (templateXmlNode.Attributes.GetNamedItem("TypeName").Value == "Image" ||
                templateXmlNode.Attributes.GetNamedItem("TypeName").Value == "PictureGraphic" ||
                templateXmlNode.Attributes.GetNamedItem("TypeName").Value == "SVGControl")
            {
              templateXmlNode.Attributes.GetNamedItem("FmtStr").Value = "[File Name]_%ld";
            }
            // Each template wraps its XML node directly, so grid edits write straight into the
            // document that SaveData stores.
            templateData.m_xmlNode = templateXmlNode;
            // Hidden templates stay in the document but are never shown or edited.
            if (templateData.Hidden == false)
              ObjectTemplateDataSourceList.Add(templateData);
          }
        }
      }
    }

    /// <summary>
    /// Saves object template data to the object template file of the project
    /// </summary>
    public void SaveData()
    {
      // Writes the whole document, including forced format strings and an added Prefix element.
      if (m_XmlDocument != null)
        XmlUtils.SaveFormatted(m_XmlDocument, _objectTemplatePath);
    }
    #endregion METHODS
    public List<IObjectTemplateDataSource> ObjectTemplateDataSourceList { get; private set; }

    /// <summary>
    /// Gets or sets the prefix value which is added for each object template name
    /// </summary>
    public string PrefixValue
    {
      get { return XmlUtils.ReadAttribute(_prefixNode, "Value"); }
      set
      {
        // Writes and notifies only on a real change, since the text box also sets this value on
        // every keystroke.
        if (string.CompareOrdinal(value, XmlUtils.ReadAttribute(_prefixNode, "Value")) != 0)
        {
          XmlUtils.WriteAttribute(_prefixNode, "Value", value);
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.PrefixValue");
        }
      }
    }

    /// <summary>
    /// Gets or sets the property changed notifier object
    /// </summary>
    public PropertyChangedNotifier PropertyChangedNotifier
    {
      get { return m_PropertyChangedNotifier; }
      set { m_PropertyChangedNotifier = value; }
    }
  

    /// <summary>
    /// A struct, but edits still reach the shared XmlNode; the notifier is copied into each
    /// instance when it is created.
    /// </summary>
    private struct TemplateData : IObjectTemplateDataSource
    {
      #region ATTRIBUTES
      public XmlNode m_xmlNode;

      private PropertyChangedNotifier m_PropertyChangedNotifier;
      #endregion ATTRIBUTES

      #region PROPERTIES
      /// <summary>
      /// Gets or sets the type name
      /// </summary>
      public string TypeName
      {
        get { return m_xmlNode.Attributes.GetNamedItem("TypeName").Value; }
        set
        {
          m_xmlNode.Attributes.GetNamedItem("TypeName").Value = value;
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.TypeName");
        }
      }

      /// <summary>
      /// Gets or sets the start id
      /// </summary>
      public uint StartID
      {
        // Each setter assumes the attribute already exists; GetNamedItem on a missing attribute
        // returns null and the assignment throws.
        get { return XmlUtils.ReadAttributeAsUInt(m_xmlNode, "StartID"); }
        set
        {
          m_xmlNode.Attributes.GetNamedItem("StartID").Value = value.ToString();
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.StartID");
        }
      }

      /// <summary>
      /// Gets or sets the max id
      /// </summary>
      public uint MaxID
      {
        get { return XmlUtils.ReadAttributeAsUInt(m_xmlNode, "MaxID"); }
        set
        {
          m_xmlNode.Attributes.GetNamedItem("MaxID").Value = value.ToString();
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.MaxID");
        }
      }

      /// <summary>
      /// Gets or sets the format string
      /// </summary>
      public string FmtStr
      {
        get { return m_xmlNode.Attributes.GetNamedItem("FmtStr").Value; }
        set
        {
          m_xmlNode.Attributes.GetNamedItem("FmtStr").Value = value;
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.FmtStr");
        }
      }

      /// <summary>
      /// Gets or sets the hidden flag of the object template
      /// </summary>
      public bool Hidden
      {
        // Stored as an integer attribute; a missing attribute reads as false.
        get { return XmlUtils.ReadIntegerAttributeAsBool(m_xmlNode, "Hidden", false); }
        set
        {
          XmlUtils.WriteBoolAsIntegerAttribute(m_xmlNode, "Hidden", value);
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.Hidden");
        }
      }

      /// <summary>
      /// Gets or sets the read only flag of the object template
      /// </summary>
      public bool ReadOnly
      {
        get { return XmlUtils.ReadIntegerAttributeAsBool(m_xmlNode, "ReadOnly", false); }
        set
        {
          XmlUtils.WriteBoolAsIntegerAttribute(m_xmlNode, "ReadOnly", value);
          if (PropertyChangedNotifier != null)
            PropertyChangedNotifier.OnPropertyChanged("ObjectTemplates.TemplateData.ReadOnly");
        }
      }

      /// <summary>
      /// Gets or sets the property changed notifier object
      /// </summary>
      public PropertyChangedNotifier PropertyChangedNotifier
      {
        get { return m_PropertyChangedNotifier; }
        set { m_PropertyChangedNotifier = value; }
      }
      #endregion PROPERTIES
    }
  }
}
