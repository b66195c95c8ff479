/*
 * Values count up implicitly from Mask = 1 to SVG = 9; None aliases Unknown.
 */
namespace Solnolia.JVERCompilerDotNet.Singletons
{
	public enum FileType
	{
		Unknown = 0,
		None = Unknown,
		Mask,
		Tags,
		Resource,
		Folder,
		Image,
		AlarmList,
		TagDB,
		SVG,
		Other = 10
	}
}
