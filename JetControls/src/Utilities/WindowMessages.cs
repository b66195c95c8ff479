/*
 * COM-hidden uint enumeration of Win32 window message identifiers, with None as 0, for comparing
 * against a message's numeric ID. The members are grouped loosely rather than sorted by value.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.Utilities
{
	[ComVisible(false)]
	public enum WindowMessages : uint
	{
		None = 0,
		WM_KEYDOWN = 0x0100,
		WM_KEYUP = 0x0101,    
		WM_CHAR = 0x0102,    
		WM_PAINT = 0x000F,
		WM_SHOWWINDOW = 0x0018,
		WM_ERASEBKGND = 0x14,
		WM_KILLFOCUS = 0x0008,
		WM_MOVING= 0x0216,
		WM_MOVE= 0x0003,
		WM_SETFOCUS = 0x0007,
		WM_SETREDRAW = 0x000B,
		WM_SIZE = 0x0005,
		WM_SIZING = 0x0214,
		WM_WINDOWPOSCHANGED = 0x0047,
		WM_WINDOWPOSCHANGING = 0x0046,
		WM_ACTIVATE = 0x0006,
		WM_CLOSE = 0x0010,
		WM_CREATE = 0x0001,
		WM_DESTROY = 0x0002,
		WM_ENABLE = 0x000A,
		WM_QUIT = 0x0012,
		WM_DEVMODECHANGE = 0x001B, 
		WM_ACTIVATEAPP = 0x001C,
		WM_FONTCHANGE = 0x001D,      
		WM_TIMECHANGE = 0x001E,      
		WM_CANCELMODE = 0x001F,      
		WM_SETCURSOR = 0x0020,      
		WM_MOUSEACTIVATE = 0x0021,  
		WM_CHILDACTIVATE = 0x0022,   
		WM_QUEUESYNC = 0x0023,      
		/// <summary>
		/// 0x0200 opens the client mouse message block, which runs through WM_XBUTTONDBLCLK at
		/// 0x020D.
		/// </summary>
		WM_MOUSEMOVE = 0x0200,       
		WM_LBUTTONDOWN = 0x0201,     
		WM_LBUTTONUP = 0x0202,      
		WM_LBUTTONDBLCLK = 0x0203,   
		WM_RBUTTONDOWN = 0x0204,     
		WM_RBUTTONUP = 0x0205,       
		WM_RBUTTONDBLCLK = 0x0206,   
		WM_MBUTTONDOWN = 0x0207,    
		WM_MBUTTONUP = 0x0208,      
		WM_MBUTTONDBLCLK = 0x0209,  
		WM_MOUSEWHEEL = 0x020A,      
		WM_XBUTTONDOWN = 0x020B,     
		WM_XBUTTONUP = 0x020C,      
		WM_XBUTTONDBLCLK = 0x020D,   
		/// <summary>
		/// WM_MOUSELAST shares 0x0209 with WM_MBUTTONDBLCLK, so converting 0x0209 to a name may
		/// yield either member.
		/// </summary>
		WM_MOUSELAST = 0x0209,       
		WM_MOUSEHOVER = 0x02A1,
		WM_MOUSELEAVE = 0x02A3,		
		WM_NCMOUSEHOVER = 0x02A0,
		WM_NCMOUSELEAVE = 0x02A2,		
		/// <summary>
		/// Application-defined messages are built as WM_USER plus an offset, for example WM_USER +
		/// 1 = 0x0401.
		/// </summary>
		WM_USER = 0x0400,  
		WM_COMMAND = 0x111,
		WM_SYSCOMMAND = 0x112,
		WM_SETMESSAGESTRING = 0x036A,
		WM_CHANGEUISTATE = 0x0127,
		WM_NCCREATE = 0x0081,     
		WM_NCDESTROY = 0x0082,     
		WM_NCCALCSIZE = 0x0083,      
		WM_NCHITTEST = 0x0084,       
		WM_NCPAINT = 0x0085,         
		WM_NCACTIVATE = 0x0086,      
		WM_GETDLGCODE = 0x0087,      
		WM_SYNCPAINT = 0x0088,      
		/// <summary>
		/// Non-client mouse messages sit 0x160 below their client twins, for example
		/// WM_NCLBUTTONDOWN 0x00A1 + 0x160 = WM_LBUTTONDOWN 0x0201.
		/// </summary>
		WM_NCMOUSEMOVE = 0x00A0,
		WM_NCLBUTTONDOWN = 0x00A1,   
		WM_NCLBUTTONUP = 0x00A2,	
		WM_NCLBUTTONDBLCLK = 0x00A3,
		WM_NCRBUTTONDOWN = 0x00A4, 
		WM_NCRBUTTONUP = 0x00A5,	
		WM_NCRBUTTONDBLCLK = 0x00A6,
		WM_NCMBUTTONDOWN = 0x00A7, 
		WM_NCMBUTTONUP = 0x00A8,	
		WM_NCMBUTTONDBLCLK = 0x00A9,
		WM_NCXBUTTONDOWN = 0x00AB,   
		WM_NCXBUTTONUP = 0x00AC,     
		WM_NCXBUTTONDBLCLK = 0x00AD,  
		WM_CONTEXTMENU = 0x007B,
	}
}
