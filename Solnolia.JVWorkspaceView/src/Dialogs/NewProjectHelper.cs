/*
 * Checks the settings of a new-project dialog and builds the paths of the project file and, when
 * needed, the workspace file. ValidateSettings runs its checks in a fixed order and stops at the
 * first failure, showing a message box and returning false. Name checks are shared with
 * ValidateProjectNameWithMessageBox and ValidateWorkspaceNameWithMessageBox. StripExtension
 * removes a typed extension before a name is checked. The out paths are filled only once every
 * name and location check has passed, and are then checked against the file system, the platform
 * and the display.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Solnolia.JVWorkspaceModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Components.CompilerUtils;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.JVWorkspaceView.Dialogs
{
    public class NewProjectHelper
    {
        /// <summary>
        /// Returns true only when every check passes. On false, the user has already seen a message
        /// box explaining the first problem found.
        /// </summary>
        public static bool ValidateSettings(string displayName, JVDisplayTemplate display, string projectName, string projectLocation, bool addToCurrentWorkspace, bool createWorkspaceFolder, string workspaceName, string location, PlatformType platformType, out string newProjectPath, out string newWorkspacePath)
        {
            // Both out values stay empty on any failure that happens before the paths are built.
            newProjectPath = "";
            newWorkspacePath = "";

            // A name made only of spaces counts as empty.
            if (string.IsNullOrEmpty(displayName.Trim()))
            {
                MessageBox.Show(Properties.Resources.DlgAddISOProject_Please_enter_a_valid_display_name_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // The trimmed name is used from here on, including in the C-conformance check.
            projectName = projectName.Trim();

            if (string.IsNullOrEmpty(projectName))
            {
                MessageBox.Show(Properties.Resources.DlgAddISOProject_Please_enter_a_valid_project_name_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // ISO platforms also need a name that StxConformTokenString accepts, because the name
            // is checked again in ValidateProjectNameWithMessageBox.
            if(PlatformIdentification.IsISOPlatform(platformType, true) && !StxConformTokenString.IsStxConform(projectName))
            {
                MessageBox.Show(Properties.Resources.DlgAddISOProject_Please_enter_a_C_language_conform_project_name_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (string.IsNullOrEmpty(location.Trim()))
            {
                MessageBox.Show(Properties.Resources.DlgAddISOProject_Please_enter_a_valid_location_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (display == null)
            {
                MessageBox.Show(ResFile.DlgAddISOProject_Please_select_a_display, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // The workspace name is only checked when a new workspace is being created; when
            // adding to the current workspace it is ignored.
            var sWorkspaceName = StripExtension(workspaceName.Trim(), ResFile.EXT_JHW);

            if (!addToCurrentWorkspace)
            {
                if (string.IsNullOrEmpty(sWorkspaceName) || sWorkspaceName.IndexOfAny(Path.GetInvalidPathChars()) > -1)
                {
                    MessageBox.Show(ResFile.DlgAddISOProject_Please_select_a_valid_name_for_the_new_workspace, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (!ValidateWorkspaceNameWithMessageBox(sWorkspaceName))
                    return false;
            }

            // An extension the user typed is removed, so "Demo" plus the extension gives just
            // "Demo".
            var sProjectName = StripExtension(projectName.Trim(), ResFile.EXT_JVP);

            if (string.IsNullOrEmpty(sProjectName))
            {
                MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_Please_select_a_name_for_the_new_project, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (!ValidateProjectNameWithMessageBox(sProjectName, platformType))
                return false;

            // Characters not allowed in file names, and also "&", are rejected here. This comes
            // after the more general file-name check.
            if (sProjectName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1 || sProjectName.Contains("&"))
            {
                MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_The_project_name_contains_invalid_characters, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Forward slashes are turned into backslashes and a trailing backslash is added, so
            // the joins below give a valid path: "C:/Work" becomes "C:\Work\".
            string sLocation = location.Replace("/", "\\");

            if (!sLocation.EndsWith("\\"))
                sLocation += "\\";

            if (string.IsNullOrEmpty(sLocation) || sLocation.IndexOfAny(Path.GetInvalidPathChars()) > -1)
            {
                MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_Please_select_a_valid_location_for_the_new_project, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // The model check gets the trimmed name as entered and projectLocation, not the
            // sLocation built above.
            if (!Model.Instance.CanAddProject(projectName.Trim(), projectLocation.Trim()))
            {
                MessageBox.Show(Properties.Resources.DlgAddProject_btnAddExisting_A_project_with_the_same_name_or_location_exists_already_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Example with sLocation "C:\Work\", workspace "WS" and project "P". Added to the
            // current workspace, the project file is C:\Work\P\P plus the project extension and
            // there is no workspace path. With a workspace folder, the paths are C:\Work\WS\P\P
            // and C:\Work\WS\WS. Without one, the workspace file goes beside the project as
            // C:\Work\P\P.
            if (addToCurrentWorkspace)
            {
                newProjectPath = sLocation + sProjectName + "\\" + sProjectName + ResFile.EXT_JVP;
                newWorkspacePath = "";
            }
            else
            {
                if (createWorkspaceFolder)
                {
                    newProjectPath = sLocation + sWorkspaceName + "\\" + sProjectName + "\\" + sProjectName + ResFile.EXT_JVP;
                    newWorkspacePath = sLocation + sWorkspaceName + "\\" + sWorkspaceName + ResFile.EXT_JVW;
                }
                else
                {
                    newProjectPath = sLocation + sProjectName + "\\" + sProjectName + ResFile.EXT_JVP;
                    newWorkspacePath = sLocation + sProjectName + "\\" + sProjectName + ResFile.EXT_JVW;
                }
            }

            try
            {
                // GetDirectoryName returns null for a root path, which is rejected here.
                var directory = Path.GetDirectoryName(newProjectPath);

                //check if the project directory  exists already
                if (directory == null)
                {
                    MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_Please_enter_a_valid_directory, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // GetFiles counts only top-level files, so a folder that is empty or holds only
                // subfolders is accepted.
                if (Directory.Exists(directory) && new DirectoryInfo(directory).GetFiles().Length != 0)
                {
                    MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_The_selected_project_folder_location_exits_already_and_it_contains_some_files__Please_choose_another_location, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }


                if (platformType == PlatformType.NONE)
                {
                    MessageBox.Show(Properties.Resources.NewProjectHelper_ValidateSettings_Please_select_a_valid_platform_for_the_new_project, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }


                // The chosen display must support the chosen platform; the message names both.
                if (!display.DoesSupportPlatform(platformType))
                {
                    MessageBox.Show(string.Format(Properties.Resources.NewProjectHelper_ValidateSettings_Display___0___doesn_t_support_platform___1___, display.Name, JVPlatformMgr.GetPlatformTemplate(platformType).PlatformType), JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            catch (PathTooLongException)
            {
                // Reached when a path call in the try block throws because the path is too long;
                // the message shows the length of the built project path.
                MessageBox.Show(string.Format(Properties.Resources.NewProjectHelper_ValidatePathLength_The_project_path_with_length_0_exceeds_the_maximum_length_of_260_characters, newProjectPath.Length), JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Cuts the path at the first case-insensitive match of sExt anywhere in it, not only at
        /// the end. For sExt ".abc", "Name.ABC" becomes "Name". A null or empty input comes back
        /// unchanged.
        /// </summary>
        protected static string StripExtension(string sPath, string sExt)
        {
            if (string.IsNullOrEmpty(sPath) || string.IsNullOrEmpty(sExt))
                return sPath;

            var result = sPath;

            sExt = sExt.ToLower();
            sPath = sPath.ToLower();

            if (sPath.IndexOf(sExt, StringComparison.Ordinal) > -1)
                result = result.Substring(0, sPath.IndexOf(sExt, StringComparison.Ordinal));

            return result;
        }


        /// <summary>
        /// Checks the name against JetFileUtils and, for ISO platforms, for C conformance. The
        /// first failure shows a message and returns false.
        /// </summary>
        public static bool ValidateProjectNameWithMessageBox(string newProjectName, PlatformType platformType)
        {
            var validationResult = JetFileUtils.IsValidFileName(newProjectName);

            if (!validationResult)
            {
                // The message lists the forbidden characters in readable form.
                MessageBox.Show(string.Format(Properties.Resources.NewProjectHelper_ValidateProjectNameWithMessageBox__0__, new string(JetFileUtils.ForbiddenCharsInFileNameHumanReadable)), JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (PlatformIdentification.IsISOPlatform(platformType, true) && !StxConformTokenString.IsStxConform(newProjectName))
            {
                MessageBox.Show(Properties.Resources.DlgAddISOProject_Please_enter_a_C_language_conform_project_name_, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Checks newProjectName with the same file-name rule, but without the platform check;
        /// ValidateSettings uses it for workspace names.
        /// </summary>
        public static bool ValidateWorkspaceNameWithMessageBox(string newProjectName)
        {
            var validationResult = JetFileUtils.IsValidFileName(newProjectName);

            if (!validationResult)
            {
                MessageBox.Show(string.Format(Properties.Resources.NewProjectHelper_ValidateWorkspaceNameWithMessageBox__0__, new string(JetFileUtils.ForbiddenCharsInFileNameHumanReadable)), JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
    }
}
