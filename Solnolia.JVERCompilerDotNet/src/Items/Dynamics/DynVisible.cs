/*
 * Compiles a visibility dynamic for an object. The constructor reads a cell range only when the
 * parent is exactly a GridObject; otherwise it checks that the tag names a variable. In every case
 * it reports a variable that is not scalar. Save writes the type, tag, target property, range and
 * a trailing zero, plus tag meta information on non-Linux targets.
 */
using System.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    public class DynVisible : Dynamic
    {
        readonly Range _range;

        public DynVisible(XmlNode node, ObjectsBase parent) : base(node, parent, DynamicType.Visible)
        {
            // This is an exact type check, so classes derived from GridObject take the else
            // branch.
            if (parent.GetType() == typeof(GridObject))  //bei VARIO Control wird ein _range übergeben
            {
                _range = new Range(XmlUtils.GetXmlNodeAttribute(node, "Range"), parent);
            }
            else if (CommunicationServiceUtils.IsNullID(Tag.VarID))
            {
                // ->Variable ObjectID is 0 or the Index is -1. The dynamic Visible is invalid.
                ErrorLogger.Log((int)ECompilerError.CMP_ERR_INVALID_VARIABLE_OR_INDEX, parent.RID);
            }

            // Parents that are not grids get a default range, so Save never meets a null range.
            if (_range == null)
                _range = new Range();

            if (GetVariableIsScalar() == VariableIsScalarResult.IsNotScalar)
            {
                // ->Variable Id of dynamic property is not a scalar: <{0}>
                ErrorLogger.Log((int)ECompilerError.CMP_ERR_VARIABLE_DYN_NO_SCALAR, Parent.RID, Tag.Endpoint);
            }
        }

        public override void Save(CompilerStreamWriter writer)
        {
            // A negative RID is written as 0.
            var objWriter = new ObjectWriter(writer, ItemType.DynamicItem, RID < 0 ? 0 : RID, 3);
            writer.Write((int)DynamicType.Visible);

            Tag.Save(writer);
            // A Text target is replaced by the platform's default visibility property, and the
            // change stays on the object after Save.
            if (TargetProperty == DynamicTargetProperty.Text)
                TargetProperty = PlatformMgr.GetDefaultDynVisibleTargetProp(Parent);
            writer.Write((int)TargetProperty);
            _range.Save(writer);
            writer.Write(0);

            if (!ProjectMgr.Instance.IsJVERLinux)
                Tag.SaveMetaInfo(writer);
            objWriter.Close();
        }
    }
}
