using System.Xml.Linq;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;

namespace Solnolia.Controls.JetUITypeEditor
{
  /// <summary>
  /// Saves the editor's drop-down size under the project GUID in the layout file.
  /// </summary>
  internal class JetSelectTagOrVariableUiTypeEditorLayoutWriter : JVLayoutWriter
  {
    private readonly JetSelectTagOrVariableUITypeEditor _jetSelectTagOrVariableUiTypeEditor;

    internal JetSelectTagOrVariableUiTypeEditorLayoutWriter(
      JetSelectTagOrVariableUITypeEditor jetSelectTagOrVariableUiTypeEditor,
      string projectFullFileName) : base(projectFullFileName) => _jetSelectTagOrVariableUiTypeEditor = jetSelectTagOrVariableUiTypeEditor;

    internal override void WriteLayout(System.Guid guid)
    {
      var element =
        SelectGuidElement(guid);
      if (element == null)
        element = CreateGuidElement(guid);
      // Any earlier serializer entry is removed before a new one is created, so each GUID keeps
      // only one set of size properties.
      var serializerElement1 =
        SelectSerializerElement(element, ResXML.JETVIEWSOFTSERIALIZER,
          _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      serializerElement1?.Remove();
      var serializerElement2 = CreateSerializerElement(element, ResXML.JETVIEWSOFTSERIALIZER,
        _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      // Height is written before width; the reader looks them up by name, so the order does not
      // matter.
      var element1 = new XElement(ResXML.PROPERTY, _jetSelectTagOrVariableUiTypeEditor.EditorHeight);
      element1.SetAttributeValue(ResXML.NAME, ResXML.EDITORHEIGHT);
      serializerElement2.Add(element1);
      var element2 = new XElement(ResXML.PROPERTY, _jetSelectTagOrVariableUiTypeEditor.EditorWidth);
      element2.SetAttributeValue(ResXML.NAME, ResXML.EDITORWIDTH);
      serializerElement2.Add(element2);
      SaveLayoutFile();
    }
  }
}
