/*
 * Parses the Conditions attribute of a leaf event into EventCondition records and resolves each
 * right-hand side to an integer according to the parameter it names. Tag and variable conditions
 * resolve to a variable RID on Linux projects, or otherwise to a registered tag or OPC UA source
 * RID, and register the result with the owning object. Direction conditions resolve through
 * SwipeDirections descriptions, and flags conditions rewrite the value of the condition before
 * them. Create reads the parent's ListParams, so it must run after the event's parameters are
 * parsed. Save writes the resolved conditions as one collection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Events
{
    /// <summary>
    /// Represents the Conditions="" attribute of a jv_event.
    /// It contains a list of conditional jv_events.
    /// </summary>
    public class EventConditions : ISerialize
    {
        private readonly Event _parent;
        private readonly XmlNode _xmlNode;

        public string Value { get; set; }

        /// <summary>
        /// True once Create has read a non-empty Conditions attribute; Event uses Value as the key
        /// for its sub events.
        /// </summary>
        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Value); }
        }

        private readonly List<ISerialize> _listConditions = new List<ISerialize>();
        public List<VariableBase> Variables { get; private set; } = new List<VariableBase>();

        public EventConditions(XmlNode node, Event parent)
        {
            Value = string.Empty;
            _listConditions = new List<ISerialize>();
            _parent = parent;
            _xmlNode = node;
        }

        public void Create()
        {
            // A null parent leaves Value empty and the condition list empty.
            if (_parent == null)
            {
                return;
            }

            //<jv_event ClickCount="" Hotkey="" KeyCode="" Macros="943" Name="TouchGesture" Param="Direction" Conditions="Direction=Left">

            Value = XmlUtils.GetXmlProperty(_xmlNode, "Conditions");
            if (string.IsNullOrEmpty(Value))
            {
                return;
            }

            EventCondition previousCondition = null;
            string[] parts = Value.Split(',');
            // Parts are separated by ','. Each part must split on '=' into exactly two pieces and
            // name a known parameter; otherwise it is skipped and does not become
            // previousCondition. A right-hand side that itself contains '=' yields more than two
            // pieces and is skipped.
            foreach (string part in parts)
            {
                string[] keyAndValue = part.Split('=');
                if (keyAndValue.Length == 2)
                {
                    EventParameter param = FindParam(keyAndValue[0]);
                    if (param != null)
                    {
                        // The condition is added before its value is resolved, so a tag, variable
                        // or direction that cannot be resolved is still saved with value -1.
                        EventCondition cond = new EventCondition(param, keyAndValue[1]);
                        _listConditions.Add(cond);

                        CommunicationServiceUtils utils = CommunicationServiceUtils.Instance;
                        switch (param.Name.ToLower())
                        {
                            case "tag":
                            case "variable":
                                #region param tag / variable
                                //The comparing tag / variable (bit of tag/var)
                                cond.BitFilter.Set(utils.GetBitFilterFromTagString(keyAndValue[1]));

                                //get the source var for comparing
                                uint sourceVarID = utils.GetObjectIDFromTagString(keyAndValue[1]);
                                // A null object ID ends handling here, leaving only the bit filter
                                // set.
                                if (CommunicationServiceUtils.IsNullID(sourceVarID))
                                {
                                    break;
                                }

                                string sourceEndpoint = utils.GetEndpointFromTagString(keyAndValue[1], false);
                                VariableBase variable = ObjectCompiler.This.GetVariable(sourceVarID);
                                if (variable == null)
                                {
                                    break;
                                }

                                // On Linux the condition value is the variable's own RID, and the
                                // variable is kept in Variables. When its tag source has a
                                // database item with an access path for this endpoint, that path
                                // string gets a string-table RID.
                                if (ProjectMgr.Instance.IsJVERLinux)
                                {
                                    cond.Endpoint = sourceEndpoint;
                                    cond.Value = variable.RID;
                                    Variables.Add(variable);
                                    _parent.Parent.AddToActiveVarSourceItem(variable.RID);
                                    if(variable.HasTagSource)
                                    {
                                        if (variable.VarTagSource.TagDBItem != null)
                                        {
                                            String LinuxStructureItemAccessPathAdditional = variable.VarTagSource.TagDBItem.GetStructureItemAccessPath(sourceEndpoint);
                                            if(!string.IsNullOrEmpty(LinuxStructureItemAccessPathAdditional))
                                            {
                                                cond.LinuxStructureItemAccessPathRID = StringMgr.GetRID(LinuxStructureItemAccessPathAdditional, 0);
                                            }
                                        }
                                    }
                                    break;
                                }

                                #region Native
                                if (variable.HasTagSource)
                                {
                                    // Native projects register the tag and endpoint as a source. A
                                    // returned RID below MinID counts as failure and leaves the
                                    // value at -1.
                                    int sourceRID = VarTagSourceMgr.AddTag(variable, sourceEndpoint);
                                    if (sourceRID < VarTagSourceMgr.MinID)
                                    {
                                        break;
                                    }

                                    cond.VarSourceRID = sourceRID;
                                    cond.Endpoint = sourceEndpoint;
                                    cond.Value = cond.VarSourceRID;
                                    _parent.Parent.AddToActiveVarSourceItem(cond.VarSourceRID);
                                }
                                else if (variable.HasOpcUaSource)
                                {
                                    int sourceRID = VarOpcUaSourceMgr.Add(variable);
                                    if (sourceRID < VarOpcUaSourceMgr.MinID)
                                    {
                                        break;
                                    }

                                    cond.VarSourceRID = sourceRID;
                                    cond.Endpoint = sourceEndpoint;
                                    cond.Value = cond.VarSourceRID;
                                    _parent.Parent.AddToActiveVarSourceItem(cond.VarSourceRID);
                                }
                                else
                                {
                                    // A variable with neither a tag nor an OPC UA source is
                                    // referenced directly by its RID and is not added as an active
                                    // source.
                                    cond.Value = variable.RID;
                                }
                                #endregion
                                #endregion
                                break;
                            case "flags":
                                #region param flags
                                int nKey = -1;
                                int nValue = -1;
                                // Flags qualify the preceding condition: GetKeyCode combines that
                                // condition's source text with the flags text. On success the
                                // previous condition takes the key code and this one the flag
                                // value. Without a preceding condition, or if the lookup fails,
                                // error 2003 is logged and both values stay as they were.
                                if (previousCondition == null || !PlatformMgr.GetKeyCode(previousCondition.SourceValue, keyAndValue[1], out nKey, out nValue))
                                {
                                    ErrorLogger.Log(2003, _parent.RID, _parent.Name);
                                }
                                else
                                {
                                    previousCondition.Value = nKey;
                                    cond.Value = nValue;
                                }
                                #endregion
                                break;
                            case "direction":
                                #region param swipe direction
                                // Matches the text against each SwipeDirections description
                                // exactly, including case. "Direction=Left" stores the integer of
                                // the member whose description is "Left"; no match leaves the
                                // value at -1.
                                foreach (SwipeDirections dir in Enum.GetValues(typeof(SwipeDirections)))
                                {
                                    var enumtype = new EnumType<SwipeDirections>(dir);
                                    if (enumtype.Description == keyAndValue[1])
                                    {
                                        cond.Value = (int)enumtype.EnumValue;
                                        break;
                                    }
                                }
                                #endregion
                                break;
                        }

                        previousCondition = cond;
                    }
                }
            }
        }

        /// <summary>
        /// Names compare without case, and a condition key "Variable" also matches a parameter
        /// named "Tag". Parameters are tried in list order, so the first match wins.
        /// </summary>
        protected EventParameter FindParam(string sName)
        {
            if (_parent == null)
            {
                return null;
            }
            foreach (EventParameter p in _parent.ListParams)
            {
                if (p.Name.Equals(sName, StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
                if (p.Name.Equals("Tag", StringComparison.OrdinalIgnoreCase) &&
                    sName.Equals("Variable", StringComparison.OrdinalIgnoreCase))
                {
                    return p;
                }
            }

            return null;
        }

        public void Save(CompilerStreamWriter writer)
        {
            CollectionWriter cWriter = new CollectionWriter(writer);
            cWriter.WriteItems(_listConditions, CollectionType.EventConditions);
        }
    }
}
