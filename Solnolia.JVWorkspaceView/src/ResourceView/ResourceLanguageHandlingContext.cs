/*
 * Tells whether the resource grid or the workspace tree starts a language add, a remove or a CSV
 * export.
 */
namespace Solnolia.JVWorkspaceView.ResourceView
{
	public enum ResourceLanguageHandlingContext
	{
		resourceGridAdd,
		resourceGridRemove,
		workspaceTreeAdd,
		workspaceTreeRemove,
		workspaceTreeExportCsv
	}
}
