using System;
using System.ComponentModel;
using System.Linq;
using Solnolia.Common.Components.CommandTaskHandler;
using Solnolia.Common.Components.Extensions;
using System.IO;
using Solnolia.Common.JetViewSystem.Library.Xml;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
	[Description("Library")]
	public sealed class Library : JVLibComposite, ITransactionSource
	{
		public Library()
		{
			// A new library starts at the newest format version the parser supports.
			Version = Parser.MaxSupportedVersion;	// A new empty library get the version of the current library version	
			IsReadOnly = false;
			CanChangeReadOnly = true;
		}

		public override void Dispose()
		{
			if(Disposed) 
				return;

			base.Dispose();
			if(File != null)
			{
				File.DeleteTemporaryFiles();
				File = null;
			}
		}

		public override JVLibComponent Clone()
		{
			// A library clones into a directory, so the copy can be placed inside another library.
			JVLibDirectory copyDirectory = new JVLibDirectory();
			lock(Gate)
			{
				if(!copyDirectory.CopyMembersFrom(this))
					return null;

				Children
					.Select(child => child.Clone())
					.Do(clonedChild => clonedChild.Parent = copyDirectory)
					.Execute(copyDirectory.InsertChild);
			}

			return copyDirectory;
		}

		internal override bool CopyMembersFrom(JVLibComponent other)
		{
			lock(Gate)
			{
				if(!base.CopyMembersFrom(other))
					return false;

				// This returns false when the source is not a Library, and only after the base
				// members have already been copied.
				return other is Library;
			}
		}    

		/// <summary>
		/// Gets or sets the filename of the Library
		/// </summary>
		/// <value>
		/// The filename.
		/// </value>
		public override string Name
		{
			set
			{
				lock(Gate)
				{
					// The value is treated as a file path. The display name is the file name
					// without its extension, so "C:\x\Lib.jvl" becomes "Lib".
					File = new LibraryFileInfo(value);
					base.Name = System.IO.Path.GetFileNameWithoutExtension(File.FileName);
				}
			}
		}

		/// <summary>
		/// Version of the library itself (not application version)
		/// </summary>
		internal Version Version { get; set; }

		/// <summary>
		/// Properties about the Library file
		/// </summary>
		public LibraryFileInfo File { get; private set; }

		private readonly object _gate = new object();
		/// <summary>
		/// Each library has its own lock, which every descendant uses through Library.Gate.
		/// </summary>
		public override object Gate
		{
			get
			{
				return _gate;
			}
		}

		public bool IsReadOnly { get; set; }

		public bool CanChangeReadOnly { get; set;}
	}
}
