using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Mvvm.Xpf;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using NotificationPolicy_Impl.Callback;
using NotificationPolicy_Impl.Converter;
using NotificationPolicy_Impl.Models;
using NotificationPolicy_Impl.UiModels;
using NotificationPolicy_Impl.ViewModels;
using NotificationPolicyCompiler_Impl;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using Xunit;

public class NotificationPolicyTests
{
    // The project, its object pool and the compiler's validator, message and image handlers.
    class Host : IJVProjectItem, IObjectPool, IObjectValidator, IImageHandler, IMessageHandler
    {
        public readonly List<int> Errors = new List<int>();
        public string ProjectPath { get; set; }
        public string ItemPath => ProjectPath;
        public bool IsModified { get; set; }
        public IObjectPool ObjectPoolInterface => this;
        public IJVResourceItem SystemResourceInterface => null;
        public IResourceManager ResourceManagerInterface => null;
        public Guid Guid { get; set; }
        public PlatformType Platform { get; set; }
        public List<ITagDBFile> GetTagDBFiles() => null;
        public string GetTagDbHardwareDisplayText(string ns) => null;
        public Guid GetTagDbHardwareGuid(string ns) => Guid.Empty;
        public void NotificationPolicy_ObjectPoolItemReferenceChanged(IObjectPoolItem added, IObjectPoolItem removed) { }
        public IJetLevel GetGuestIJetLevel() => null;
        public IObjectPoolItem GetInterfaceObjectPoolItemById(uint objectId) => objectId == Fill.ObjectId ? Fill : null;
        public IValidatorResult Validate(ValidatorType type, uint objectId) => new Result();
        public IRuntimeTriggerValue ValidateSourceValue(string value) => new Result { Value = value };
        public IValidatorResult ValidateJetLevel(uint level) => new Result();
        public IValidatorResult ValidateResourceId(string resourceId, out int id) { id = 0; return new Result(); }
        public bool CreateResizedCopyOfImage(uint objectId, Size size) => true;
        public void ShowInfo(string message) { }
        public void ShowWarning(int code, params object[] args) => Errors.Add(code);
        public void ShowError(int code, params object[] args) => Errors.Add(code);
    }

    static readonly FillStyle Fill = new FillStyle();

    class FillStyle : IFillStyleItem
    {
        public uint ObjectId => 5;
        public string Name => "NotificationsAlarmWindowFill_5";
        public string TypeName => "FillStyle";
        public event Action Changed;
    }

    class Result : IValidatorResult, IRuntimeTriggerValue
    {
        public int ErrorCode { get; set; }
        public bool Succeeded => ErrorCode == 0;
        public bool IsOPVariable { get; set; }
        public string Value { get; set; }
        public uint BitMask { get; set; }
        public int StructureItemAccessPathRID { get; set; }
    }

