/*
 * Two parallel build-configuration enums. AppConfig is COM-visible with a fixed Guid.
 * EnumAppConfig repeats its nine names in the same order, so shared names keep the same integer
 * values, and then adds two more.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Environment
{
    [ComVisible( true )]
    [Guid( "45CC278E-0467-4A72-A758-CE6DB430F378" )]
    public enum AppConfig
    {
        /// <summary>
        /// Default value 0, which is what an unset field of this type holds.
        /// </summary>
        unknown,
        JVSDebug,
        JVSRelease,
        ISODebug,
        ISORelease,
        BviewDebug,
        BviewRelease,
        VeltanixDebug,
        VeltanixRelease,
    }

    public enum EnumAppConfig
    {
        unknown,
        JVSDebug,
        JVSRelease,
        ISODebug,
        ISORelease,
        BviewDebug,
        BviewRelease,
        VeltanixDebug,
        VeltanixRelease,
        /// <summary>
        /// UnitTest and Admin follow the shared names, as 9 and 10, and have no counterpart in
        /// AppConfig.
        /// </summary>
        UnitTest,
        Admin
    }
}
