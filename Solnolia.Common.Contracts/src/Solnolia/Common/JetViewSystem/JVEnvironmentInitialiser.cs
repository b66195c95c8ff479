/*
 * Lets COM clients configure the process-wide JVEnvironment through IJVEnvironmentInitialiser, and
 * supplies fixed branding strings. Setters write static JVEnvironment state, so a change is seen
 * by every user of that class.
 */
using Solnolia.Common.Contracts.Environment;
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach these members only through the
    /// IJVEnvironmentInitialiser interface, not through a generated class interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("627F7348-D62E-4BFD-B413-3C60EE66B13F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JVEnvironmentInitialiser : IJVEnvironmentInitialiser
    {
        public void SetAppConfig(AppConfig config)
        {
            // The enum cast keeps the numeric value, so AppConfig and EnumAppConfig must keep
            // matching values for each member.
            JVEnvironment.AppConfig = (EnumAppConfig)config;
        }
        public void SetEnableFilewatching(bool enable)
        {
            //void is unused, need to be compatible to JXIDE
        }
        public string GetCompanyname()
        {
            return "Northwind Controls Ltd, Germany";
        }
        /// <summary>
        /// The brand-label getters return the same text as the plain getters.
        /// </summary>
        public string GetCompanynameBrandlabel()
        {
            return "Northwind Controls Ltd, Germany";
        }
        public string GetCopyright()
        {
            return "Copyright (c) 2026, Northwind Controls Ltd";
        }
        public string GetCopyrightBrandlabel()
        {
            return "Copyright (c) 2026, Northwind Controls Ltd";
        }
        public string GetWebUrl()
        {
            return "www.northwind-controls.example";
        }
        /// <summary>
        /// Returns the result that JVEnvironment reports.
        /// </summary>
        public bool CheckAndCopyBestRegistryVersion()
        {
            return JVEnvironment.CheckAndCopyBestRegistryVersion();
        }
        public void SetIsShuttingDown()
        {
            JVEnvironment.SetIsShuttingDown();
        }
        public void SetDemoVersion(bool isDemo)
        {
            JVEnvironment.IsDemo = isDemo;
        }
        public void ResetLayout()
        {
            JVEnvironment.ResetLayout();
        }
        public void SetIsCompilingInvisible(bool isCompilingInvisible)
        {
            JVEnvironment.IsCompilingInvisible = isCompilingInvisible;
        }
    }
}