    static Host NewProject()
    {
        var dir = Path.Combine(Path.GetTempPath(), "np" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "output"));
        return new Host { ProjectPath = Path.Combine(dir, "Plant.jvp") };
    }

    static VMNotificationItemsService ItemsService(Host host)
    {
        var converter = new ModelUiConverterService(new NotificationModelFactory(), new NotificationItemFactory(),
            new NotificationItemTriggerFactory(), new UiNotificationModelFactory(), new UiNotificationItemFactory(),
            new UiNotificationItemTriggerFactory());
        var callback = new NotificationPolicyCallbackFactory().Create((string id, out string text) => { text = null; return false; }, () => null);
        var service = new VMNotificationItemsService(new VMFileReadWriteService(), host, host, converter, g => { }, v => 0u,
            (uint level, out IJetLevel jetLevel) => { jetLevel = null; return false; }, callback);
        service.ReadNotificationItems();
        return service;
    }

    static IUiNotificationItemTrigger Trigger(string source, string threshold) =>
        new UiNotificationItemTrigger(NotificationTriggerType.Set, source, NotificationTriggerComparer.Equal, threshold, "");

    static void SaveSettings(Host host, Action<INotificationDialogSettings> change = null)
    {
        var service = new VMNotificatonSettingsService(new VMFileReadWriteService(), host, host, (g, b) => { });
        var dialog = service.GetDefaultDialogSettings();
        change?.Invoke(dialog);
        service.SetNotificationSettings(new NotificationSettings(service.GetDefaultGeneralSettings(), dialog));
    }

    static void SaveItems(Host host, params IUiNotificationItemTrigger[] triggers)
    {
        var items = ItemsService(host);
        // The grid adds the row that the view model's new-row command makes.
        var editor = new VMMain(new UiNotificationItemFactory(), (selected, modules, changed) => { });
        editor.SetModel(items.GetNotificationItems());
        foreach (var trigger in triggers)
        {
            var row = new NewRowArgs();
            editor.AddingNewRow(row);
            ((IUiNotificationItem)row.Item).TriggerItems.Add(trigger);
            editor.Items.Add((IUiNotificationItem)row.Item);
        }
        items.SetNotificationItems();
    }

    static bool Compile(Host host) =>
        new NPCompilerFactory().Create(host.ProjectPath, Output(host), host, host, host).Execute();

    static string Output(Host host) => Path.GetDirectoryName(host.ProjectPath) + "\\output\\";

    [Fact]
    public void SettingsAndItemsAreSavedLoadedAndCompiled()
    {
        var host = NewProject();
        SaveSettings(host, dialog => dialog.FillAttribute = Fill);
        SaveItems(host, Trigger("Var1", "1"));

        var settings = new VMNotificatonSettingsService(new VMFileReadWriteService(), host, host, (g, b) => { });
        settings.ReadNotificationSettings();
        Assert.Equal(new Size(400, 200), settings.GetNotificationSettings().DialogSettings.WindowSize);
        Assert.Same(Fill, settings.GetNotificationSettings().DialogSettings.FillAttribute);
        Assert.Equal(207, settings.GetNotificationSettings().GeneralSettings.ColorAlarms.Red);
        var loaded = ItemsService(host).GetNotificationItems().Items.Single();
        Assert.Equal("NewNotification1", loaded.Name);
        Assert.Equal(NotificationTriggerComparer.Equal, loaded.TriggerItems.Single().Comparer);
        Assert.Equal("Var1", loaded.TriggerItems.Single().SourceVariable);

        Assert.True(Compile(host));
        Assert.Empty(host.Errors);
        Assert.Contains("<FontSizeScaleFactor>100<", File.ReadAllText(Output(host) + "Notifications.xml"));
        Assert.Contains("<Value>Var1</Value>", File.ReadAllText(Output(host) + "Plant.jnp"));
    }

    [Fact]
    public void InvalidSettingsAndItemsAreReportedAndNotWritten()
    {
        var noSettings = NewProject();
        SaveItems(noSettings, Trigger("Var1", "1"));
        Assert.False(Compile(noSettings));
        Assert.Equal(new[] { 5010, 5025 }, noSettings.Errors);

        var host = NewProject();
        SaveSettings(host, dialog => { dialog.WindowSize = Size.Empty; dialog.FontSizeScaleFactor = 0; dialog.IconSize = new Size(3000, 75); });
        SaveItems(host, Trigger("", "1"), Trigger("Var1", " "));
        Assert.False(Compile(host));
        Assert.Equal(new[] { 5002, 5006, 5016, 5021, 5022 }, host.Errors);
        Assert.False(File.Exists(Output(host) + "Notifications.xml"));
        Assert.False(File.Exists(Output(host) + "Plant.jnp"));
    }

    [Fact]
    public void ItemsFileHeldOpenIsReadAndAFailedSaveIsReported()
    {
        var host = NewProject();
        SaveItems(host, Trigger("Var1", "1"));
        using (new FileStream(Path.ChangeExtension(host.ProjectPath, ".jnp"), FileMode.Open, FileAccess.Read))
        {
            var items = ItemsService(host);
            Assert.Equal("Var1", items.GetNotificationItems().Items.Single().TriggerItems.Single().SourceVariable);
            Assert.Throws<IOException>(() => items.SetNotificationItems());
        }
    }

    [Fact]
    public void TruncatedItemsFileIsNotOverwrittenOnSave()
    {
        var host = NewProject();
        SaveItems(host, Trigger("Var1", "1"));
        var file = Path.ChangeExtension(host.ProjectPath, ".jnp");
        var truncated = File.ReadAllText(file).Substring(0, 200);
        File.WriteAllText(file, truncated);

        var items = ItemsService(host);
        Assert.Empty(items.GetNotificationItems().Items);
        Assert.Throws<IOException>(() => items.SetNotificationItems());
        Assert.Equal(truncated, File.ReadAllText(file));
    }
}
