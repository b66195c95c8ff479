/*
 * Hosts the external-reference browser with a SelectLinkViewModel as its DataContext. The view
 * model is built either from a project, namespace and required type, or from one variable item.
 * The control re-raises the view model's click, double-click, Enter and wait-cursor events through
 * its own events. Hosts check a chosen node with CheckSelection for TagDbDataNode entries or
 * CheckOpcSelection for OPC UA nodes. They read the selection with GetCurrentDataNode and call
 * OnClose when they close.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels;
using Solnolia.JetComponentFactory.Managed;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using DevExpress.Mvvm.POCO;
using NormeTra.UaBase;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views
{
    public partial class SelectExternDataReferencesControl : UserControl
    {
        /// <summary>
        /// Only the project constructor sets this; CheckSelection falls back to it when it is
        /// called with Unknown.
        /// </summary>
        private readonly JVSVarType m_vtRequired;


        public event Action<BaseDataNode> DoubleClickedTreeNode;
        public event Action<BaseDataNode> ClickedTreeNode;
        public event Action<BaseDataNode> EnterPressed;
        public event Action<bool> ShowWaitCursor;


        public SelectExternDataReferencesControl(JVProjectItem project, String sCurrentNamespace, JVSVarType vtRequired)
        {
            this.m_vtRequired = vtRequired;
            // Sets the UI culture of the calling thread, not just of this control, before the view
            // model and XAML are created; the setting stays on the thread afterwards.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
            // ViewModelSource.Create builds the DevExpress POCO view model. The handlers below are
            // attached to that instance, so replacing DataContext later would stop the forwarding
            // unless they are attached again.
            DataContext = ViewModelSource.Create(() => new SelectLinkViewModel(
                project, 
                sCurrentNamespace, 
                vtRequired));

            ((SelectLinkViewModel)DataContext).ShowWaitCursor += show =>
            {
                // With no subscriber on the control's event, the view model's event is dropped.
                ShowWaitCursor?.Invoke(show);
            };
            ((SelectLinkViewModel)DataContext).ClickedTreeNode += node =>
            {
                ClickedTreeNode?.Invoke(node);
            };
            ((SelectLinkViewModel)DataContext).DoubleClickedTreeNode += node =>
            {
                DoubleClickedTreeNode?.Invoke(node);
            };
            ((SelectLinkViewModel)DataContext).EnterPressed += node =>
            {
                EnterPressed?.Invoke(node);
            };
            // InitializeComponent runs after DataContext is assigned, so the XAML bindings find
            // the view model as soon as they are created.
            InitializeComponent();
        }


        public SelectExternDataReferencesControl(VariableItem varItem)
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
            // With a null varItem no view model is created here and no events are forwarded; only
            // the XAML is loaded.
            if (varItem != null)
            {
                DataContext = ViewModelSource.Create(() => new SelectLinkViewModel(varItem));

                ((SelectLinkViewModel)DataContext).ShowWaitCursor += show =>
                {
                    ShowWaitCursor?.Invoke(show);
                };
                ((SelectLinkViewModel)DataContext).ClickedTreeNode += node =>
                {
                    ClickedTreeNode?.Invoke(node);
                };
                ((SelectLinkViewModel)DataContext).DoubleClickedTreeNode += node =>
                {
                    DoubleClickedTreeNode?.Invoke(node);
                };
                ((SelectLinkViewModel)DataContext).EnterPressed += node =>
                {
                    EnterPressed?.Invoke(node);
                };
            }
            InitializeComponent();
        }


        /// <summary>
        /// An explicit vtRequired overrides the stored type, and Unknown means use the stored one.
        /// sValidTypes receives a readable list of the accepted types for the caller's message, or
        /// stays empty.
        /// </summary>
        public bool CheckSelection(BaseDataNode nodeSelection, out String sValidTypes, JVSVarType vtRequired = JVSVarType.Unknown)
        {
            sValidTypes = "";
            if (vtRequired == JVSVarType.Unknown)
                vtRequired = m_vtRequired;

            // After the fallback, Unknown or Any accepts any node, including nodes that are not
            // TagDbDataNode, and leaves sValidTypes empty.
            if (vtRequired == JVSVarType.Unknown || vtRequired == JVSVarType.Any)
                return true;


            // The text is set before the node is tested, so it is available on every rejection;
            // required types not listed here leave it empty. Example: a Number requirement with a
            // Bool entry returns false with "int or float".
            switch (vtRequired)
            {
                case JVSVarType.Bool:
                    sValidTypes = "bool,flag,bit,input or output";
                    break;
                case JVSVarType.Number:
                    sValidTypes = "int or float";
                    break;
                case JVSVarType.String:
                    sValidTypes = "string";
                    break;
                case JVSVarType.Array:
                    sValidTypes = "array";
                    break;
                case JVSVarType.Struct:
                    sValidTypes = "struct";
                    break;
                // BoolOrNumber leaves sValidTypes empty, and such a node passes if its own
                // type is Bool, Number or BoolOrNumber.
                case JVSVarType.BoolOrNumber:
                    // There is no special error message
                    break;    
            }
            
            

            // only tagdb allowed
            if (!(nodeSelection is TagDbDataNode tagdbNode))
                return false;

            // An exact type match is required, except that BoolOrNumber also accepts Bool or Number;
            // for example a Bool requirement rejects a Number entry.
            var vtItem = tagdbNode.StxItem.GetJVSVarType();
            if (vtItem == vtRequired)
                return true;
            if (vtRequired == JVSVarType.BoolOrNumber && (vtItem == JVSVarType.Bool || vtItem == JVSVarType.Number))
                return true;
            return false;
        }

        /// <summary>
        /// Checks whether the variable passed by the parameter 'VariableItem' is compatible with the OpcNode passed by 'nodeSelection'.
        /// </summary>
        public bool CheckOpcSelection(OpcUaDataNode nodeSelection, VariableItem varItem, out String sInvalidMessage)
        {
            sInvalidMessage = "";
            // A '[' after the first character of the data type name marks an array node. For
            // example, "Int32[]" gives index 5 and counts as an array, while a name without '['
            // gives -1 and counts as scalar.
            var bIsOpcUaNodeArray = nodeSelection.OpcDataTypeDisplayName.IndexOf("[", StringComparison.OrdinalIgnoreCase) > 0;
            
            // Array variables accept any array node, with no check of the element type. The
            // message is set even on success, but the caller reads it only when false is returned.
            if (varItem is ArrayVariableItem)
            {
                sInvalidMessage = "Please select an array type.";
                return bIsOpcUaNodeArray;
            }

            if (bIsOpcUaNodeArray)
            {
                sInvalidMessage = "Please select a scalar type. An Array isn't valid for this type of variable.";
                return false;
            }

            // Each variable kind selects its accepted OPC UA built-in types. A variable of any
            // other kind, or a null one, leaves the list null, so the node is rejected with an
            // empty message.
            List<BuiltInType> validOpcTypes = null;
            if (varItem is BoolVariableItem)
            {
                sInvalidMessage = "Please select a Boolean type";
                validOpcTypes = new List<BuiltInType> { BuiltInType.Boolean };
            }
            if (varItem is NumberVariableItem)
            {
                sInvalidMessage = "Please select a Numeric type (e.g. Integer, Float, ...)";
                validOpcTypes = new List<BuiltInType>
                {
                    BuiltInType.Byte, BuiltInType.SByte,
                    BuiltInType.Int16, BuiltInType.UInt16,
                    BuiltInType.Int32, BuiltInType.UInt32,
                    BuiltInType.Int64, BuiltInType.UInt64,
                    BuiltInType.Float, BuiltInType.Double,
                    BuiltInType.Number, BuiltInType.Integer, BuiltInType.UInteger
                };
            }
            if (varItem is StringVariableItem)
            {
                sInvalidMessage = "Please select a String type.";
                validOpcTypes = new List<BuiltInType> {BuiltInType.String};
            }

            // Example: a NumberVariableItem with a Double node passes; with a Boolean node it
            // fails and keeps the numeric hint.
            if (validOpcTypes != null && validOpcTypes.Contains(nodeSelection.OpcDataType))
                return true;
            return false;
        }


        public BaseDataNode GetCurrentDataNode()
        {
            // Returns null when the selected tab is not an ExternalDataReferenceItem or when that
            // tab has no current node.
            var datacont = ((SelectLinkViewModel)DataContext).SelectedTabControlItem as ExternalDataReferenceItem;
            return datacont?.CurrentDataNode;
        }

        public void OnClose()
        {
            // A static call on BaseDataModel; the dialog calls OnClose from its FormClosing
            // handler.
            BaseDataModel.ResetAllSyncExpandStates();
        }
    }
}
