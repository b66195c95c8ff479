/*
 * Saves the drop-down height and width of a JetSelectTagOrVariableUITypeEditor into the project's
 * layout file, under the element for a GUID, which is created when absent. The serializer element
 * is keyed by the editor's runtime type name, the same key the layout reader looks up, and every
 * call writes the file to disk.
 */
using System.Xml.Linq;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;

namespace Solnolia.Controls.JetUITypeEditor
{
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
      var oldSerializerElement =
        SelectSerializerElement(element, ResXML.JETVIEWSOFTSERIALIZER,
          _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      // The old serializer element is removed first, so there is one per GUID and type, and
      // repeated saves replace the values instead of adding duplicates.
      oldSerializerElement?.Remove();
      var serializerElement = CreateSerializerElement(element, ResXML.JETVIEWSOFTSERIALIZER,
        _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      var heightElement = new XElement(ResXML.PROPERTY, _jetSelectTagOrVariableUiTypeEditor.EditorHeight);
      heightElement.SetAttributeValue(ResXML.NAME, ResXML.EDITORHEIGHT);
      serializerElement.Add(heightElement);
      var widthElement = new XElement(ResXML.PROPERTY, _jetSelectTagOrVariableUiTypeEditor.EditorWidth);
      widthElement.SetAttributeValue(ResXML.NAME, ResXML.EDITORWIDTH);
      serializerElement.Add(widthElement);
      SaveLayoutFile();
    }
  }
}
