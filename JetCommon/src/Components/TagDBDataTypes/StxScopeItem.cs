/*
 * Represents a scope that groups other items and adds only the language of its tag database file;
 * StxStringItem reads this language when counting its registers.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [ComVisible(false)]
    public class StxScopeItem : StxCompositeBaseItem, IStxScopeItem
    {
        public StxScopeItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
            AbsoluteRegisterAddressComputed = true; //always TRUE, the scope has no register. It's a Exception of the Rule.
        }

        public override StxItemType StxType
        {
            get {return StxItemType.Scope;}
        }

        public TagDBFileLanguage TagDBFileLanguage { get; set; }

        public override object Clone()
        {
            return new StxScopeItem(TagDBFile);
        }

        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            if (other == null) return null;
            StxScopeItem item = other as StxScopeItem;
            if (item == null)
                return null;
            // Copies the language and then lets the base copy the rest; a null or non-scope target
            // returns null without copying anything.
            item.TagDBFileLanguage = TagDBFileLanguage;
            return base.CopyMembersTo(other);
        }
    }
}
