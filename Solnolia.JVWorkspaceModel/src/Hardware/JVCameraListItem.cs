/*
 * Represents the camera list in the workspace tree. Cameras are added in memory through
 * AddCameraDirectly. DoSave later writes them out as one CAMERA element per camera child, in the
 * order they sit in Items.
 */
using System;
using System.Xml;

using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;

using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Properties;


namespace Solnolia.JVWorkspaceModel.Hardware
{
    /// <summary>
    /// ItemType for the camera list.
    /// Provides access to cameras.
    /// </summary>
    public sealed class JVCameraListItem : JVFileItem
    {
        #region Constructors
        public JVCameraListItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement parentXmlNode)
            : base(parent, sFilePath, parentXmlNode, WorkspaceItemType.CameraList)
        {
            // The display name comes from resources, so every camera list shows the same name
            // whatever its file path.
            Name = Resources.CameraListItemTypeName;
        }
        #endregion
        /// <summary>
        /// Returns the camera through the out parameter. newCameraName is used as given, with no
        /// check for null or for a name already used in Items.
        /// </summary>
        public void AddCameraDirectly(string newCameraName, out JVCameraItem newCamera)
        {
            // The camera gets an empty file path and reuses this list's ParentXmlNode. Its name is
            // set before UnlockNotifyOnNameChange is called.
            newCamera = new JVCameraItem(this, String.Empty, ParentXmlNode);
            newCamera.Name = newCameraName;
            newCamera.UnlockNotifyOnNameChange();
            Items.Add(newCamera);
        }
        #region save and load
        internal void DoSave(XmlNode nodeCameras)
        {
            foreach (JVItemBase item in Items)
            {
                // Items may hold other item kinds. These are skipped and write nothing, so only
                // camera children appear under nodeCameras.
                JVCameraItem camera = item as JVCameraItem;
                if (camera != null)
                {
                    XmlDocument doc = nodeCameras.OwnerDocument;
                    XmlNode nodeItem = nodeCameras.AppendChild(doc.CreateElement(ResXML.CAMERA));
                    camera.DoSave(nodeItem);
                }
            }
        }
        #endregion
    }
}
