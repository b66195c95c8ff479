namespace Solnolia.Common.DataTypes.Resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResFile {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResFile() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Solnolia.Common.DataTypes.Resources.ResFile", typeof(ResFile).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AddFilesToWorkspaceItemBase_AddFile_Please_enter_a_valid_filename {
            get {
                return ResourceManager.GetString("AddFilesToWorkspaceItemBase_AddFile_Please_enter_a_valid_filename", resourceCulture);
            }
        }
        
        public static string Application_config {
            get {
                return ResourceManager.GetString("Application_config", resourceCulture);
            }
        }
        
        public static string BuildResult_xml_file {
            get {
                return ResourceManager.GetString("BuildResult_xml_file", resourceCulture);
            }
        }
        
        public static string Caption_file_already_exists {
            get {
                return ResourceManager.GetString("Caption_file_already_exists", resourceCulture);
            }
        }
        
        public static string Caption_FileValidator_IsValidBitmapSvgFile_File_not_found {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_File_not_found", resourceCulture);
            }
        }
        
        public static string Caption_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri", resourceCulture);
            }
        }
        
        public static string Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image {
            get {
                return ResourceManager.GetString("Caption_FileValidator_IsValidBitmapSvgFile_Invalid_image", resourceCulture);
            }
        }
        
        public static string COMPATIBILITYINFO_FILE {
            get {
                return ResourceManager.GetString("COMPATIBILITYINFO_FILE", resourceCulture);
            }
        }
        
        public static string DlgAddFile_DlgAddFile_A_file_with_the_same_name_exists_already__What_do_you_want_to_do {
            get {
                return ResourceManager.GetString("DlgAddFile_DlgAddFile_A_file_with_the_same_name_exists_already__What_do_you_want" +
                        "_to_do", resourceCulture);
            }
        }
        
        public static string DlgAddFile_DlgAddFile_Copy_and_overwrite_existing_file {
            get {
                return ResourceManager.GetString("DlgAddFile_DlgAddFile_Copy_and_overwrite_existing_file", resourceCulture);
            }
        }
        
        public static string DlgAddFile_DlgAddFile_Overwrite {
            get {
                return ResourceManager.GetString("DlgAddFile_DlgAddFile_Overwrite", resourceCulture);
            }
        }
        
        public static string DlgAddFile_DlgAddFile_Some_files_with_the_same_name_exists_already__What_do_you_want_to_do {
            get {
                return ResourceManager.GetString("DlgAddFile_DlgAddFile_Some_files_with_the_same_name_exists_already__What_do_you_" +
                        "want_to_do", resourceCulture);
            }
        }
        
        public static string DlgAddISOProject_Please_select_a_display {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_select_a_display", resourceCulture);
            }
        }
        
        public static string DlgAddISOProject_Please_select_a_display_name {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_select_a_display_name", resourceCulture);
            }
        }
        
        public static string DlgAddISOProject_Please_select_a_valid_name_for_the_new_workspace {
            get {
                return ResourceManager.GetString("DlgAddISOProject_Please_select_a_valid_name_for_the_new_workspace", resourceCulture);
            }
        }
        
        public static string EXT_CSV {
            get {
                return ResourceManager.GetString("EXT_CSV", resourceCulture);
            }
        }
        
        public static string EXT_DLL {
            get {
                return ResourceManager.GetString("EXT_DLL", resourceCulture);
            }
        }
        
        public static string EXT_H {
            get {
                return ResourceManager.GetString("EXT_H", resourceCulture);
            }
        }
        
        public static string EXT_IOP {
            get {
                return ResourceManager.GetString("EXT_IOP", resourceCulture);
            }
        }
        
        public static string EXT_JAS {
            get {
                return ResourceManager.GetString("EXT_JAS", resourceCulture);
            }
        }
        
        public static string EXT_JCS {
            get {
                return ResourceManager.GetString("EXT_JCS", resourceCulture);
            }
        }
        
        public static string EXT_JDE {
            get {
                return ResourceManager.GetString("EXT_JDE", resourceCulture);
            }
        }
        
        public static string EXT_JFI {
            get {
                return ResourceManager.GetString("EXT_JFI", resourceCulture);
            }
        }
        
        public static string EXT_JHW {
            get {
                return ResourceManager.GetString("EXT_JHW", resourceCulture);
            }
        }
        
        public static string EXT_JLD {
            get {
                return ResourceManager.GetString("EXT_JLD", resourceCulture);
            }
        }
        
        public static string EXT_JLIB {
            get {
                return ResourceManager.GetString("EXT_JLIB", resourceCulture);
            }
        }
        
        public static string EXT_JNP {
            get {
                return ResourceManager.GetString("EXT_JNP", resourceCulture);
            }
        }
        
        public static string EXT_JOD {
            get {
                return ResourceManager.GetString("EXT_JOD", resourceCulture);
            }
        }
        
        public static string EXT_JOP {
            get {
                return ResourceManager.GetString("EXT_JOP", resourceCulture);
            }
        }
        
        public static string EXT_JOPS {
            get {
                return ResourceManager.GetString("EXT_JOPS", resourceCulture);
            }
        }
        
        public static string EXT_JOR {
            get {
                return ResourceManager.GetString("EXT_JOR", resourceCulture);
            }
        }
        
        public static string EXT_JOR_VERSION_4_AND_HIGHER {
            get {
                return ResourceManager.GetString("EXT_JOR_VERSION_4_AND_HIGHER", resourceCulture);
            }
        }
        
        public static string EXT_JOR_VERSION_5_AND_HIGHER {
            get {
                return ResourceManager.GetString("EXT_JOR_VERSION_5_AND_HIGHER", resourceCulture);
            }
        }
        
        public static string EXT_JOR_VERSION_6_AND_HIGHER {
            get {
                return ResourceManager.GetString("EXT_JOR_VERSION_6_AND_HIGHER", resourceCulture);
            }
        }
        
        public static string EXT_JOT {
            get {
                return ResourceManager.GetString("EXT_JOT", resourceCulture);
            }
        }
        
        public static string EXT_JPUO {
            get {
                return ResourceManager.GetString("EXT_JPUO", resourceCulture);
            }
        }
        
        public static string EXT_JRC {
            get {
                return ResourceManager.GetString("EXT_JRC", resourceCulture);
            }
        }
        
        public static string EXT_JRT {
            get {
                return ResourceManager.GetString("EXT_JRT", resourceCulture);
            }
        }
        
        public static string EXT_JSR {
            get {
                return ResourceManager.GetString("EXT_JSR", resourceCulture);
            }
        }
        
        public static string EXT_JTL {
            get {
                return ResourceManager.GetString("EXT_JTL", resourceCulture);
            }
        }
        
        public static string EXT_JVD {
            get {
                return ResourceManager.GetString("EXT_JVD", resourceCulture);
            }
        }
        
        public static string EXT_JVI {
            get {
                return ResourceManager.GetString("EXT_JVI", resourceCulture);
            }
        }
        
        public static string EXT_JVO {
            get {
                return ResourceManager.GetString("EXT_JVO", resourceCulture);
            }
        }
        
        public static string EXT_JVP {
            get {
                return ResourceManager.GetString("EXT_JVP", resourceCulture);
            }
        }
        
        public static string EXT_JVW {
            get {
                return ResourceManager.GetString("EXT_JVW", resourceCulture);
            }
        }
        
        public static string EXT_LAY {
            get {
                return ResourceManager.GetString("EXT_LAY", resourceCulture);
            }
        }
        
        public static string EXT_LINUX_COMMUNICATION {
            get {
                return ResourceManager.GetString("EXT_LINUX_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string EXT_OPCUA_OFFLINE_DATA {
            get {
                return ResourceManager.GetString("EXT_OPCUA_OFFLINE_DATA", resourceCulture);
            }
        }
        
        public static string EXT_SCM {
            get {
                return ResourceManager.GetString("EXT_SCM", resourceCulture);
            }
        }
        
        public static string EXT_SIM {
            get {
                return ResourceManager.GetString("EXT_SIM", resourceCulture);
            }
        }
        
        public static string EXT_TXT {
            get {
                return ResourceManager.GetString("EXT_TXT", resourceCulture);
            }
        }
        
        public static string EXT_XML {
            get {
                return ResourceManager.GetString("EXT_XML", resourceCulture);
            }
        }
        
        public static string FILE_APPLICATION {
            get {
                return ResourceManager.GetString("FILE_APPLICATION", resourceCulture);
            }
        }
        
        public static string FILE_DEPLOYMENT {
            get {
                return ResourceManager.GetString("FILE_DEPLOYMENT", resourceCulture);
            }
        }
        
        public static string FILE_LINUX_COMMUNICATION {
            get {
                return ResourceManager.GetString("FILE_LINUX_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string FILE_LOGFILE {
            get {
                return ResourceManager.GetString("FILE_LOGFILE", resourceCulture);
            }
        }
        
        public static string FILE_MAINJRC {
            get {
                return ResourceManager.GetString("FILE_MAINJRC", resourceCulture);
            }
        }
        
        public static string FILE_Notifications {
            get {
                return ResourceManager.GetString("FILE_Notifications", resourceCulture);
            }
        }
        
        public static string FILE_OBJ {
            get {
                return ResourceManager.GetString("FILE_OBJ", resourceCulture);
            }
        }
        
        public static string FILE_OUTPUT {
            get {
                return ResourceManager.GetString("FILE_OUTPUT", resourceCulture);
            }
        }
        
        public static string FILTER_ALL_FILES {
            get {
                return ResourceManager.GetString("FILTER_ALL_FILES", resourceCulture);
            }
        }
        
        public static string FILTER_ALL_IMAGES {
            get {
                return ResourceManager.GetString("FILTER_ALL_IMAGES", resourceCulture);
            }
        }
        
        public static string FILTER_BMP {
            get {
                return ResourceManager.GetString("FILTER_BMP", resourceCulture);
            }
        }
        
        public static string FILTER_CSV {
            get {
                return ResourceManager.GetString("FILTER_CSV", resourceCulture);
            }
        }
        
        public static string FILTER_DLL {
            get {
                return ResourceManager.GetString("FILTER_DLL", resourceCulture);
            }
        }
        
        public static string FILTER_GIF {
            get {
                return ResourceManager.GetString("FILTER_GIF", resourceCulture);
            }
        }
        
        public static string FILTER_H {
            get {
                return ResourceManager.GetString("FILTER_H", resourceCulture);
            }
        }
        
        public static string FILTER_ICO {
            get {
                return ResourceManager.GetString("FILTER_ICO", resourceCulture);
            }
        }
        
        public static string FILTER_IOP {
            get {
                return ResourceManager.GetString("FILTER_IOP", resourceCulture);
            }
        }
        
        public static string FILTER_JDE {
            get {
                return ResourceManager.GetString("FILTER_JDE", resourceCulture);
            }
        }
        
        public static string FILTER_JLIB {
            get {
                return ResourceManager.GetString("FILTER_JLIB", resourceCulture);
            }
        }
        
        public static string FILTER_JPG {
            get {
                return ResourceManager.GetString("FILTER_JPG", resourceCulture);
            }
        }
        
        public static string FILTER_JRC {
            get {
                return ResourceManager.GetString("FILTER_JRC", resourceCulture);
            }
        }
        
        public static string FILTER_JVP {
            get {
                return ResourceManager.GetString("FILTER_JVP", resourceCulture);
            }
        }
        
        public static string FILTER_JVP_ISODESIGNER {
            get {
                return ResourceManager.GetString("FILTER_JVP_ISODESIGNER", resourceCulture);
            }
        }
        
        public static string FILTER_JVS {
            get {
                return ResourceManager.GetString("FILTER_JVS", resourceCulture);
            }
        }
        
        public static string FILTER_PNG {
            get {
                return ResourceManager.GetString("FILTER_PNG", resourceCulture);
            }
        }
        
        public static string FILTER_SVG {
            get {
                return ResourceManager.GetString("FILTER_SVG", resourceCulture);
            }
        }
        
        public static string FILTER_TIF {
            get {
                return ResourceManager.GetString("FILTER_TIF", resourceCulture);
            }
        }
        
        public static string HARDWARE_RESOURCE_FORMAT_STRING {
            get {
                return ResourceManager.GetString("HARDWARE_RESOURCE_FORMAT_STRING", resourceCulture);
            }
        }
        
        public static string HARDWARE_RESOURCE_TEMPLATE {
            get {
                return ResourceManager.GetString("HARDWARE_RESOURCE_TEMPLATE", resourceCulture);
            }
        }
        
        public static string IMAGE {
            get {
                return ResourceManager.GetString("IMAGE", resourceCulture);
            }
        }
        
        public static string IMAGEDIRECTORYNAME {
            get {
                return ResourceManager.GetString("IMAGEDIRECTORYNAME", resourceCulture);
            }
        }
        
        public static string ISO_LANGUAGES_FILE {
            get {
                return ResourceManager.GetString("ISO_LANGUAGES_FILE", resourceCulture);
            }
        }
        
        public static string JVER_DEVICE_CE {
            get {
                return ResourceManager.GetString("JVER_DEVICE_CE", resourceCulture);
            }
        }
        
        public static string JVER_FILE {
            get {
                return ResourceManager.GetString("JVER_FILE", resourceCulture);
            }
        }
        
        public static string JVER_SYSTEM_RESOURCE_FILE {
            get {
                return ResourceManager.GetString("JVER_SYSTEM_RESOURCE_FILE", resourceCulture);
            }
        }
        
        public static string Message_A_Ressource_with_the_same_name_already_exists_in_workspace {
            get {
                return ResourceManager.GetString("Message_A_Ressource_with_the_same_name_already_exists_in_workspace", resourceCulture);
            }
        }
        
        public static string Message_FileValidator_IsValidBitmapSvgFile_File_not_found {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_File_not_found", resourceCulture);
            }
        }
        
        public static string Message_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_Filename_is_a_Uri", resourceCulture);
            }
        }
        
        public static string Message_FileValidator_IsValidBitmapSvgFile_Invalid_image {
            get {
                return ResourceManager.GetString("Message_FileValidator_IsValidBitmapSvgFile_Invalid_image", resourceCulture);
            }
        }
        
        public static string STANDARD_RESOURCE_TEMPLATE {
            get {
                return ResourceManager.GetString("STANDARD_RESOURCE_TEMPLATE", resourceCulture);
            }
        }
        
        public static string STX_INTERFACE_FILE {
            get {
                return ResourceManager.GetString("STX_INTERFACE_FILE", resourceCulture);
            }
        }
        
        public static string SVG {
            get {
                return ResourceManager.GetString("SVG", resourceCulture);
            }
        }
        
        public static string USER_LANGUAGES_FILE {
            get {
                return ResourceManager.GetString("USER_LANGUAGES_FILE", resourceCulture);
            }
        }
    }
}
