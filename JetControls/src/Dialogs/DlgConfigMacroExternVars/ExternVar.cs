namespace Solnolia.Controls.Dialogs.DlgConfigMacroExternVars
{
    /// <summary>
    /// One extern variable of a macro: its name and the default value shown in the tree.
    /// </summary>
    public class ExternVar
    {
        public ExternVar(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; set; }
    }
}
