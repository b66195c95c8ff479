using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;

namespace Solnolia.JVWorkspaceView.Dialogs
{
	/// <summary>
	/// Contract of the add-project dialog. All properties except DisplayName are read-only and
	/// describe the user's choices of paths, template, platform type and add flags.
	/// </summary>
	internal interface IDlgAddProject
	{
		DialogResult ShowDialog(IWin32Window owner);

		//Diese Eigenschaft gibt den Pfad der Workspace zurück.
		string WorkspacePath {get;}

		//Diese Eigenschaft gibt den Pfad des Projekts zurück.
		string ProjectPath { get;}

		//Diese Eigenschaft gibt den Anzeigenamen zurück oder ruft sie ab.
		string DisplayName { get;  set; }

		//Diese Eigenschaft gibt das ausgewählte <see cref="JVDisplayTemplate"/>.
		JVDisplayTemplate DisplayTemplate { get; }

		//Diese Eigenschaft gibt die PlatformType des neuen Projekts zurück.
		PlatformType PlatformType { get;}

		//Diese Eigenschaft gibt einen Wert zurück, der angibt, ob das Projekt der aktuellen Workspace hinzugefügt wird.
		bool AddToCurrentWorkspace { get;}

		//Diese Eigenschaft gibt einen Wert zurück, ob ein vorhandenes Projekt ausgewählt wurde.
		bool AddExisting { get;}

		//Diese Eigenschaft gibt einen Wert zurück, der angibt, ob eine neue Workspace erstellt wird.
		bool CreateWorkingSet { get;}

		//Diese Eigenschaft gibt einen Wert zurück, der angibt, ob das Projekt als Startseite hinzugefügt wird -Maske.
		bool AddStartPage { get;}
	}
}
