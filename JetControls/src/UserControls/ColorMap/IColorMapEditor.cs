/*
 * COM dual interface for a colour-map editor. Setters pass in a colour type selection as two
 * strings and three mapping strings; getters read the type and mappings back.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.ColorMap
{
	[ComVisible(true), Guid("9BD04DA3-68DF-48E0-9A40-812CE67873C4"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IColorMapEditor
	{
		void SetColorTypeSelection(string colorTypeEnum, string colorType);
		void SetMappingMonochrome(string mapMonoChrome);
		void SetMapping16Colors(string map16Colors);
		void SetMapping256Colors(string map256Colors);
		string GetColorType();
		string GetMappingMonochrome();
		string GetMapping16Colors();
		string GetMapping256Colors();
	}
}
