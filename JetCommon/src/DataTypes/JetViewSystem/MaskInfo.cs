/*
 * Holds read-only settings for one mask type, all fixed by the constructor. ToString shows the
 * numeric MaskType followed by a display name, using TypeName when VisuName is empty. For example,
 * a MaskType value of 3 with VisuName "" and TypeName "Start" gives "3 - Start".
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    public class MaskInfo
    {
        public string TypeName { get; private set; }

        public string VisuName { get; private set; }

        public MaskType MaskType { get; private set; }

        public bool MustExist { get; private set; }

        public bool IsUnique { get; private set; }

        public bool IsDefault { get; private set; }

        public bool AllowedAsStartPage { get; private set; }

        public override string ToString()
        {
            // VisuName must not be null, because Equals is called on it directly.
            return string.Format("{0} - {1}", (int)MaskType, VisuName.Equals(string.Empty) ? TypeName : VisuName);
        }

        public MaskInfo(string typeName, string visuName, MaskType maskType, bool mustExist, bool isUnique, bool isDefault, bool allowedAsStartPage)
        {
            TypeName = typeName;
            VisuName = visuName;
            MaskType = maskType;
            MustExist = mustExist;
            IsUnique = isUnique;
            IsDefault = isDefault;
            AllowedAsStartPage = allowedAsStartPage;
        }
    }
}
