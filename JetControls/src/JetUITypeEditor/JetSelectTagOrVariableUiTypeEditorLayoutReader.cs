/*
 * Restores the stored drop-down width and height of a JetSelectTagOrVariableUITypeEditor from the
 * project's layout file. It finds the element for the given GUID, then the serializer element
 * named after the editor's runtime type name, and copies each integer property it finds. A missing
 * file or element ends the read without error. A missing width or height leaves that dimension as
 * it was.
 */
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;

namespace Solnolia.Controls.JetUITypeEditor
{
  internal class JetSelectTagOrVariableUiTypeEditorLayoutReader : JVLayoutReader
  {
    private readonly JetSelectTagOrVariableUITypeEditor _jetSelectTagOrVariableUiTypeEditor;

    internal JetSelectTagOrVariableUiTypeEditorLayoutReader(
      JetSelectTagOrVariableUITypeEditor jetSelectTagOrVariableUiTypeEditor,
      string projectFullFileName) : base(projectFullFileName) => _jetSelectTagOrVariableUiTypeEditor = jetSelectTagOrVariableUiTypeEditor;

    internal override void ReadLayout(System.Guid guid)
    {
      if (!LoadLayoutFile())
        return;
      var element = SelectGuidElement(guid);
      if (element == null)
        return;
      var serializerElement =
        SelectSerializerElement(element, ResXML.JETVIEWSOFTSERIALIZER,
          _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      if (serializerElement == null)
        return;
      var width = GetIntPropertyValue(serializerElement, ResXML.EDITORWIDTH);
      if (width.HasValue)
        _jetSelectTagOrVariableUiTypeEditor.EditorWidth = width.Value;
      var height = GetIntPropertyValue(serializerElement, ResXML.EDITORHEIGHT);
      if (!height.HasValue)
        return;
      _jetSelectTagOrVariableUiTypeEditor.EditorHeight = height.Value;
    }
  }
}
