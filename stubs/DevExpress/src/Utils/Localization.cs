// Stand-in for the DevExpress UI library (Utils.Localization): the texts the controls show for
// their menu entries and captions, looked up by id through the active localizer.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DevExpress.Utils.Localization
{
    public abstract class XtraLocalizer<T> where T : struct
    {
        private readonly Dictionary<T, string> strings = new Dictionary<T, string>();

        protected XtraLocalizer()
        {
            PopulateStringTable();
        }

        /// <summary>English texts of the ids that have one; others read as their words ("MenuColumnBestFit" -> "Best Fit").</summary>
        protected virtual void PopulateStringTable()
        {
        }

        protected void AddString(T id, string text) => strings[id] = text;

        public virtual string GetLocalizedString(T id)
        {
            if (strings.TryGetValue(id, out var text))
                return text;
            var name = Regex.Replace(id.ToString(), "^(Menu(Column|Footer|GroupPanel|FilterRow|Row)?)", "");
            return Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class Localizer : DevExpress.Utils.Localization.XtraLocalizer<StringId>
    {
        private static Localizer active = new Localizer();

        public static Localizer Active
        {
            get => active;
            set => active = value ?? new Localizer();
        }

        protected override void PopulateStringTable()
        {
            AddString(StringId.PictureEditMenuCut, "Cut");
            AddString(StringId.PictureEditMenuCopy, "Copy");
            AddString(StringId.PictureEditMenuPaste, "Paste");
            AddString(StringId.PictureEditMenuDelete, "Delete");
            AddString(StringId.PictureEditMenuLoad, "Load...");
            AddString(StringId.PictureEditMenuSave, "Save As...");
        }
    }
}
