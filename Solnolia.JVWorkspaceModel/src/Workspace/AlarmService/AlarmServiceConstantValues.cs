/*
 * Holds the alarm service constants: name parts and extensions for alarm config file names, a
 * group name part, the modes for writing alarm texts to visualization variables, and the dialog
 * modes. The full extension "_AS.jcs" starts with the shorter "_AS" part, so a change to one
 * should be matched in the other.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class AlarmServiceConstantValues
    {
        /// <summary>
        /// Yes_SetBoth is 3, the bitwise OR of the two single-text modes 1 and 2, although the enum
        /// has no Flags attribute.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public enum VisuVarModes : int
        {
            No = 0,
            Yes_SetAlarmText = 1,
            Yes_SetAcknowledgeText = 2,
            Yes_SetBoth = 3
        }


        /// <summary>
        /// Part of File-Namen for Alarm-Config-Files
        /// </summary>
        public const string AlarmCommServiceNamePart = "AlarmService_";

        /// <summary>
        /// Part of Group-Name
        /// </summary>
        public const string AlarmCommGroupNamePart = "PF_";

        /// <summary>
        /// Part of File-Extension
        /// </summary>
        public const string AlarmCommServiceFileExtension = "_AS";

        /// <summary>
        /// Complete File-Extension
        /// </summary>
        public const string AlarmCommServiceFileNameExtension = "_AS.jcs";

        /// <summary>
        /// Only 0, 1 and 2 are distinct; the other six names are aliases, and each alias carries
        /// the same description as the value it equals.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public enum DialogMode : byte
        {
            [EnumDescription("None")]
            No = 0,

            [EnumDescription("Modal")]
            Modal = 1,

            [EnumDescription("Non-Modal")]
            NotModal = 2,

            [EnumDescription("None")]
            None = No,

            [EnumDescription("Modal")]
            ModalDlg = Modal,

            [EnumDescription("Non-Modal")]
            NonModalDlg = NotModal,

            [EnumDescription("Modal")]
            AlarmServiceToolModal = Modal,

            [EnumDescription("Non-Modal")]
            AlarmServiceToolNonmodal = NotModal,
        };
    }

}
