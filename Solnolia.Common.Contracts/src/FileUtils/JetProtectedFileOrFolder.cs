///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/FileUtils/JetProtectedFileOrFolder.cs
//
// summary:	Implements the jet protected file or folder class
///////////////////////////////////////////////////////////////////////////////////////////////////
namespace Solnolia.Common.Contracts.FileUtils
{
	/// <summary>	A jet protected file or folder. </summary>
	public class JetProtectedFileOrFolder
    {
		/// <summary>	Initializes a new instance of the <see cref="JetProtectedFileOrFolder"/> class. </summary>
		///
		/// <param name="name">	The name.</param>
		/// <param name="type">	The type.</param>
		public JetProtectedFileOrFolder(string name, ProtectedType type)
        {
            // Name and Type stay writable after construction, and nothing here checks the name for
            // null, empty or whether it exists on disk.
            Name = name;
            // The type tells callers whether Name should be treated as a file or as a folder; the
            // constructor does not check it against the file system.
            Type = type;
        }

		/// <summary>	Gets or sets the name. </summary>
		///
		/// <value>	The name.</value>
		public string Name { get; set; }

		/// <summary>	Gets or sets the type. </summary>
		///
		/// <value>	The type.</value>
		public ProtectedType Type { get; set; }

		/// <summary>	Values that represent ProtectedType. </summary>
		public enum ProtectedType
        {
			/// <summary>	An enum constant representing the file option. </summary>
			File,
			/// <summary>	An enum constant representing the folder option. </summary>
			Folder
        }
    }
}
