/*
 * Compiles a move dynamic that shifts its parent object along x or y. The constructor reads the
 * driving tag, a reference point, two tag positions and two screen positions from the XML node,
 * picking X- or Y-suffixed property names by the dynamic type. Save writes these values as one
 * version-3 dynamic item in a fixed order. A null node gives an empty instance that Save skips.
 */
namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    using System;
    using System.Xml;
    using Solnolia.Common.Components.CommunicationService;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVERCompilerDotNet.Utils;

    /// <summary>
    /// A Dynamic object to transform/translate another object in x or y direction.
    /// </summary>
    public sealed class DynMove : Dynamic
    {
        /// <summary>
        /// Stays rpUnknown when the node is null or when MakeRefPoint maps the Ref-Point value to
        /// rpUnknown; the second case is logged as error 1301 and parsing continues.
        /// </summary>
        private readonly RefPoint _refPoint = RefPoint.rpUnknown;
        /// <summary>
        /// The four values play the same roles on both axes, and only their XML property names
        /// differ. All four stay null when the node is null.
        /// </summary>
        private readonly DynValue _tagPos1;
        private readonly DynValue _tagPos2;
        private readonly DynValue _screenPos1;
        private readonly DynValue _screenPos2;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynMove"/> class.
        /// </summary>
        /// <param name="node">Node to parse</param>
        /// <param name="parent">Parent Object</param>
        /// <param name="dynamicType">Move in x or in y direction</param>
        public DynMove(XmlNode node, ObjectsBase parent, DynamicType dynamicType)
        {
            Parent      = parent;
            DynamicType = dynamicType;
            XmlNode     = node;
            // Returning here leaves Tag and every DynValue null, which is why Save and
            // AddToActiveVarSourceItems check for null.
            if (XmlNode == null)
            {
                return;
            }

            // Only DynMoveX reads TagX; every other dynamic type, DynMoveY included, reads TagY.
            Tag = new DynTag(XmlUtils.GetXmlProperty(node, DynamicType == DynamicType.DynMoveX ? "TagX" : "TagY"), Parent);
            _refPoint = MakeRefPoint(JVConvert.toInt(XmlUtils.GetXmlProperty(node, "Ref-Point")));
            if (_refPoint == RefPoint.rpUnknown)
            {   // Ungültiges RefPoint. 
                ErrorLogger.Log(1301, parent.RID);
            }

            if (DynamicType == DynamicType.DynMoveX)
            {
                _tagPos1    = new DynValue(this, node, "TagPosX1", Parent);
                _tagPos2    = new DynValue(this, node, "TagPosX2", Parent);
                _screenPos1 = new DynValue(this, node, "ScreenPosX1", Parent);
                _screenPos2 = new DynValue(this, node, "ScreenPosX2", Parent);
            }
            else
            {
                _tagPos1    = new DynValue(this, node, "TagPosY1", Parent);
                _tagPos2    = new DynValue(this, node, "TagPosY2", Parent);
                _screenPos1 = new DynValue(this, node, "ScreenPosY1", Parent);
                _screenPos2 = new DynValue(this, node, "ScreenPosY2", Parent);
            }

            TargetAnimationDuration   = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationDuration"));
            TargetAnimationEasingCurve = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationEasingCurve"));

            // Only a definite IsNotScalar result is reported; any other result of
            // GetVariableIsScalar ends the constructor without an error.
            if (GetVariableIsScalar() != VariableIsScalarResult.IsNotScalar)
            {
                return;
            }

            // Error 3423 is raised for DynMoveX and 3424 for any other type, both with the parent
            // RID and the tag endpoint.
            var msg = DynamicType == DynamicType.DynMoveX ? 3423 : 3424;
            ErrorLogger.Log(msg, Parent.RID, Tag.Endpoint);
        }

        /// <summary>
        /// Prüft ob das Objekt syntaktisch korrekt ist.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Validity depends only on the tag: a missing tag (null node) or a tag string that
                // resolved to a null object ID makes the dynamic invalid, and the reference point
                // is not checked here.
                if (Tag == null || CommunicationServiceUtils.IsNullID(Tag.VarID))
                {   // Tag not found
                    return false;
                }

                return true;
            }
        }

        public override void AddToActiveVarSourceItems(System.Collections.Generic.List<int> listVarSourceTagId)
        {
            base.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_tagPos1 != null)
            {
                _tagPos1.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_tagPos2 != null)
            {
                _tagPos2.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_screenPos1 != null)
            {
                _screenPos1.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_screenPos2 != null)
            {
                _screenPos2.AddToActiveVarSourceItems(listVarSourceTagId);
            }
        }


        /// <summary>
        /// Gibt das Objekt aus.
        /// </summary>
        /// <param name="writer">Ausgabestrom</param>
        public override void Save(CompilerStreamWriter writer)
        {
            // With no tag the constructor returned early and the DynValues are null, so nothing at
            // all is written for this dynamic.
            if (Tag == null)
            {
                return;
            }

            // Opens a record with RID 0 and version 3. The writes up to Close form its body in the
            // order shown, and reordering them changes the written layout.
            var writerHelper = new ObjectWriter(writer, ItemType.DynamicItem, 0, 3);

            writer.Write((int) DynamicType);
            Tag.Save(writer);
            writer.Write((int) _refPoint);
            _tagPos1.Save(writer);
            _tagPos2.Save(writer);
            _screenPos1.Save(writer);
            _screenPos2.Save(writer);
            WriteTargetAnimation(writer);

            writerHelper.Close();
        }
    }
}
