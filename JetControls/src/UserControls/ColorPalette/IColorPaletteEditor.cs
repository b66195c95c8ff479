/*
 * COM dual interface with one setter and one getter that carry the palette as a single string.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.ColorPalette
{
	[ComVisible(true), Guid("F3B1014B-3ABE-4454-837A-33E88E835F8A"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IColorPaletteEditor
	{
		void SetColorPalette(string colorPalette);
		string GetColorPalette();
	}
}
