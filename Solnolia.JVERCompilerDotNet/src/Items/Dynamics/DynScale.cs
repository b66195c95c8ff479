/*
 * Compiles a scale dynamic that resizes its parent object along x or y. The constructor resolves
 * the driving tag, the reference point, a min/max tag range and a matching scale range from X- or
 * Y-suffixed properties chosen by the dynamic type, plus target animation settings. IsValid checks
 * only the tag. AddToActiveVarSourceItems collects the variable sources of the tag and the four
 * values. Save writes them as one version-3 dynamic item in a fixed order.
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
    /// A Dynamic object to scale another object in x or y direction.
    /// </summary>
    public sealed class DynScale : Dynamic
    {
        /// <summary>
        /// Remains rpUnknown for a null node or an unmappable Ref-Point value; the second case is
        /// logged as error 1501 but does not stop parsing or affect IsValid.
        /// </summary>
        private readonly RefPoint _refPoint = RefPoint.rpUnknown;

        /// <summary>
        /// Read from TagMin/TagMax and ScaleMin/ScaleMax of the chosen axis, so start pairs with
        /// Min and end with Max; all four stay null for a null node.
        /// </summary>
        private readonly DynValue _tagStart;
        private readonly DynValue _tagEnd;
        private readonly DynValue _startSize;
        private readonly DynValue _endSize;


        /// <summary>
        /// Initializes a new instance of the <see cref="DynScale"/> class.
        /// </summary>
        /// <param name="node">Node to parse</param>
        /// <param name="parent">Parent Object</param>
        /// <param name="dynamicType">Scale in x or in y direction</param>
        public DynScale(XmlNode node, ObjectsBase parent, DynamicType dynamicType)
        {
            Parent = parent;
            DynamicType = dynamicType;
            XmlNode = node;
            if (XmlNode == null)
            {
                return;
            }

            // DynScaleX reads TagX; any other type, DynScaleY included, reads TagY.
            Tag = new DynTag(XmlUtils.GetXmlProperty(node, DynamicType == DynamicType.DynScaleX ? "TagX" : "TagY"), Parent);
            _refPoint = MakeRefPoint(JVConvert.toInt(XmlUtils.GetXmlProperty(node, "Ref-Point")));
            if (_refPoint == RefPoint.rpUnknown)
            {   
                // Ungültiges RefPoint. 
                ErrorLogger.Log(1501, parent.RID);
            }

            if (DynamicType == DynamicType.DynScaleX)
            {
                _tagStart = new DynValue(this, node, "TagMinX", Parent);
                _tagEnd = new DynValue(this, node, "TagMaxX", Parent);
                _startSize = new DynValue(this, node, "ScaleMinX", Parent);
                _endSize = new DynValue(this, node, "ScaleMaxX", Parent);
            }
            else
            {
                _tagStart = new DynValue(this, node, "TagMinY", Parent);
                _tagEnd = new DynValue(this, node, "TagMaxY", Parent);
                _startSize = new DynValue(this, node, "ScaleMinY", Parent);
                _endSize = new DynValue(this, node, "ScaleMaxY", Parent);
            }

            TargetAnimationDuration = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationDuration"));
            TargetAnimationEasingCurve = JVConvert.toInt(XmlUtils.GetXmlProperty(XmlNode, "TargetAnimationEasingCurve"));

            // The error below is raised only for a definite IsNotScalar result; any other result
            // returns without logging.
            if (GetVariableIsScalar() != VariableIsScalarResult.IsNotScalar)
            {
                return;
            }

            if (DynamicType == DynamicType.DynScaleX)
            {   // Variable ist kein skalar. DynScaleX darf aber nur auf skalare Variablen reagieren.
                ErrorLogger.Log(3420, Parent.RID, Tag.Endpoint);
            }
            else
            {
                // Reached for DynScaleY and for any other non-X type.
                ErrorLogger.Log(3421, Parent.RID, Tag.Endpoint);
            }
        }


        /// <summary>
        /// Prüft ob das Objekt syntaktisch korrekt ist.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A null tag (null node) or a tag string that resolved to a null object ID makes
                // the dynamic invalid.
                if (Tag == null || CommunicationServiceUtils.IsNullID(Tag.VarID))
                {   // Tag not found
                    return false;
                }

                return true;
            }
        }

        public override void AddToActiveVarSourceItems(System.Collections.Generic.List<int> listVarSourceTagId)
        {
            // Base entries come first, then each non-null value in the order start tag, end tag,
            // start size, end size.
            base.AddToActiveVarSourceItems(listVarSourceTagId);
            if (_tagStart != null)
            {
                _tagStart.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_tagEnd != null)
            {
                _tagEnd.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_startSize != null)
            {
                _startSize.AddToActiveVarSourceItems(listVarSourceTagId);
            }

            if (_endSize != null)
            {
                _endSize.AddToActiveVarSourceItems(listVarSourceTagId);
            }
        }

        /// <summary>
        /// Gibt das Objekt aus.
        /// </summary>
        /// <param name="writer">Ausgabestrom</param>
        public override void Save(CompilerStreamWriter writer)
        {
            // Returning before ObjectWriter is created writes nothing, and it also avoids saving
            // DynValues that are null after a null node.
            if (Tag == null)
            {
                return;
            }

            // Opens a record with RID 0 and version 3. The writes up to Close follow the layout
            // type, tag, reference point, four values, target animation.
            var writerHelper = new ObjectWriter(writer, ItemType.DynamicItem, 0, 3);

            writer.Write((int)DynamicType);
            Tag.Save(writer);
            writer.Write((int)_refPoint);
            _tagStart.Save(writer);
            _tagEnd.Save(writer);
            _startSize.Save(writer);
            _endSize.Save(writer);
            WriteTargetAnimation(writer);

            writerHelper.Close();
        }
    }
}
