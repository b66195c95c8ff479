/*
 * Defines a COM-visible interface based on IUnknown through which a host passes configuration,
 * mode flags and shutdown state to the environment, reads back branding strings, and triggers a
 * layout reset and a registry version check. Callers bind only through the vtable, not late-bound.
 */
using Solnolia.Common.Contracts.Environment;
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem
{
    [ComVisible(true)]
    [Guid("AB6BA303-32B7-4235-A2D7-1A667DAB12E8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IJVEnvironmentInitialiser
    {
        void SetAppConfig(AppConfig config);
        void SetEnableFilewatching(bool enable);

        string GetCompanyname();
        string GetCompanynameBrandlabel();
        string GetCopyright();
        string GetCopyrightBrandlabel();
        string GetWebUrl();

        bool CheckAndCopyBestRegistryVersion();

        void SetIsShuttingDown();

        void SetDemoVersion(bool isDemo);

        void ResetLayout();

        void SetIsCompilingInvisible(bool isCompilingInvisible);
    }
}
