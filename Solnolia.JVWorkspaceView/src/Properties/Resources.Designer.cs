namespace Solnolia.JVWorkspaceView.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solnolia.JVWorkspaceView.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap AddCamera {
            get {
                object obj = ResourceManager.GetObject("AddCamera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddEvent {
            get {
                object obj = ResourceManager.GetObject("AddEvent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddFile {
            get {
                object obj = ResourceManager.GetObject("AddFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddMacro {
            get {
                object obj = ResourceManager.GetObject("AddMacro", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewCommService {
            get {
                object obj = ResourceManager.GetObject("AddNewCommService", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewController {
            get {
                object obj = ResourceManager.GetObject("AddNewController", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewDisplay {
            get {
                object obj = ResourceManager.GetObject("AddNewDisplay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewFolder {
            get {
                object obj = ResourceManager.GetObject("AddNewFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewImage {
            get {
                object obj = ResourceManager.GetObject("AddNewImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewMask {
            get {
                object obj = ResourceManager.GetObject("AddNewMask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddNewResource {
            get {
                object obj = ResourceManager.GetObject("AddNewResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddOpcServer {
            get {
                object obj = ResourceManager.GetObject("AddOpcServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddProject {
            get {
                object obj = ResourceManager.GetObject("AddProject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddSystemResource {
            get {
                object obj = ResourceManager.GetObject("AddSystemResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddTagDBFile {
            get {
                object obj = ResourceManager.GetObject("AddTagDBFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AddVar {
            get {
                object obj = ResourceManager.GetObject("AddVar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AlarmMask {
            get {
                object obj = ResourceManager.GetObject("AlarmMask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AlarmMaskActive {
            get {
                object obj = ResourceManager.GetObject("AlarmMaskActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BookmarkClear {
            get {
                object obj = ResourceManager.GetObject("BookmarkClear", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BookmarkNext {
            get {
                object obj = ResourceManager.GetObject("BookmarkNext", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BookmarkPrevious {
            get {
                object obj = ResourceManager.GetObject("BookmarkPrevious", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BookmarkToggle {
            get {
                object obj = ResourceManager.GetObject("BookmarkToggle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Brush {
            get {
                object obj = ResourceManager.GetObject("Brush", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BuildAll {
            get {
                object obj = ResourceManager.GetObject("BuildAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BuildProject {
            get {
                object obj = ResourceManager.GetObject("BuildProject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon Bview {
            get {
                object obj = ResourceManager.GetObject("Bview", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Camera {
            get {
                object obj = ResourceManager.GetObject("Camera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CameraList {
            get {
                object obj = ResourceManager.GetObject("CameraList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Caption_Export_Format_String {
            get {
                return ResourceManager.GetString("Caption_Export_Format_String", resourceCulture);
            }
        }

        internal static string Caption_Import_Format_String {
            get {
                return ResourceManager.GetString("Caption_Import_Format_String", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap CloseFolder {
            get {
                object obj = ResourceManager.GetObject("CloseFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CodeComponent {
            get {
                object obj = ResourceManager.GetObject("CodeComponent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CodeComponentHeader {
            get {
                object obj = ResourceManager.GetObject("CodeComponentHeader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CodeComponentHeaderLnk {
            get {
                object obj = ResourceManager.GetObject("CodeComponentHeaderLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CodeComponentLnk {
            get {
                object obj = ResourceManager.GetObject("CodeComponentLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon comctl32_20482 {
            get {
                object obj = ResourceManager.GetObject("comctl32_20482", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string Command_SetAsActiveDisplay {
            get {
                return ResourceManager.GetString("Command_SetAsActiveDisplay", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap CommService {
            get {
                object obj = ResourceManager.GetObject("CommService", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CommServiceActive {
            get {
                object obj = ResourceManager.GetObject("CommServiceActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CommServiceActiveLnk {
            get {
                object obj = ResourceManager.GetObject("CommServiceActiveLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap CommServiceLnk {
            get {
                object obj = ResourceManager.GetObject("CommServiceLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ConfirmRemoveVariables {
            get {
                return ResourceManager.GetString("ConfirmRemoveVariables", resourceCulture);
            }
        }

        internal static string ConfirmRemoveVariablesCaption {
            get {
                return ResourceManager.GetString("ConfirmRemoveVariablesCaption", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Controller {
            get {
                object obj = ResourceManager.GetObject("Controller", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Controller_bmp {
            get {
                object obj = ResourceManager.GetObject("Controller_bmp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ControllerList {
            get {
                object obj = ResourceManager.GetObject("ControllerList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ControllerListItemTypeName {
            get {
                return ResourceManager.GetString("ControllerListItemTypeName", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap DataMask {
            get {
                object obj = ResourceManager.GetObject("DataMask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DataMaskActive {
            get {
                object obj = ResourceManager.GetObject("DataMaskActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DataSources {
            get {
                object obj = ResourceManager.GetObject("DataSources", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Delete {
            get {
                object obj = ResourceManager.GetObject("Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteCamera {
            get {
                object obj = ResourceManager.GetObject("DeleteCamera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteController {
            get {
                object obj = ResourceManager.GetObject("DeleteController", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteDisplay {
            get {
                object obj = ResourceManager.GetObject("DeleteDisplay", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteEvent {
            get {
                object obj = ResourceManager.GetObject("DeleteEvent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteMacro {
            get {
                object obj = ResourceManager.GetObject("DeleteMacro", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteOpcServer {
            get {
                object obj = ResourceManager.GetObject("DeleteOpcServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteProject {
            get {
                object obj = ResourceManager.GetObject("DeleteProject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeleteVar {
            get {
                object obj = ResourceManager.GetObject("DeleteVar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DeployProject {
            get {
                object obj = ResourceManager.GetObject("DeployProject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Display {
            get {
                object obj = ResourceManager.GetObject("Display", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DisplayList {
            get {
                object obj = ResourceManager.GetObject("DisplayList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string DisplayListItemTypeName {
            get {
                return ResourceManager.GetString("DisplayListItemTypeName", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_DlgAddProject_DialogLocation_Title {
            get {
                return ResourceManager.GetString("DlgAddISOProject_DlgAddProject_DialogLocation_Title", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_DlgAddProject_MyProject {
            get {
                return ResourceManager.GetString("DlgAddISOProject_DlgAddProject_MyProject", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_DlgAddProject_MyWorkspace {
            get {
                return ResourceManager.GetString("DlgAddISOProject_DlgAddProject_MyWorkspace", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_Please_enter_a_C_language_conform_project_name_ {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_enter_a_C_language_conform_project_name_", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_Please_enter_a_valid_display_name_ {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_enter_a_valid_display_name_", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_Please_enter_a_valid_location_ {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_enter_a_valid_location_", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_Please_enter_a_valid_project_name_ {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_enter_a_valid_project_name_", resourceCulture);
            }
        }

        internal static string DlgAddISOProject_Please_select_a_platform_ {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_select_a_platform_", resourceCulture);
            }
        }

        internal static string DlgAddMask_BtnOkClick_Please_type_in_a_name_ {
            get {
                return ResourceManager.GetString("DlgAddMask_BtnOkClick_Please_type_in_a_name_", resourceCulture);
            }
        }

        internal static string DlgAddMask_BtnOkClick_Please_type_in_a_valid_ObjectID_ {
            get {
                return ResourceManager.GetString("DlgAddMask_BtnOkClick_Please_type_in_a_valid_ObjectID_", resourceCulture);
            }
        }

        internal static string DlgAddMask_ComboBoxTypeSelectedIndexChanged_AddMask {
            get {
                return ResourceManager.GetString("DlgAddMask_ComboBoxTypeSelectedIndexChanged_AddMask", resourceCulture);
            }
        }

        internal static string DlgAddMask_ComboBoxTypeSelectedIndexChanged_Cannot_get_information_for_a_new_mask {
            get {
                return ResourceManager.GetString("DlgAddMask_ComboBoxTypeSelectedIndexChanged_Cannot_get_information_for_a_new_mask" +
                        "", resourceCulture);
            }
        }

        internal static string DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_already_ {
            get {
                return ResourceManager.GetString("DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_alr" +
                        "eady_", resourceCulture);
            }
        }

        internal static string DlgAddProject_DialogTitle_Add_project {
            get {
                return ResourceManager.GetString("DlgAddProject_DialogTitle_Add_project", resourceCulture);
            }
        }

        internal static string DlgCreateWorkspace_btnOK_Click_A_workspace_with_the_same_name_exists_already_ {
            get {
                return ResourceManager.GetString("DlgCreateWorkspace_btnOK_Click_A_workspace_with_the_same_name_exists_already_", resourceCulture);
            }
        }

        internal static string DlgCreateWorkspace_btnOK_Click_Please_type_in_a_valid_name_ {
            get {
                return ResourceManager.GetString("DlgCreateWorkspace_btnOK_Click_Please_type_in_a_valid_name_", resourceCulture);
            }
        }

        internal static string DlgFindObjectByName_UpdateDialogTitle_Search_Object_by_name_in_ {
            get {
                return ResourceManager.GetString("DlgFindObjectByName_UpdateDialogTitle_Search_Object_by_name_in_", resourceCulture);
            }
        }

        internal static string DlgImportISOObjectPool_Add_MessageBox_ISO_Object_pool_doesn_t_exist_ {
            get {
                return ResourceManager.GetString("DlgImportISOObjectPool_Add_MessageBox_ISO_Object_pool_doesn_t_exist_", resourceCulture);
            }
        }

        internal static string DlgImportISOObjectPool_Add_MessageBox_Please_select_an_ISO_Object_pool {
            get {
                return ResourceManager.GetString("DlgImportISOObjectPool_Add_MessageBox_Please_select_an_ISO_Object_pool", resourceCulture);
            }
        }

        internal static string DlgImportISOObjectPool_BtnAddClick_ {
            get {
                return ResourceManager.GetString("DlgImportISOObjectPool_BtnAddClick_", resourceCulture);
            }
        }

        internal static string DlgImportISOObjectPool_buttonBrowseISOfile_Title_Open_ISO_Object_pool {
            get {
                return ResourceManager.GetString("DlgImportISOObjectPool_buttonBrowseISOfile_Title_Open_ISO_Object_pool", resourceCulture);
            }
        }

        internal static string DlgImportISOObjectPool_Default_Display_name {
            get {
                return ResourceManager.GetString("DlgImportISOObjectPool_Default_Display_name", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Edit {
            get {
                object obj = ResourceManager.GetObject("Edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditCopy {
            get {
                object obj = ResourceManager.GetObject("EditCopy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditCut {
            get {
                object obj = ResourceManager.GetObject("EditCut", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditDelete {
            get {
                object obj = ResourceManager.GetObject("EditDelete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EditPaste {
            get {
                object obj = ResourceManager.GetObject("EditPaste", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Enter_File {
            get {
                return ResourceManager.GetString("Enter_File", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Find {
            get {
                object obj = ResourceManager.GetObject("Find", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap FindObject {
            get {
                object obj = ResourceManager.GetObject("FindObject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap GotoObject {
            get {
                object obj = ResourceManager.GetObject("GotoObject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap GotoObject2 {
            get {
                object obj = ResourceManager.GetObject("GotoObject2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Hardware {
            get {
                object obj = ResourceManager.GetObject("Hardware", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap HardwareResource {
            get {
                object obj = ResourceManager.GetObject("HardwareResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Html {
            get {
                object obj = ResourceManager.GetObject("Html", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap HtmlLnk {
            get {
                object obj = ResourceManager.GetObject("HtmlLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Image {
            get {
                object obj = ResourceManager.GetObject("Image", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ImageLnk {
            get {
                object obj = ResourceManager.GetObject("ImageLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon ISO_Designer {
            get {
                object obj = ResourceManager.GetObject("ISO_Designer", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon JetView {
            get {
                object obj = ResourceManager.GetObject("JetView", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string JVHardwareView_MessageBox_Text_Another_controller_with_the_same_name_already_exists {
            get {
                return ResourceManager.GetString("JVHardwareView_MessageBox_Text_Another_controller_with_the_same_name_already_exist" +
                        "s", resourceCulture);
            }
        }

        internal static string JVHardwareView_MessageBox_Text_Another_OPC_Connection_with_the_same_name_already_exists {
            get {
                return ResourceManager.GetString("JVHardwareView_MessageBox_Text_Another_OPC_Connection_with_the_same_name_already_e" +
                        "xists", resourceCulture);
            }
        }

        internal static string JVHardwareView_MessageBox_Title_Cannot_change_the_controller_name {
            get {
                return ResourceManager.GetString("JVHardwareView_MessageBox_Title_Cannot_change_the_controller_name", resourceCulture);
            }
        }

        internal static string JVHardwareView_MessageBox_Title_Cannot_change_the_display_name {
            get {
                return ResourceManager.GetString("JVHardwareView_MessageBox_Title_Cannot_change_the_display_name", resourceCulture);
            }
        }

        internal static string JVHardwareView_MessageBox_Title_Cannot_change_the_OPC_Connection_name {
            get {
                return ResourceManager.GetString("JVHardwareView_MessageBox_Title_Cannot_change_the_OPC_Connection_name", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddCommService_Add_Communication_Service {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddCommService_Add_Communication_Service", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddCommService_Cannot_add_Communication_Service__because_a_Service_with_the_FilePath_exits_already {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddCommService_Cannot_add_Communication_Service__because_a_S" +
                        "ervice_with_the_FilePath_exits_already", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddCommService_Cannot_add_existing_Communication_Service {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddCommService_Cannot_add_existing_Communication_Service", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddCommService_Error_adding_an_existing_Communication_Service {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddCommService_Error_adding_an_existing_Communication_Servic" +
                        "e", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddCommService_There_are_no_controllers_defined__Please_add_at_least_one_controller__before_adding_a_communication_service {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddCommService_There_are_no_controllers_defined__Please_add" +
                        "_at_least_one_controller__before_adding_a_communication_service", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddController_0 {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddController_0", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddController_Add_Controller_Failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddController_Add_Controller_Failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddController_Add_OpcUaEndpoint_Failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddController_Add_OpcUaEndpoint_Failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddDisplay_Add_Display_Failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddDisplay_Add_Display_Failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddDisplay_Cannot_add_new_Display {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddDisplay_Cannot_add_new_Display", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFile_Add_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFile_Add_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFile_Cannot_add_a_file_to_this_item {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFile_Cannot_add_a_file_to_this_item", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFile_Open_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFile_Open_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFile_Please_enter_a_valid_filename {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFile_Please_enter_a_valid_filename", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFolder_Cannot_create_folder___0____a_folder_with_the_name_already_exists {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFolder_Cannot_create_folder___0____a_folder_with_the_name" +
                        "_already_exists", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddFolder_The_folder___0___already_exists__Do_you_want_to_add_this_folder_to_the_project {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddFolder_The_folder___0___already_exists__Do_you_want_to_ad" +
                        "d_this_folder_to_the_project", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddMacro_Cannot_Add_Macro__the_event_must_be_assigned_to_a_mask_or_objectpool_object {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddMacro_Cannot_Add_Macro__the_event_must_be_assigned_to_a_ma" +
                        "sk_or_objectpool_object", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddMacro_Error_add_macro {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddMacro_Error_add_macro", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddMaskWithDialog {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddMaskWithDialog", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddProject_Cannot_add_project {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddProject_Cannot_add_project", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddProject_Error_adding_a_new_project {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddProject_Error_adding_a_new_project", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddResource_Cannot_create_or_load_resource_file {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddResource_Cannot_create_or_load_resource_file", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddResource_Error_creating_or_loading_file {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddResource_Error_creating_or_loading_file", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddTagDB_Add_Tag_DB_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddTagDB_Add_Tag_DB_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddTagDB_Open_Tag_DB_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddTagDB_Open_Tag_DB_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AddTagDB_This_item_cannot_get_a_Tag_DB_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AddTagDB_This_item_cannot_get_a_Tag_DB_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_AdjustContextMenu_JVFileItem_Cannot_delete__because_the_folder_is_not_empty_ {
            get {
                return ResourceManager.GetString("JVWorkspaceController_AdjustContextMenu_JVFileItem_Cannot_delete__because_the_fold" +
                        "er_is_not_empty_", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_BuildAll_Node_workspace_loaded {
            get {
                return ResourceManager.GetString("JVWorkspaceController_BuildAll_Node_workspace_loaded", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_CleanOutput_Clean_output_folder_failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_CleanOutput_Clean_output_folder_failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_folder {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_folder", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_selected_file {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_selected_file", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Delete_Remove_Dialog_Title {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Delete_Remove_Dialog_Title", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Delete_The_folder_could_not_be_removed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Delete_The_folder_could_not_be_removed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteCamera_Delete_Camera_Failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteCamera_Delete_Camera_Failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteController_Delete_Controller {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteController_Delete_Controller", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteController_Delete_Controller_Failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteController_Delete_Controller_Failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteController_Do_you_really_want_to_delete_the_selected_Controller {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteController_Do_you_really_want_to_delete_the_selected_Co" +
                        "ntroller", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteController_There_is_at_least_one_Variable__which_uses_this_controller__Do_You_want_to_delete_the_controller_anyway {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteController_There_is_at_least_one_Variable__which_uses_" +
                        "this_controller__Do_You_want_to_delete_the_controller_anyway", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteDisplay_Delete_Display {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteDisplay_Delete_Display", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteDisplay_Do_you_really_want_to_delete_the_selected_display {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteDisplay_Do_you_really_want_to_delete_the_selected_disp" +
                        "lay", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteOpcUa_Delete_Connection {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteOpcUa_Delete_Connection", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteOpcUa_Do_you_really_want_to_delete_the_selected_Connection {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteOpcUa_Do_you_really_want_to_delete_the_selected_Connect" +
                        "ion", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_DeleteOpcUa_There_is_at_least_one_Variable__which_uses_this_connection__Do_You_want_to_delete_the_connection_anyway {
            get {
                return ResourceManager.GetString("JVWorkspaceController_DeleteOpcUa_There_is_at_least_one_Variable__which_uses_this_" +
                        "connection__Do_You_want_to_delete_the_connection_anyway", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Do_you_want_to_save_now_and_proceed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Do_you_want_to_save_now_and_proceed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MessageBox_Title_Move_file {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MessageBox_Title_Move_file", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MessageBoxTitle_Move_File {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MessageBoxTitle_Move_File", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MoveFile_Cannot_move_file__because_a_file_with_the_same_name_exists_already_at_the_target_location {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MoveFile_Cannot_move_file__because_a_file_with_the_same_name_" +
                        "exists_already_at_the_target_location", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MoveFile_Do_you_want_to_move_the_file_to_the_new_location {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MoveFile_Do_you_want_to_move_the_file_to_the_new_location", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MoveFile_Move_operation_failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MoveFile_Move_operation_failed", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_MoveFile_The_project_must_be_saved_before_moving_a_file_to_another_location_ {
            get {
                return ResourceManager.GetString("JVWorkspaceController_MoveFile_The_project_must_be_saved_before_moving_a_file_to_an" +
                        "other_location_", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_OnShowNotExistingFiles_Some_file_s__couldn_t_be_loaded__For_more_details_have_a_look_at_the_Messages_window {
            get {
                return ResourceManager.GetString("JVWorkspaceController_OnShowNotExistingFiles_Some_file_s__couldn_t_be_loaded__For" +
                        "_more_details_have_a_look_at_the_Messages_window", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_OpcUaEndpoint_0 {
            get {
                return ResourceManager.GetString("JVWorkspaceController_OpcUaEndpoint_0", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_RemoveMacro_Cannot_remove_Macro {
            get {
                return ResourceManager.GetString("JVWorkspaceController_RemoveMacro_Cannot_remove_Macro", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_RemoveMacro_Error_removing_macro {
            get {
                return ResourceManager.GetString("JVWorkspaceController_RemoveMacro_Error_removing_macro", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_RemoveObject_Error_removing_object {
            get {
                return ResourceManager.GetString("JVWorkspaceController_RemoveObject_Error_removing_object", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_Save_Project_not_found {
            get {
                return ResourceManager.GetString("JVWorkspaceController_Save_Project_not_found", resourceCulture);
            }
        }

        internal static string JVWorkspaceController_SetActiveCommService_Set_Active_Communication_Service_failed {
            get {
                return ResourceManager.GetString("JVWorkspaceController_SetActiveCommService_Set_Active_Communication_Service_failed" +
                        "", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Cannot_rename_mask_file__because_a_file_with_the_same_name_exists_already_at_the_target_location_ {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Cannot_rename_mask_file__because_a_file_with_the_same_name_exists_" +
                        "already_at_the_target_location_", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Cannot_save_project_0 {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Cannot_save_project_0", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Change_file_name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Change_file_name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Changing_Object_Name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Changing_Object_Name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Do_want_to_change_the_Object_Name_too {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Do_want_to_change_the_Object_Name_too", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Do_you_want_to_change_the_file_name_too {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Do_you_want_to_change_the_file_name_too", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_If_you_want_to_change_the_file_names__the_project_is_automatically_saved_ {
            get {
                return ResourceManager.GetString("JVWorkspaceView_If_you_want_to_change_the_file_names__the_project_is_automatically" +
                        "_saved_", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Link_Tag_BD_file_to_your_project {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Link_Tag_BD_file_to_your_project", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_MessageBox_Text_is_an_invalid_Object_ID {
            get {
                return ResourceManager.GetString("JVWorkspaceView_MessageBox_Text_is_an_invalid_Object_ID", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_ID {
            get {
                return ResourceManager.GetString("JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_ID", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_Name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_Name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_Object_ID {
            get {
                return ResourceManager.GetString("JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_Object_ID", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_ObjectName {
            get {
                return ResourceManager.GetString("JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_ObjectName", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_NodeName_ValuePushed_Changing_mask_file_name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_NodeName_ValuePushed_Changing_mask_file_name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__invalid_selection {
            get {
                return ResourceManager.GetString("JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__invalid_selection", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__nothing_selected {
            get {
                return ResourceManager.GetString("JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__nothing_selected", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_The_project_must_be_saved_before_renaming_a_mask_s_file_name {
            get {
                return ResourceManager.GetString("JVWorkspaceView_The_project_must_be_saved_before_renaming_a_mask_s_file_name", resourceCulture);
            }
        }

        internal static string JVWorkspaceView_Unexpected_file_extension__please_use_0 {
            get {
                return ResourceManager.GetString("JVWorkspaceView_Unexpected_file_extension__please_use_0", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Language {
            get {
                object obj = ResourceManager.GetObject("Language", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguageActive {
            get {
                object obj = ResourceManager.GetObject("LanguageActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguageAdd {
            get {
                object obj = ResourceManager.GetObject("LanguageAdd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguageAdd_Nav {
            get {
                object obj = ResourceManager.GetObject("LanguageAdd_Nav", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguageDelete {
            get {
                object obj = ResourceManager.GetObject("LanguageDelete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguageDelete_Nav {
            get {
                object obj = ResourceManager.GetObject("LanguageDelete_Nav", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Languages {
            get {
                object obj = ResourceManager.GetObject("Languages", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LanguagesDelete {
            get {
                object obj = ResourceManager.GetObject("LanguagesDelete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap LTR_Mark {
            get {
                object obj = ResourceManager.GetObject("LTR_Mark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Mask {
            get {
                object obj = ResourceManager.GetObject("Mask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MaskActive {
            get {
                object obj = ResourceManager.GetObject("MaskActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MaskActiveLnk {
            get {
                object obj = ResourceManager.GetObject("MaskActiveLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MaskLnk {
            get {
                object obj = ResourceManager.GetObject("MaskLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MissingOtherFile {
            get {
                object obj = ResourceManager.GetObject("MissingOtherFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MissingOtherFileLnk {
            get {
                object obj = ResourceManager.GetObject("MissingOtherFileLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string NewProjectHelper_ValidatePathLength_The_project_path_with_length_0_exceeds_the_maximum_length_of_260_characters {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidatePathLength_The_project_path_with_length_0_exceeds_the_max" +
                        "imum_length_of_260_characters", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateProjectNameWithMessageBox__0__ {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateProjectNameWithMessageBox__0__", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_Display___0___doesn_t_support_platform___1___ {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_Display___0___doesn_t_support_platform___1___", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_Please_enter_a_valid_directory {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_Please_enter_a_valid_directory", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_Please_select_a_name_for_the_new_project {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_Please_select_a_name_for_the_new_project", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_Please_select_a_valid_location_for_the_new_project {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_Please_select_a_valid_location_for_the_new_proje" +
                        "ct", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_Please_select_a_valid_platform_for_the_new_project {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_Please_select_a_valid_platform_for_the_new_proje" +
                        "ct", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_The_project_name_contains_invalid_characters {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_The_project_name_contains_invalid_characters", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateSettings_The_selected_project_folder_location_exits_already_and_it_contains_some_files__Please_choose_another_location {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateSettings_The_selected_project_folder_location_exits_alrea" +
                        "dy_and_it_contains_some_files__Please_choose_another_location", resourceCulture);
            }
        }

        internal static string NewProjectHelper_ValidateWorkspaceNameWithMessageBox__0__ {
            get {
                return ResourceManager.GetString("NewProjectHelper_ValidateWorkspaceNameWithMessageBox__0__", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap NoDisplayImage {
            get {
                object obj = ResourceManager.GetObject("NoDisplayImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string None_selected {
            get {
                return ResourceManager.GetString("None_selected", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Objects {
            get {
                object obj = ResourceManager.GetObject("Objects", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpcItems {
            get {
                object obj = ResourceManager.GetObject("OpcItems", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpcServer {
            get {
                object obj = ResourceManager.GetObject("OpcServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpenFolder {
            get {
                object obj = ResourceManager.GetObject("OpenFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpenHardwareResource {
            get {
                object obj = ResourceManager.GetObject("OpenHardwareResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpenResource {
            get {
                object obj = ResourceManager.GetObject("OpenResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpenSystemResource {
            get {
                object obj = ResourceManager.GetObject("OpenSystemResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OpenTagDB {
            get {
                object obj = ResourceManager.GetObject("OpenTagDB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OtherFile {
            get {
                object obj = ResourceManager.GetObject("OtherFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OtherFileLnk {
            get {
                object obj = ResourceManager.GetObject("OtherFileLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Project {
            get {
                object obj = ResourceManager.GetObject("Project", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Properties {
            get {
                object obj = ResourceManager.GetObject("Properties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap refresh_16xSM {
            get {
                object obj = ResourceManager.GetObject("refresh_16xSM", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceActive {
            get {
                object obj = ResourceManager.GetObject("ResourceActive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceActiveLnk {
            get {
                object obj = ResourceManager.GetObject("ResourceActiveLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourceDelete {
            get {
                object obj = ResourceManager.GetObject("ResourceDelete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ResourcesFolder {
            get {
                object obj = ResourceManager.GetObject("ResourcesFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap RTL_Mark {
            get {
                object obj = ResourceManager.GetObject("RTL_Mark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SaveProject {
            get {
                object obj = ResourceManager.GetObject("SaveProject", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Script {
            get {
                object obj = ResourceManager.GetObject("Script", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ScriptLnk {
            get {
                object obj = ResourceManager.GetObject("ScriptLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ShowProperties {
            get {
                object obj = ResourceManager.GetObject("ShowProperties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Simulation {
            get {
                object obj = ResourceManager.GetObject("Simulation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SoftkeyMask {
            get {
                object obj = ResourceManager.GetObject("SoftkeyMask", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SoftkeyMaskLnk {
            get {
                object obj = ResourceManager.GetObject("SoftkeyMaskLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SystemResource {
            get {
                object obj = ResourceManager.GetObject("SystemResource", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TagDB {
            get {
                object obj = ResourceManager.GetObject("TagDB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap TagDBLnk {
            get {
                object obj = ResourceManager.GetObject("TagDBLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Text_ExportResourceToCSV {
            get {
                return ResourceManager.GetString("Text_ExportResourceToCSV", resourceCulture);
            }
        }

        internal static string Text_Failed {
            get {
                return ResourceManager.GetString("Text_Failed", resourceCulture);
            }
        }

        internal static string Text_ImportResourceToCSV {
            get {
                return ResourceManager.GetString("Text_ImportResourceToCSV", resourceCulture);
            }
        }

        internal static string Text_Succeeded {
            get {
                return ResourceManager.GetString("Text_Succeeded", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Visualisation {
            get {
                object obj = ResourceManager.GetObject("Visualisation", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap warning {
            get {
                object obj = ResourceManager.GetObject("warning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Workingset {
            get {
                object obj = ResourceManager.GetObject("Workingset", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap WorkingsetLnk {
            get {
                object obj = ResourceManager.GetObject("WorkingsetLnk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Workspace {
            get {
                object obj = ResourceManager.GetObject("Workspace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string XPathToActiveDisplayInISODeviceManager {
            get {
                return ResourceManager.GetString("XPathToActiveDisplayInISODeviceManager", resourceCulture);
            }
        }
    }
}
