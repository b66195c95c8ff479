/*
 * Compiler options are edited through a property grid. CompilerData keeps private struct copies of
 * the STX, ISO, StxS, post-build and protected-files settings. LoadData first hides properties
 * that do not apply to the platform, then copies values in through the property setters; SaveData
 * writes them back to the CompilerOptions and persists the protected-files list.
 * PropertiesPageCompiler owns one CompilerData and a user control. It passes its change notifier
 * to the CompilerData before loading and binds the grid after loading.
 * PostBuildCommandUITypeEditor opens a modal dialog for the post-build command.
 */
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Components.FileUtils;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Compiler;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JVDotNetApplications.Properties;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Compiler
{
    #region CompilerData class

    [ComVisible(false)]
    [TypeConverter(typeof(PropertySorter))]
    internal partial class CompilerData : PropertyFilter
    {
        /// <summary>
        /// The setter reports the name "PostBuild.Command", not "Command". The value is a struct,
        /// so the grid only changes it by assigning a whole new copy.
        /// </summary>
        [PropertyOrder(901)]
        [Browsable(true)]
        [Category("Post Build")]
        [Description("Command to execute when build finished without error(s)")]
        public PostBuildData Command
        {
            get
            {
                return _postBuildData;
            }

            set
            {
                _postBuildData = value;

                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("PostBuild.Command");
                }
            }
        }

        /// <summary>
        /// Returning false means the grid never shows Command as changed from its default, whatever
        /// it holds.
        /// </summary>
        public bool ShouldSerializeCommand()
        {
            return false;
        }

        /// <summary>
        /// The data structs are held in fields, not properties. That lets setters such as
        /// _isoData.CompileUnicodeStrings = value change the stored copy in place.
        /// </summary>
        public struct ISOData
        {
            public bool CompileUnicodeStrings;
            public bool AddCommand17ToObjectPool;
        }

        public struct STXData
        {
            public string VisualInterfaceFileName;
            public string VisualInterfacePath;
            public bool HideSoftKeyMasksInRuntime;
            public bool PreCompileImages;
        }

        public struct StxSData
        {
            public bool UseDejaVuSansMono;
        }

        /// <summary>
        /// Only references are stored here; no option values are copied until LoadData runs.
        /// </summary>
        public CompilerData(CompilerOptions compilerOptions, PlatformType platformType, string projectPath)
        {
            _projectPath = projectPath;
            _compilerOptions = compilerOptions;
            _platformType = platformType;
        }

        /// <summary>
        /// Assigning through the property setter means loading also fires a change notification
        /// when a notifier is set.
        /// </summary>
        private void LoadStxSData()
        {
            UseDejaVuSansMono = _compilerOptions.StxS.UseDejaVuSansMono;
        }

        private void SaveStxSData()
        {
            _compilerOptions.StxS.UseDejaVuSansMono = UseDejaVuSansMono;
        }

        /// <summary>
        /// Use different font for the whole project
        /// </summary>
        [PropertyOrder(150)]
        [Browsable(true)]
        [Category("Stx S")]
        [DisplayName("Use 'DejaVu Sans Mono'")]
        [Description("Use 'UseDejaVuSansMono' font for the whole project instead of standard font")]
        [JetAllowResetByProperyGrid(true)]
        public bool UseDejaVuSansMono
        {
            get
            {
                return _stxSData.UseDejaVuSansMono;
            }

            set
            {
                _stxSData.UseDejaVuSansMono = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("UseDejaVuSansMono");
                }
            }
        }

        /// <summary>
        /// Reset goes through the setter, so it notifies like a user edit.
        /// </summary>
        public void ResetUseDejaVuSansMono()
        {
            UseDejaVuSansMono = false;
        }

        public bool ShouldSerializeFontName()
        {
            return !_stxSData.UseDejaVuSansMono.Equals(false);
        }

        /// <summary>
        /// Both values go through their setters, so each one triggers a notification.
        /// </summary>
        private void LoadISOData()
        {
            CompileUnicodeStrings = _compilerOptions.ISO.CompileUnicodeStrings;
            AddCommand17ToObjectPool = _compilerOptions.ISO.AddCommand17ToObjectPool;
        }

        private void SaveISOData()
        {
            _compilerOptions.ISO.CompileUnicodeStrings = CompileUnicodeStrings;
            _compilerOptions.ISO.AddCommand17ToObjectPool = AddCommand17ToObjectPool;
        }

        /// <summary>
        /// Filter ISO project Properties
        /// </summary>
        private void FilterISOProperties()
        {
            // CompileUnicodeStrings is added to the filter unconditionally.
            // AddCommand17ToObjectPool stays visible only when IsISOPlatform(_platformType, true)
            // holds.
            AddPropertyToFilter("CompileUnicodeStrings");

            if (!PlatformIdentification.IsISOPlatform(_platformType, true))
            {
                AddPropertyToFilter("AddCommand17ToObjectPool");
            }
        }

        /// <summary>
        /// The StxS font option is shown only on the STX S platform.
        /// </summary>
        private void FilterStxSProperties()
        {
            if (!_platformType.Equals(PlatformType.JVERSTXS))
            {
                AddPropertyToFilter("UseDejaVuSansMono");
            }
        }

        [PropertyOrder(202)]
        [Browsable(true)]
        [Category("ISO")]
        [DisplayName("Compile unicode string")]
        [Description("Compiles strings in unicode encoding")]
        [JetAllowResetByProperyGrid(true)]
        public bool CompileUnicodeStrings
        {
            get
            {
                return _isoData.CompileUnicodeStrings;
            }

            set
            {
                _isoData.CompileUnicodeStrings = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("CompileUnicodeStrings");
                }
            }
        }

        public void ResetCompileUnicodeStrings()
        {
            CompileUnicodeStrings = false;
        }

        /// <summary>
        /// The default is false, matching ResetCompileUnicodeStrings, so only true counts as a
        /// change.
        /// </summary>
        public bool ShouldSerializeCompileUnicodeStrings()
        {
            return _isoData.CompileUnicodeStrings.Equals(true);
        }

        [PropertyOrder(203)]
        [Browsable(true)]
        [Category("ISO")]
        [DisplayName("Start Class with Command 17 in c-File")]
        [Description("Start Class with Command 17 in c-File (Automatic transfer object pool to virtual terminal)")]
        [JetAllowResetByProperyGrid(true)]

        public bool AddCommand17ToObjectPool
        {
            get
            {
                return _isoData.AddCommand17ToObjectPool;
            }

            set
            {
                _isoData.AddCommand17ToObjectPool = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("AddCommand17ToObjectPool");
                }
            }
        }

        /// <summary>
        /// The default for this flag is true, the reverse of CompileUnicodeStrings.
        /// </summary>
        public void ResetAddCommand17ToObjectPool()
        {
            AddCommand17ToObjectPool = true;
        }

        /// <summary>
        /// This matches the true default, so only false is reported as a change.
        /// </summary>
        public bool ShouldSerializeAddCommand17ToObjectPool()
        {
            return _isoData.AddCommand17ToObjectPool.Equals(false);
        }


        /// <summary>
        /// Nothing is copied when "PostBuild" is filtered. ProjectPath is stored only as context
        /// for the editor dialog and is never saved back.
        /// </summary>
        public void LoadPostBuildData()
        {
            if (IsPropertyUnfiltered("PostBuild"))
            {
                _postBuildData.PostBuildCommand = _compilerOptions.PostBuildCommand;
                _postBuildData.ProjectPath = _projectPath;
            }
        }

        /// <summary>
        /// Only the command string returns to the options; ProjectPath stays local.
        /// </summary>
        public void SavePostBuildData()
        {
            if (IsPropertyUnfiltered("Languages"))
            {
                _compilerOptions.PostBuildCommand = _postBuildData.PostBuildCommand;         
            }
        }

        /// <summary>
        /// The default file name comes from a resource constant. ShouldSerialize and Reset compare
        /// against it.
        /// </summary>
        private readonly string _visualInterfaceFileNameDefault = ResFile.STX_INTERFACE_FILE;

        /// <summary>
        /// Filtering must come first because LoadPostBuildData asks IsPropertyUnfiltered, which
        /// needs the platform filters in place. STX loading also sets _visualInterfacePathDefault,
        /// which ShouldSerializeVisualInterfacePath and ResetVisualInterfacePath later read.
        /// </summary>
        public void LoadData()
        {
            FilterProperties();
            LoadSTXData();
            LoadISOData();
            LoadStxSData();
            LoadProtectedFilesOrFolderData();
            LoadPostBuildData();
        }

        /// <summary>
        /// Each platform filter adds names independently, so one property may be hidden by more
        /// than one group.
        /// </summary>
        private void FilterProperties()
        {
            FilterSTXProperties();
            FilterISOProperties();
            FilterStxSProperties();
            FilterProtectedFilesAndFoldersData();
        }

        /// <summary>
        /// Most steps only update _compilerOptions. SaveProtectedFilesAndFoldersData also changes
        /// the shared JetFileUtils state and writes the project settings file at once.
        /// </summary>
        public void SaveData()
        {
            SaveSTXData();
            SaveISOData();
            SaveStxSData();
            SaveProtectedFilesAndFoldersData();
            SavePostBuildData();
        }

        /// <summary>
        /// This is set by PropertiesPageCompiler before LoadData. While it is null, setters change
        /// values silently.
        /// </summary>
        [Browsable(false)]
        public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

        /// <summary>
        /// The custom converter and the modal editor show this struct as one grid row. The row text
        /// comes from DisplayText.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        [Editor(typeof(PostBuildCommandUITypeEditor), typeof(UITypeEditor))]
        [PropertiesSupported(false)]
        public struct PostBuildData : IPropertiesDataStruct
        {
            public string PostBuildCommand { get; set; }
            public string ProjectPath { get; set; }
            
            public string DisplayText()
            {
                return PostBuildCommand;
            }
        }

        #region STX 

        /// <summary>
        /// Path.GetDirectoryName returns null for a root or null path. In that case no STX value is
        /// loaded and _visualInterfacePathDefault stays unset.
        /// </summary>
        private void LoadSTXData()
        {
            string projectDir = Path.GetDirectoryName(_projectPath);
            if (projectDir == null)
            {
                return;
            }

            // The trailing backslash makes the default match the form the VisualInterfacePath
            // setter produces. For a project at C:\P\a.prj the default is C:\P\STX\.
            _visualInterfacePathDefault = Path.Combine(projectDir, @"STX\");
            // Loading through the setter normalizes the stored path, so a relative value in the
            // options becomes absolute here.
            VisualInterfacePath = _compilerOptions.Stx.VisualInterfacePath;
            VisualInterfaceFileName = _compilerOptions.Stx.VisualInterfaceFileName;
            HideSoftKeyMasksInRuntime = _compilerOptions.Stx.HideSoftKeyMasksInRuntime;
            PreCompileImages = _compilerOptions.Stx.PreCompileImages;
        }

        /// <summary>
        /// Filter STX project Properties
        /// </summary>
        private void FilterSTXProperties()
        {
            // Non STX-JVER platforms hide the interface path, file name and PreCompileImages. ISO
            // platforms hide HideSoftKeyMasksInRuntime. The two checks are independent.
            if (!PlatformIdentification.IsSTXJVERPlatform(_platformType))
            {
                AddPropertyToFilter("VisualInterfacePath");
                AddPropertyToFilter("VisualInterfaceFileName");
            }

            if (PlatformIdentification.IsISOPlatform(_platformType))
            {
                AddPropertyToFilter("HideSoftKeyMasksInRuntime");
            }

            if (!PlatformIdentification.IsSTXJVERPlatform(_platformType))
            {
                AddPropertyToFilter("PreCompileImages");
            }
        }

        /// <summary>
        /// Values are written back as they stand; the path is already normalized by its setter.
        /// </summary>
        private void SaveSTXData()
        {
            _compilerOptions.Stx.VisualInterfacePath = VisualInterfacePath;
            _compilerOptions.Stx.VisualInterfaceFileName = VisualInterfaceFileName;
            _compilerOptions.Stx.HideSoftKeyMasksInRuntime = HideSoftKeyMasksInRuntime;
            _compilerOptions.Stx.PreCompileImages = PreCompileImages;
        }

        [PropertyOrder(101)]
        [Browsable(true)]
        [Category("STX")]
        [DisplayName("STX Interface")]
        [Description("Name Of STX Interface File")]
        [JetAllowResetByProperyGrid(true)]
        public string VisualInterfaceFileName
        {
            get
            {
                return _stxData.VisualInterfaceFileName;
            }

            set
            {
                _stxData.VisualInterfaceFileName = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("VisualInterfaceFileName");
                }
            }
        }

        /// <summary>
        /// A change is reported whenever the name differs from the resource default,
        /// case-sensitively.
        /// </summary>
        public bool ShouldSerializeVisualInterfaceFileName()
        {
            return !_visualInterfaceFileNameDefault.Equals(_stxData.VisualInterfaceFileName);
        }

        public void ResetVisualInterfaceFileName()
        {
            VisualInterfaceFileName = _visualInterfaceFileNameDefault;
        }

        #region STX properties editable from STX tree

        /// <summary>
        /// This is set only in LoadSTXData. It is the reference for
        /// ShouldSerializeVisualInterfacePath and ResetVisualInterfacePath.
        /// </summary>
        private string _visualInterfacePathDefault;

        [PropertyOrder(102)]
        [Browsable(true)]
        [Category("STX")]
        [DisplayName("STX Interface Directory")]
        [Description("STX Interface Directory")]
        [JetAllowResetByProperyGrid(true)]
        [Editor(typeof(JetFolderNameUITypeEditor), typeof(UITypeEditor))]
        public string VisualInterfacePath
        {
            get
            {
                return _stxData.VisualInterfacePath;
            }

            // A relative value is resolved against the project directory, made absolute, and given
            // a trailing backslash. For project C:\P\a.prj, "STX" becomes C:\P\STX\, which equals
            // the default. When the project path has no directory the assignment is ignored.
            // Path.GetFullPath throws on malformed paths.
            set
            {
                string projectDir = Path.GetDirectoryName(_projectPath);
                if (projectDir == null)
                {
                    return;
                }

                if (!Path.IsPathRooted(value))
                {
                    _stxData.VisualInterfacePath = Path.Combine(projectDir, value);
                }
                else
                {
                    _stxData.VisualInterfacePath = value;
                }

                _stxData.VisualInterfacePath = Path.GetFullPath(_stxData.VisualInterfacePath);
                if (!_stxData.VisualInterfacePath.EndsWith(@"\"))
                {
                    _stxData.VisualInterfacePath = _stxData.VisualInterfacePath + @"\";
                }

                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("STXData.VisualInterfacePath");
                }
            }
        }

        /// <summary>
        /// This compares against the default set by LoadSTXData, so LoadData must have run first.
        /// </summary>
        public bool ShouldSerializeVisualInterfacePath()
        {
            return !_visualInterfacePathDefault.Equals(_stxData.VisualInterfacePath);
        }

        /// <summary>
        /// This writes the field directly, so no normalization runs and no change is notified.
        /// </summary>
        public void ResetVisualInterfacePath()
        {
            _stxData.VisualInterfacePath = _visualInterfacePathDefault;
        }


        [PropertyOrder(103)]
        [Browsable(true)]
        [Category("STX")]
        [DisplayName("Hide Soft Key Masks In Runtime")]
        [Description("Hide Soft Key Masks In Runtime")]
        public bool HideSoftKeyMasksInRuntime
        {
            get
            {
                return _stxData.HideSoftKeyMasksInRuntime;
            }

            set
            {
                _stxData.HideSoftKeyMasksInRuntime = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("STXData.HideSoftKeyMasksInRuntime");
                }
            }
        }

        /// <summary>
        /// The default is true: only false counts as changed, and Reset sets true.
        /// </summary>
        public bool ShouldSerializeHideSoftKeyMasksInRuntime()
        {
            return _stxData.HideSoftKeyMasksInRuntime.Equals(false);
        }

        /// <summary>
        /// This bypasses the setter, so resetting does not notify.
        /// </summary>
        public void ResetHideSoftKeyMasksInRuntime()
        {
            _stxData.HideSoftKeyMasksInRuntime = true;
        }

        [PropertyOrder(104)]
        [Browsable(true)]
        [Category("STX")]
        [DisplayName("PreCompile Images")]
        [Description("Convert images from compiler for each object to appropriate size and transparency")]
        public bool PreCompileImages
        {
            get
            {
                return _stxData.PreCompileImages;
            }

            set
            {
                _stxData.PreCompileImages = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("STXData.PreCompileImages");
                }
            }
        }

        public bool ShouldSerializePreCompileImages()
        {
            return _stxData.PreCompileImages.Equals(false);
        }

        /// <summary>
        /// The default depends on the platform: true on an STX JVER platform, false otherwise. It
        /// bypasses the setter and does not notify.
        /// </summary>
        public void ResetPreCompileImages()
        {
            _stxData.PreCompileImages = PlatformIdentification.IsSTXJVERPlatform(_platformType);
        }

        #endregion

        #endregion STX

        #region Protected Files And Folder

        /// <summary>
        /// Load files and folders who should not be cleared after output clean
        /// </summary>
        private void LoadProtectedFilesOrFolderData()
        {
            // The list comes from shared JetFileUtils state, not from _compilerOptions.
            _protectedFilesAndFoldersData.ProtectedFilesAndFolders 
                = JetFileUtils.ProtectedFilesAndFolders;
        }

        /// <summary>
        /// Filter ProtectedFiles and Folder
        /// </summary>
        private void FilterProtectedFilesAndFoldersData()
        {
            // Do nothing
        }

        /// <summary>
        /// Save files and folders who should not be cleared after output clean
        /// </summary>
        private void SaveProtectedFilesAndFoldersData()
        {
            // The list is stored back to JetFileUtils and then written to the project settings
            // file straight away.
            JetFileUtils.ProtectedFilesAndFolders = _protectedFilesAndFoldersData.ProtectedFilesAndFolders;
            JetFileUtils.SaveProtectedFilesAndFolder(ProtectedFilesAndFoldersType.ProjectSettingsFile);
        }

        [PropertyOrder(301)]
        [Browsable(true)]
        [Category("Protected Files And Folders")]
        [DisplayName("List Of Files And Folders")]
        [Description("Protected Files And Folders will survive the Clean Output command")]
        [JetAllowResetByProperyGrid(true)]
        public ProtectedFilesAndFoldersData ProtectedFilesAndFolders
        {
            get
            {
                return _protectedFilesAndFoldersData;
            }
            // The notification name here carries a "CompilerData." prefix.
            set
            {
                _protectedFilesAndFoldersData = value;
                if (PropertyChangedNotifier != null)
                {
                    PropertyChangedNotifier.OnPropertyChanged("CompilerData.ProtectedFilesAndFolders");
                }
            }
        }

        public bool ShouldSerializeProtectedFilesAndFoldersData()
        {
            return false;
        }

        private ProtectedFilesAndFoldersData _protectedFilesAndFoldersData;

        #endregion
        /// <summary>
        /// The three readonly fields are fixed at construction. The four struct fields hold the
        /// editable copies between LoadData and SaveData.
        /// </summary>
        private readonly PlatformType _platformType;
        private readonly string _projectPath;
        private readonly CompilerOptions _compilerOptions;
        private ISOData _isoData;
        private STXData _stxData;
        private StxSData _stxSData;
        private PostBuildData _postBuildData;
    }

    /// <summary>
    /// This editor is attached to PostBuildData and edits the command through a modal dialog.
    /// </summary>
    public class PostBuildCommandUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal style makes the grid offer a button that opens EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Any other value, or a missing editor service, is returned unchanged, so the grid
            // keeps what it had.
            if (value == null || value.GetType() != typeof(CompilerData.PostBuildData))
            {
                return value;
            }

            var pWindowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            
            if (pWindowsFormsEditorService == null)
            {
                return value;
            }

            // Unboxing gives a local copy of the struct. The grid only sees the change through the
            // copy returned below.
            var data = (CompilerData.PostBuildData)value;

            var dlgDefinePostStepCommand
                = new DlgDefinePostStepCommand(
                Resources.PostBuildCommand, data.ProjectPath, data.PostBuildCommand);

            pWindowsFormsEditorService.ShowDialog(dlgDefinePostStepCommand);

            // The dialog's Command is copied back whatever result the dialog closed with.
            data.PostBuildCommand = dlgDefinePostStepCommand.Command;
            return data;
        }
    }

    #endregion CompilerData class

    #region PropertiesPageCompiler class

    /// <summary>
    /// This is the "Compiler" property page. It links the base class's notifier and control slot to
    /// one CompilerData and its grid.
    /// </summary>
    [ComVisible(false)]
    internal class PropertiesPageCompiler : PropertyPageBase
    {
        private CompilerData _compilerData;
        private UCPropertyPageCompiler _propertyPageCompiler;

        public override string PropertyPageName
        {
            get { return "Compiler"; }
        }

        public PropertiesPageCompiler(PropertiesDotNetParameter sPropertiesDotNetParameter, 
            CompilerOptions compilerOptions)
           : base(sPropertiesDotNetParameter)
        {
            _propertyPageCompiler = new UCPropertyPageCompiler();
            PropertyPageControl = _propertyPageCompiler;
            _compilerData = new CompilerData(compilerOptions, 
                sPropertiesDotNetParameter.PlatformID, sPropertiesDotNetParameter.ProjectPath);
        }

        /// <summary>
        /// The notifier is set before loading, so values copied in during load are reported too.
        /// The grid is bound only after loading, so it shows the loaded values.
        /// </summary>
        public override void LoadData()
        {
            _compilerData.PropertyChangedNotifier = PropertyChangedNotifier;
            _compilerData.LoadData();
            _propertyPageCompiler._propertyGridCompiler.PropGridSetObject(_compilerData);
        }

        public override void SaveData()
        {
            _compilerData.SaveData();
        }

        /// <summary>
        /// No validation happens here; every state is accepted for saving.
        /// </summary>
        public override bool DataIsValid()
        {
            return true;
        }
    }

    /// <summary>
    /// This is a designer-built control holding one property grid that fills it.
    /// </summary>
    [ComVisible(false)]
    internal class UCPropertyPageCompiler : UserControl
    {
        private IContainer components;
        /// <summary>
        /// The field is public so PropertiesPageCompiler can bind data to the grid.
        /// </summary>
        public JVPropertyGridControl _propertyGridCompiler;

        public UCPropertyPageCompiler()
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Only the designer container is disposed here; the base class disposes child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._propertyGridCompiler = new Solnolia.Controls.UserControls.PropertyGrid.JVPropertyGridControl();
            this.SuspendLayout();
            // 
            // _propertyGridCompiler
            // 
            this._propertyGridCompiler.Dock = System.Windows.Forms.DockStyle.Fill;
            this._propertyGridCompiler.Location = new System.Drawing.Point(0, 0);
            this._propertyGridCompiler.Name = "_propertyGridCompiler";
            this._propertyGridCompiler.Size = new System.Drawing.Size(150, 150);
            this._propertyGridCompiler.TabIndex = 0;
            // 
            // UCPropertyPageCompiler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._propertyGridCompiler);
            this.Name = "UCPropertyPageCompiler";
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }

    #endregion PropertiesPageCompiler class
}
