/*
 * Exposes a project's notification settings as properties for a property grid, in a General and an
 * Alarm Window category. LoadData must run first: it takes the settings service from the project
 * or builds one, and keeps the object returned by CreateDeepCopy as the working settings. It then
 * sets the default values and builds the three style lists from the object pool. Each settings
 * property reads and writes that working object, and the ShouldSerialize and Reset pairs compare
 * against the defaults or restore them. SaveData hands the working object back to the service, so
 * grid edits stay in it until then.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.ViewModels;
using NotificationPolicy_Impl.ViewModels;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Notifications
{
    [ComVisible(false)]
    [TypeConverter(typeof(PropertySorter))]
    class NotificationsData : PropertyFilter, IJetTypeListConverterConformable
    {
        /// <summary>
        /// Project whose NotificationSettingsService is used; it is stored by the constructor and
        /// read in LoadData.
        /// </summary>
        private readonly JVProjectItem m_project;
        /// <summary>
        /// Object pool that LoadStylesByType builds the fill, line and font style lists from.
        /// </summary>
        private readonly ObjectPool m_pool;

        /// <summary>
        /// Settings service, null until LoadData runs; SaveData writes through it, so SaveData
        /// depends on LoadData having been called first.
        /// </summary>
        IVMNotificationSettingsService _propertiesService;
        
        /// <summary>
        /// Working settings that every settings property reads and writes; it is null until
        /// LoadData, so the grid must not be given this object before then.
        /// </summary>
        INotificationSettings _notificationsSettings;
        
        /// <summary>
        /// Choice lists for the three style properties, rebuilt on each LoadAlarmWindowData call
        /// and handed out by GetValuesCollection.
        /// </summary>
        public TypeConverter.StandardValuesCollection _fillAttributesObjCollection;
        public TypeConverter.StandardValuesCollection _lineAttributesObjCollection;
        public TypeConverter.StandardValuesCollection _fontAttributesObjCollection;

        /// <summary>
        /// Alarm Window defaults used by the ShouldSerialize and Reset pairs; they are set in
        /// LoadAlarmWindowData, not read from the stored settings.
        /// </summary>
        private Size DefaultWindowSize { get; set; }


        private uint DefaultFontSizeScaleFactor { get; set; }


        private uint DefaultCornerDiameter { get; set; }


        /// <summary>
        /// Called from LoadData after the working settings are assigned; it sets the defaults and
        /// then rebuilds the style lists from the pool.
        /// </summary>
        private void LoadAlarmWindowData()
        {
            DefaultWindowSize = new Size(400, 200);



            DefaultFontSizeScaleFactor = 100;



            DefaultCornerDiameter = 0;

            LoadStylesByType(NativeObjectType.eFillStyle, out _fillAttributesObjCollection);
            LoadStylesByType(NativeObjectType.eLineStyle, out _lineAttributesObjCollection);
            LoadStylesByType(NativeObjectType.eFontStyle, out _fontAttributesObjCollection);

        }

        /// <summary>
        /// Wraps each pool item of the given type in a UiObjectPoolItem and stores the list as
        /// standard values; if the pool has no items of that type, the collection is empty.
        /// </summary>
        private void LoadStylesByType(NativeObjectType type, out TypeConverter.StandardValuesCollection outputCollection)
        {
            var styleItems = m_pool.GetAllOfType(type).Select((item, index) => new UiObjectPoolItem(item)).ToList();

            outputCollection = new TypeConverter.StandardValuesCollection(new Collection<UiObjectPoolItem>(styleItems));
        }

        /// <summary>
        /// Maps the list names given in the PropertyJetTypeList attributes of FillAttribute,
        /// LineAttribute and FontAttribute to their collections; a name must match exactly, and any
        /// other name gives null.
        /// </summary>
        public TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            switch (strName)
            {

                case "FillAttributeObjectsColl":
                    return _fillAttributesObjCollection;
                case "LineAttributeObjectsColl":
                    return _lineAttributesObjCollection;
                case "FontAttributeObjectsColl":
                    return _fontAttributesObjCollection;
            }

            return null;


        }

        /// <summary>
        /// The Alarm Window setters notify on every set, even when the value is unchanged, unlike
        /// the General setters further down.
        /// </summary>
        [PropertyOrder(101)]
        [JetAllowResetByProperyGrid(true)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("Alarm Window Size (px)")]
        [Description("Size of the Alarm Window in pixels")]
        public Size DialogWindowSize
        {
            get
            {
                return _notificationsSettings.DialogSettings.WindowSize;
            }
            set
            {
                _notificationsSettings.DialogSettings.WindowSize = value;
                // Reflection gives the setter's method name, here set_DialogWindowSize, and
                // Substring(4) removes the four-character set_ prefix, so the notifier receives
                // DialogWindowSize; the same line works in every setter of this class.
                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
            }
        }
        /// <summary>
        /// Following the component model convention, the property grid calls ShouldSerializeX to
        /// mark values that differ from the default and ResetX for its Reset command; a size of 500
        /// x 200 differs from 400 x 200, so this returns true.
        /// </summary>
        public bool ShouldSerializeDialogWindowSize()
        {
            return !DefaultWindowSize.Equals(_notificationsSettings.DialogSettings.WindowSize);
        }

        /// <summary>
        /// Writes the default straight into the settings instead of through the property setter, so
        /// no change notification is raised.
        /// </summary>
        public void ResetDialogWindowSize()
        {
            _notificationsSettings.DialogSettings.WindowSize = DefaultWindowSize;
        }


        [PropertyOrder(102)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("FillAttribute")]
        [Description("FillAttribute of the Alarm Window")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [ObjectPoolItemSelectableList(true, "ProjectGuid")]
        [PropertyJetTypeList("FillAttributeObjectsColl", true)]
        public UiObjectPoolItem FillAttribute
        {
            get
            {
                // Each read builds a new wrapper around the stored item; a null item shows as
                // empty text through UiObjectPoolItem.ToString.
                return new UiObjectPoolItem(_notificationsSettings.DialogSettings.FillAttribute);
            }
            set
            {

                 // The as cast stores null when the chosen pool item is not an IFillStyleItem; the
                 // line and font setters below do the same with their own interfaces.
                 _notificationsSettings.DialogSettings.FillAttribute = value.ObjectPoolItem as IFillStyleItem;

                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                return;
            }
        }
        /// <summary>
        /// Always false, so the grid never marks the chosen style as changed; none of the three
        /// style properties has a default value here.
        /// </summary>
        public bool ShouldSerializeFillAttribute()
        {
            return false;
        }


        [PropertyOrder(103)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("LineAttribute")]
        [Description("LineAttribute of the Alarm Window")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [ObjectPoolItemSelectableList(true, "ProjectGuid")]
        [PropertyJetTypeList("LineAttributeObjectsColl", true)]
        public UiObjectPoolItem LineAttribute
        {
            get
            {
                return new UiObjectPoolItem(_notificationsSettings.DialogSettings.LineAttribute);
            }
            set
            {

                _notificationsSettings.DialogSettings.LineAttribute = value.ObjectPoolItem as ILineStyleItem;

                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                return;
            }
        }
        public bool ShouldSerializeLineAttribute()
        {
            return false;
        }

        [PropertyOrder(104)]
        [JetAllowResetByProperyGrid(true)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("FontAttribute")]
        [Description("FontAttribute of the Alarm Window")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [ObjectPoolItemSelectableList(true, "ProjectGuid")]
        [PropertyJetTypeList("FontAttributeObjectsColl", true)]
        public UiObjectPoolItem FontAttribute
        {
            get
            {
                return new UiObjectPoolItem(_notificationsSettings.DialogSettings.FontAttribute);
            }
            set
            {

                _notificationsSettings.DialogSettings.FontAttribute = value.ObjectPoolItem as IFontItem;

                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                return;
            }
        }
        public bool ShouldSerializeFontAttribute()
        {

            return false;
        }


        /// <summary>
        /// Percentage value; because the default is 100, a value such as 120 makes
        /// ShouldSerializeDialogFontSizeScaleFactor return true.
        /// </summary>
        [PropertyOrder(105)]
        [JetAllowResetByProperyGrid(true)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("Font Size Scale Factor (%)")]
        [Description("Font Size Scaling of the fonts from the Alarm Window in percent.")]
        public uint DialogFontSizeScaleFactor
        {
            get
            {
                return _notificationsSettings.DialogSettings.FontSizeScaleFactor;
            }
            set
            {
                _notificationsSettings.DialogSettings.FontSizeScaleFactor = value;
                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
            }
        }
        public bool ShouldSerializeDialogFontSizeScaleFactor()
        {
            return !DefaultFontSizeScaleFactor.Equals(_notificationsSettings.DialogSettings.FontSizeScaleFactor);
        }
        public void ResetDialogFontSizeScaleFactor()
        {
            _notificationsSettings.DialogSettings.FontSizeScaleFactor = DefaultFontSizeScaleFactor;
        }


        /// <summary>
        /// The default is 0, so any non-zero diameter counts as changed from the default.
        /// </summary>
        [PropertyOrder(106)]
        [JetAllowResetByProperyGrid(true)]
        [Browsable(true)]
        [Category("Alarm Window")]
        [DisplayName("Corner Diameter (px)")]
        [Description("Diameter of the corner from the Alarm Window in pixels.")]
        public uint DialogCornerDiameter
        {
            get
            {
                return _notificationsSettings.DialogSettings.CornerDiameter;
            }
            set
            {
                _notificationsSettings.DialogSettings.CornerDiameter = value;
                if (PropertyChangedNotifier != null)
                    PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
            }
        }
        public bool ShouldSerializeDialogCornerDiameter()
        {
            return !DefaultCornerDiameter.Equals(_notificationsSettings.DialogSettings.CornerDiameter);
        }
        public void ResetDialogCornerDiameter()
        {
            _notificationsSettings.DialogSettings.CornerDiameter = DefaultCornerDiameter;
        }
        /// <summary>
        /// Hidden from the grid; the ObjectPoolItemSelectableList attributes name it, and SaveData
        /// passes it when it updates the notification items.
        /// </summary>
        [Browsable(false)]
        public Guid ProjectGuid { get; private set; }

        #region IJetTypeListConverterConformable Members


        /// <summary>
        /// Only stores its arguments and reads the project GUID from the pool; the settings are not
        /// loaded until LoadData, so the grid cannot use the object before that call.
        /// </summary>
        public NotificationsData(JVProjectItem project, ObjectPool objectPool)
        {
            m_project = project;
            m_pool = objectPool;

            ProjectGuid = objectPool.GetProjectGuid();
        }

        /// <summary>
        /// The order matters: the working settings must be assigned before LoadGeneralData, which
        /// reads LogFileEnabled from them, and both loaders must run before the grid reads any
        /// property.
        /// </summary>
        public void LoadData()
        {
            _propertiesService = m_project.NotificationSettingsService;
            // Only the notification policy view gives the project its service; without it the
            // settings file is read through one made here, as the controller does for a new project.
            if (_propertiesService == null)
            {
                _propertiesService = new VMNotificatonSettingsService(new VMFileReadWriteService(), m_project, m_project.ObjectPoolInterface, (guid, readOnly) => { });
                _propertiesService.ReadNotificationSettings();
            }

            // Grid edits go to this returned object; the service receives it only through
            // SetNotificationSettings in SaveData.
            _notificationsSettings = _propertiesService.GetNotificationSettings().CreateDeepCopy();

            LoadGeneralData();
            LoadAlarmWindowData();


        }

        /// <summary>
        /// Returns the working settings to the service, then passes the negated LogFileEnabled,
        /// which is true when logging is off, for the project's notification items.
        /// </summary>
        public void SaveData()
        {
            _propertiesService.SetNotificationSettings(_notificationsSettings);

            // Runs after SetNotificationSettings, so this call sees the same LogFileEnabled flag
            // that was just stored.
            _propertiesService.NotificationItemsSetReadOnlyAttributeEnableLogEntry(ProjectGuid,
                !_notificationsSettings.GeneralSettings.LogFileEnabled);

        }

        /// <summary>
        /// PropertiesNotifications sets this before it calls LoadData; every setter checks it for
        /// null, so edits still apply without a notifier.
        /// </summary>
        [Browsable(false)]
        public PropertyChangedNotifier PropertyChangedNotifier { get; set; }
        #endregion

        #region General Settings

        /// <summary>
        /// General defaults, assigned in LoadGeneralData and compared by the ShouldSerialize
        /// methods below; after escape processing, DefaultLogFileName holds
        /// \systems\NotificationLog.csv with single backslashes.
        /// </summary>
        private bool DefaultLogFileEnabled { get; set; }


        private string DefaultLogFileName { get; set; }

        
        private int DefaultLogFileDeleteTime { get; set; }


        private JetColor DefaultColorAlarms { get; set; }

        private JetColor DefaultColorWarnings { get; set; }

        private JetColor DefaultColorInformations { get; set; }
        private void LoadGeneralData()
        {
            DefaultLogFileEnabled = true;

            DefaultLogFileName = "\\systems\\NotificationLog.csv";

            DefaultLogFileDeleteTime = 30;

            DefaultColorAlarms = new JetColor(207, 042, 039);

            DefaultColorWarnings = new JetColor(191, 144, 000);

            DefaultColorInformations = new JetColor(204, 204, 204);

            // Passes true as the read-only flag for the file name and the delete time when the
            // stored settings have logging off; the LogFileEnabled setter updates the same two
            // flags later.
            PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "LogFileName", !_notificationsSettings.GeneralSettings.LogFileEnabled);
            PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "LogFileDeleteTime", !_notificationsSettings.GeneralSettings.LogFileEnabled);
        }

        [PropertyOrder(1)]
        [Browsable(true)]
        [DefaultValue(true)]
        [JetAllowResetByProperyGrid(true)]
        [Category("General")]
        [DisplayName("Save Messages to logfile")]
        [Description("The Messages from all marked notifications are saved in the logfile. Notifications can be checked in their properties.")]
        public bool LogFileEnabled
        {
            get
            {
                return _notificationsSettings.GeneralSettings.LogFileEnabled;
            }
            set
            {
                // The read-only flags are refreshed before the equality check, so this also
                // happens when the value is unchanged; only an actual change is stored and
                // notified.
                PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "LogFileName", !value);
                PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "LogFileDeleteTime", !value);

                if (_notificationsSettings.GeneralSettings.LogFileEnabled != value)
                {
                    _notificationsSettings.GeneralSettings.LogFileEnabled = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeLogFileEnabled()
        {
            return !DefaultLogFileEnabled.Equals(_notificationsSettings.GeneralSettings.LogFileEnabled);
        }
        public void ResetLogFileEnabled()
        {
            _notificationsSettings.GeneralSettings.LogFileEnabled = DefaultLogFileEnabled;
        }

        /// <summary>
        /// The attribute declares this property read-only; LoadGeneralData and the LogFileEnabled
        /// setter change that flag at run time through PropertyAttributeSetter.
        /// </summary>
        [PropertyOrder(2)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [ReadOnly(true)]
        [Category("General")]
        [DisplayName("Logfile name")]
        [Description("Name of the logfile. The file name is automatically prefixed with the timestamp.")]
        public string LogFileName
        {
            get
            {
                return _notificationsSettings.GeneralSettings.LogFileName;
            }
            set
            {

                // The string comparison is ordinal, so a change only in letter case still counts
                // as a change and raises a notification.
                if (_notificationsSettings.GeneralSettings.LogFileName != value)
                {
                    _notificationsSettings.GeneralSettings.LogFileName = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeLogFileName()
        {
            return !DefaultLogFileName.Equals(_notificationsSettings.GeneralSettings.LogFileName);
        }
        public void ResetLogFileName()
        {
            _notificationsSettings.GeneralSettings.LogFileName = DefaultLogFileName;
        }


        /// <summary>
        /// Counts days, as the description says; the default is 30, so a value such as 14 makes
        /// ShouldSerializeLogFileDeleteTime return true.
        /// </summary>
        [PropertyOrder(3)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [ReadOnly(true)]
        [Category("General")]
        [DisplayName("Days until a new logfile")]
        [Description("After these days, a new logfile is created with the current timestamp")]
        public int LogFileDeleteTime
        {
            get
            {
                return _notificationsSettings.GeneralSettings.LogFileDeleteTime;
            }
            set
            {
                if (_notificationsSettings.GeneralSettings.LogFileDeleteTime != value)
                {
                    _notificationsSettings.GeneralSettings.LogFileDeleteTime = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeLogFileDeleteTime()
        {
            return !DefaultLogFileDeleteTime.Equals(_notificationsSettings.GeneralSettings.LogFileDeleteTime);
        }
        public void ResetLogFileDeleteTime()
        {
            _notificationsSettings.GeneralSettings.LogFileDeleteTime = DefaultLogFileDeleteTime;
        }


        /// <summary>
        /// The three color properties use the Jet color editor and converter; their ShouldSerialize
        /// methods compare against the defaults from LoadGeneralData through JetColor.Equals.
        /// </summary>
        [PropertyOrder(4)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [Category("General")]
        [DisplayName("Color for alarms")]
        [Description("Color for alarms in the control")]
        [Editor(typeof(JetStandardColorUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(JetColorConverter))]
        public JetColor ColorAlarms
        {
            get
            {
                return _notificationsSettings.GeneralSettings.ColorAlarms;
            }
            set
            {
                if (_notificationsSettings.GeneralSettings.ColorAlarms != value)
                {
                    _notificationsSettings.GeneralSettings.ColorAlarms = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeColorAlarms()
        {
            return !DefaultColorAlarms.Equals(_notificationsSettings.GeneralSettings.ColorAlarms);
        }
        public void ResetColorAlarms()
        {
            _notificationsSettings.GeneralSettings.ColorAlarms = DefaultColorAlarms;
        }


        [PropertyOrder(5)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [Category("General")]
        [DisplayName("Color for warnings")]
        [Description("Color for warnings in the control")]
        [Editor(typeof(JetStandardColorUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(JetColorConverter))]
        public JetColor ColorWarnings
        {
            get
            {
                return _notificationsSettings.GeneralSettings.ColorWarnings;
            }
            set
            {
                if (_notificationsSettings.GeneralSettings.ColorWarnings != value)
                {
                    _notificationsSettings.GeneralSettings.ColorWarnings = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeColorWarnings()
        {
            return !DefaultColorWarnings.Equals(_notificationsSettings.GeneralSettings.ColorWarnings);
        }
        public void ResetColorWarnings()
        {
            _notificationsSettings.GeneralSettings.ColorWarnings = DefaultColorWarnings;
        }


        [PropertyOrder(6)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [Category("General")]
        [DisplayName("Color for informations")]
        [Description("Color for informations in the control")]
        [Editor(typeof(JetStandardColorUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(JetColorConverter))]
        public JetColor ColorInformations
        {
            get
            {
                return _notificationsSettings.GeneralSettings.ColorInformations;
            }
            set
            {
                if (_notificationsSettings.GeneralSettings.ColorInformations != value)
                {
                    _notificationsSettings.GeneralSettings.ColorInformations = value;

                    if (PropertyChangedNotifier != null)
                        PropertyChangedNotifier.OnPropertyChanged(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public bool ShouldSerializeColorInformations()
        {
            return !DefaultColorInformations.Equals(_notificationsSettings.GeneralSettings.ColorInformations);
        }
        public void ResetColorInformations()
        {
            _notificationsSettings.GeneralSettings.ColorInformations = DefaultColorInformations;
        }

        #endregion
    }

    #region Helper Classes
    /// <summary>
    /// Wraps a pool item so the grid can list it as a choice and show it as text; the wrapped item
    /// may be null.
    /// </summary>
    class UiObjectPoolItem
    {
        public IObjectPoolItem ObjectPoolItem { get; private set; }

        public UiObjectPoolItem(IObjectPoolItem objectPoolItem)
        {
            ObjectPoolItem = objectPoolItem;
        }

        /// <summary>
        /// Display text for the grid: an item with ObjectId 12 and Name Border gives "12 - Border",
        /// and a null item gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (ObjectPoolItem != null)
            {
                return ObjectPoolItem.ObjectId + " - " + ObjectPoolItem.Name;
            }

            return string.Empty;
        }
    }
    #endregion
}
