using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;

namespace Solnolia.Controls.JetUITypeEditor
{
  /// <summary>
  /// Restores the saved drop-down size of the tag-or-variable editor from the project layout file.
  /// </summary>
  internal class JetSelectTagOrVariableUiTypeEditorLayoutReader : JVLayoutReader
  {
    private readonly JetSelectTagOrVariableUITypeEditor _jetSelectTagOrVariableUiTypeEditor;

    internal JetSelectTagOrVariableUiTypeEditorLayoutReader(
      JetSelectTagOrVariableUITypeEditor jetSelectTagOrVariableUiTypeEditor,
      string projectFullFileName) : base(projectFullFileName) => _jetSelectTagOrVariableUiTypeEditor = jetSelectTagOrVariableUiTypeEditor;

    /// <summary>
    /// Each missing step (file, GUID element, serializer element) ends the read quietly and keeps
    /// the current size.
    /// </summary>
    internal override void ReadLayout(System.Guid guid)
    {
      if (!LoadLayoutFile())
        return;
      var element1 = SelectGuidElement(guid);
      if (element1 == null)
        return;
      // The entry is keyed by the editor's runtime type name, so renaming the class loses saved
      // layouts.
      var serializerElement =
        SelectSerializerElement(element1, ResXML.JETVIEWSOFTSERIALIZER,
          _jetSelectTagOrVariableUiTypeEditor.GetType().Name);
      if (serializerElement == null)
        return;
      // Width and height are applied separately, so a file holding only one of them still restores
      // that one.
      var intPropertyValue1 = GetIntPropertyValue(serializerElement, ResXML.EDITORWIDTH);
      if (intPropertyValue1.HasValue)
        _jetSelectTagOrVariableUiTypeEditor.EditorWidth = intPropertyValue1.Value;
      var intPropertyValue2 = GetIntPropertyValue(serializerElement, ResXML.EDITORHEIGHT);
      if (!intPropertyValue2.HasValue)
        return;
      _jetSelectTagOrVariableUiTypeEditor.EditorHeight = intPropertyValue2.Value;
    }
  }
}
