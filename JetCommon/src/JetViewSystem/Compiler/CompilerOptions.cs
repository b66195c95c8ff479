/*
 * Holds compiler settings: a post-build command and three nested groups of flags. The constructor
 * creates each group once and exposes it through a readonly field, so a group object can't be
 * replaced but its members stay writable.
 */
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.Compiler
{
	public class CompilerOptions
	{
        public string PostBuildCommand { get; set; }

        public class StxData
		{
			public string VisualInterfaceFileName;
			public string VisualInterfacePath;
			public bool HideSoftKeyMasksInRuntime = false;
			public bool PreCompileImages;
		}
		public class ISOData
		{
			public bool CompileUnicodeStrings;
			public bool AddCommand17ToObjectPool;
			public ISOData()
			{
				CompileUnicodeStrings = false;
				// This flag is on by default while Unicode string compilation is off.
				AddCommand17ToObjectPool = true;
			}
		}
		public class StxSData
		{
			public StxSData()
			{
				UseDejaVuSansMono = false;
			}
			public bool UseDejaVuSansMono
			{ get; set; }
		}
		public readonly ISOData ISO;

		public readonly StxData Stx;

		public readonly StxSData StxS;

		public CompilerOptions()
		{
			ISO = new ISOData();
			Stx = new StxData();
			StxS = new StxSData();
            // An empty string rather than null, so readers get a usable value when no command is
            // set.
            PostBuildCommand = string.Empty;
		}

	}
}
