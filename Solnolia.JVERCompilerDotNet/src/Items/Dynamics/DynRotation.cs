/*
 * Compiles a rotation dynamic for its parent object. After the base constructor receives the node
 * and parent, this class reads a reference point, a factor and an offset value, and a free
 * reference point in x and y from the node. IsValid adds a reference-point check to the base
 * checks. Save writes a version-3 dynamic item that includes the free reference point only for STX
 * vector projects.
 */
namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    using System;
    using System.Xml;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVERCompilerDotNet.Utils;

    /// <summary>
    /// A Dynamic object to rotate another object.
    /// </summary>
    public sealed class DynRotation : Dynamic
    {
        private readonly RefPoint _refPoint = RefPoint.rpUnknown;
        private readonly DynValue _factor;
        private readonly DynValue _offset;
        private readonly int _version;
        private readonly PointD _refPointFree;


        /// <summary>
        /// Initializes a new instance of the <see cref="DynRotation"/> class.
        /// </summary>
        /// <param name="node">Node to parse</param>
        /// <param name="parent">Parent Object</param>
        public DynRotation(XmlNode node, ObjectsBase parent)
            : base(node, parent, Common.Contracts.Enum.DynamicType.DynRotation)
        {
            // Passed to ObjectWriter as the record version, the same value the move and scale
            // dynamics write as a literal 3.
            _version = 3;
            if (XmlNode == null)
            {
                return;
            }

            // An unmappable Ref-Point value is logged as error 1401 and kept as rpUnknown, which
            // later makes IsValid return false.
            _refPoint = MakeRefPoint(JVConvert.toInt(XmlUtils.GetXmlProperty(node, "Ref-Point")));
            if (_refPoint == RefPoint.rpUnknown)
            {   // Ungültiges RefPoint. 
                ErrorLogger.Log(1401, parent.RID);
            }

            _factor = new DynValue(this, node, "Factor", Parent);
            _offset = new DynValue(this, node, "Offset", Parent);

            // Ref-Point-x and Ref-Point-y are read as doubles regardless of the Ref-Point value;
            // Save emits them only when the project is an STX vector project.
            _refPointFree = new PointD
            {
                X = JVConvert.toDouble(XmlUtils.GetXmlProperty(node, "Ref-Point-x")),
                Y = JVConvert.toDouble(XmlUtils.GetXmlProperty(node, "Ref-Point-y"))
            };

            // Variable muss Scalar sein
            ValidateVariableIsScalar(3422);
        }


        /// <summary>
        /// Prüft ob das Objekt syntaktisch korrekt ist.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // The base checks run first, and a valid base with an unknown reference point is
                // still rejected.
                if (!base.IsValid)
                {
                    return false;
                }

                if (_refPoint == RefPoint.rpUnknown)
                {
                    return false;
                }

                return true;
            }
        }

        public override void AddToActiveVarSourceItems(System.Collections.Generic.List<int> listVarSourceTagId)
        {
            base.AddToActiveVarSourceItems(listVarSourceTagId);
            // Factor and offset stay null when the node is null, hence these checks.
            if (_factor != null)
            {
                _factor.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_offset != null)
            {
                _offset.AddToActiveVarSourceItems(listVarSourceTagId);
            }
        }

        /// <summary>
        /// Gibt das Objekt aus.
        /// </summary>
        /// <param name="writer">Ausgabestrom</param>
        public override void Save(CompilerStreamWriter writer)
        {
            // Without a tag (no node) nothing is written, not even the item header.
            if (Tag == null)
            {
                return;
            }

            var writerHelper = new ObjectWriter(writer, ItemType.DynamicItem, 0, _version);

            writer.Write((int)Common.Contracts.Enum.DynamicType.DynRotation);
            Tag.Save(writer);
            writer.Write((int)_refPoint);
            _factor.Save(writer);
            _offset.Save(writer);

            // This branch changes the item length: STX vector output carries two extra doubles
            // between the offset and the target animation data.
            if (ProjectMgr.Instance.IsJVER_STX_Vector)
            {
                writer.Write(_refPointFree.X);
                writer.Write(_refPointFree.Y);
            }

            WriteTargetAnimation(writer);

            writerHelper.Close();
        }
    }
}
