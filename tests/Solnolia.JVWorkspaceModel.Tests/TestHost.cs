/*
 * Builds, once per test run, a small installation folder of templates under a unique temporary
 * root, a native component factory and one shared Model. The Model's COM sink is a transparent
 * proxy of this class. Every sink call arrives in Invoke, which answers the few methods the tests
 * rely on and gives every other call a default result. Build and deployment output goes into two
 * static lists that tests read and clear under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JVWorkspaceModel.Tests
{
    /// <summary>
    /// Does the host's part for the tests: a small installation folder with the templates the model
    /// reads, the native component factory (stand-in), the Model and its sink. The sink answers the
    /// calls the load/save paths make and keeps what is written to the build window.
    /// </summary>
    internal unsafe sealed class TestHost : RealProxy
    {
        /// <summary>
        /// The GUID suffix keeps repeated runs from sharing files; every folder the tests make goes
        /// under this root.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "jvwm-tests-" + Guid.NewGuid().ToString("N"));
        // An installation under ...\JetView\bin\ is its own root (JetFileUtils.JVGetPath).
        public static readonly string Install = Path.Combine(Root, "JetView", "bin", "Install");
        /// <summary>
        /// Both lists are filled from sink calls on whatever thread makes them. Reads and writes go
        /// through the BuildMessages lock.
        /// </summary>
        public static readonly List<string> BuildMessages = new List<string>();
        public static readonly List<string> DeploymentMessages = new List<string>();
        public static readonly Model Model;
        /// <summary>
        /// The factory is held as a raw pointer, which is why the class is unsafe. It is kept so
        /// that Invoke can reach the object pool manager.
        /// </summary>
        private static readonly INativeComponentFactory* NativeFactory;

        public const int Platform = 12; // JVERSTXPC: an STX JVER platform (runtime ids, alarm service)
        public const int IsoPlatform = 23; // JVERSTXISO: an ISO platform (hardware resource)

        /// <summary>
        /// The static constructor runs before any member is used, so the templates exist and the
        /// Model is initialized before a test touches TestHost.Model.
        /// </summary>
        static TestHost()
        {
            Write(@"Templates/Platforms/Platform.xml", "<JetView-Configuration PlatformID=\"12\"><General><Feature Name=\"OpcUaClient\" Enabled=\"1\"/></General><Deployment><TargetType Value=\"FTP\"/></Deployment></JetView-Configuration>");
            // The display template supports both platform ids, 12 and 23, and is marked as the
            // default for 12.
            Write(@"Templates/Devices/Test/Display.xml", "<JVS-ISO-Device-Manager><ISO-Device Name=\"TestDisplay\" DisplayName=\"Test display\"><SupportedPlatforms><Platform PlatformID=\"12\" Default=\"1\"/><Platform PlatformID=\"23\"/></SupportedPlatforms><Deployment SystemRoot=\"C:\" DefaultFolder=\"\\Projects\\\"/></ISO-Device></JVS-ISO-Device-Manager>");
            Write(@"Templates/Platforms/Iso.xml", "<JetView-Configuration PlatformID=\"23\"><Deployment><TargetType Value=\"FTP\"/></Deployment></JetView-Configuration>");
            Write(@"Templates/Resources/Hardware.jrc", "<JVResource ResourceFileType=\"Hardware Resource\"><Languages><Language Name=\"English\" Code=\"en\" Default=\"True\"/></Languages><ISODevices/><Resources/></JVResource>");
            Write(@"Templates/JVER/JVER.xml", "<JVER><Components ScrollbarSizeInPercent=\"100\"/></JVER>");
            Write(@"Templates/JVER/JVER.jrc", "<JVResource ResourceFileType=\"System Resource\"><Languages/><Resources/></JVResource>");
            Write(@"Templates/JVER/JVERDeviceCE.xml", "<JVERDevice/>");
            Write(@"Templates/UserOptions/UserOptions.jpuo", "<ProjectUserOptions><PropertySheet Name=\"Deployment\"/></ProjectUserOptions>");
            Write(@"Templates/Languages/IsoLanguages.xml", "<Languages><Language Name=\"English\" Code=\"en\"/><Language Name=\"German\" Code=\"de\"/><Language Name=\"French\" Code=\"fr\"/></Languages>");
            Write(@"Templates/Languages/UserLanguages.xml", "<Languages/>");
            // The send port has the text default as its value and a separate numeric Default. The
            // hardware test reads that Default back through ShowDefaultValueInProperties.
            Write(@"Templates/CommServices/Jet/JetIP.xml", "<JetView-Communication-Service><Service>"
                + "<Property Name=\"Type\" DISPID=\"ID_TYPE\"><Value>Jet32IP</Value></Property>"
                + "<Property Name=\"Interface\" DISPID=\"ID_INTERFACE_TYP\"><Value>3</Value></Property>"
                + "<Property Name=\"IP address\" DISPID=\"ID_IPADDRESS\" ValueType=\"IPADDRESS\"><Value>192.168.10.1</Value></Property>"
                + "<Property Name=\"Port send\" DISPID=\"ID_PORT_NUMBER_SEND\"><Value>default</Value><Default>50000</Default></Property>"
                + "</Service></JetView-Communication-Service>");
            // The module file name points inside Install, so any path the model derives from the
            // executable resolves to these templates.
            JVSpecialFolder.TestFakeModuleFileName = Path.Combine(Install, "Test.exe");
            // post-build commands run through "cmd /C": the stand-in in stubs/cmd
            string bin = Path.GetDirectoryName(typeof(TestHost).Assembly.Location);
            // The folder is prepended, so the cmd found there comes before the system one; the
            // path climbs five levels up from the test assembly's folder.
            System.Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(bin, "../../../../../stubs/cmd")) + Path.PathSeparator + System.Environment.GetEnvironmentVariable("PATH"));

            // The native factory is registered with ComponentFactory before the Model is built and
            // initialized.
            NativeFactory = INativeComponentFactory.Create(IntPtr.Zero);
            ComponentFactory.CreateJetComponentFactory(NativeFactory);

            Model = new Model();
            Model.Initialize();
            // The proxy is exposed as IUnknown and set as the Model's sink; from then on, sink
            // calls land in Invoke.
            Model.SetComSink(Marshal.GetIUnknownForObject(new TestHost().GetTransparentProxy()));
        }

        private static void Write(string relativePath, string content)
        {
            var path = Path.Combine(Install, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public static string NewFolder()
        {
            var folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// The proxied type is the sink interface, so every method of that interface is routed to
        /// Invoke.
        /// </summary>
        private TestHost()
            : base(typeof(IJVWorkspaceModelSinkCOM))
        {
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            object result = null;
            // Calls are matched by method name only, so the names must match the interface
            // exactly, spelling included.
            switch (call.MethodName)
            {
                case "OnCreateNewObjectPool":
                    // the host creates the new project's native pool
                    var guid = (Guid)call.Args[0];
                    // The native pool is keyed by the GUID string and placed at the project's item
                    // path, so the Model must already know the project.
                    NativeFactory->GetObjectPoolManager()->CreateObjectPool(guid.ToString(), Model.GetProjectFromGuid(guid).ItemPath);
                    result = true;
                    break;
                case "GetUserLanguagesTemplateDefaultLoaction":
                    result = Path.Combine(Install, "Templates", "Languages");
                    break;
                case "WriteToBuildMessageWindow":
                    lock (BuildMessages)
                        BuildMessages.Add((string)call.Args[0]);
                    break;
                case "WriteToDeploymentMessageWindow":
                    // Deployment messages take the same BuildMessages lock, which is the lock the
                    // tests' Messages helper takes.
                    lock (BuildMessages)
                        DeploymentMessages.Add((string)call.Args[0]);
                    break;
                case "OnSaveObjectPoolAndMasks":
                    result = true;
                    break;
            }

            var method = (System.Reflection.MethodInfo)call.MethodBase;
            // Unhandled calls that return a value type get that type's default, such as false or
            // 0, because a null result cannot stand in for a value type. Reference types and void
            // get null.
            if (result == null && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                result = Activator.CreateInstance(method.ReturnType);
            // The arguments are cloned and passed back as out arguments, so ref and out parameters
            // come back with their input values.
            var outArgs = (object[])call.Args.Clone();
            return new ReturnMessage(result, outArgs, outArgs.Length, call.LogicalCallContext, call);
        }
    }
}
