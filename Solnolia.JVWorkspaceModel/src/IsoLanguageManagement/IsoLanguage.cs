namespace Solnolia.JVWorkspaceModel.IsoLanguageManagement
{
    /// <summary>
    /// One language of the ISO language list or of the user language list.
    /// </summary>
    public class IsoLanguage
    {
        public IsoLanguage(string name, string code, bool userDefined)
        {
            Name = name;
            Code = code;
            UserDefined = userDefined;
        }

        public string Name { get; private set; }

        public string Code { get; private set; }

        public bool UserDefined { get; private set; }

        /// <summary>
        /// The name, so that ResourceLanguage.ToString starts with the name that
        /// JVProjectItem.ChangeDefaultResourceLanguage looks up.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
