/*
 * Log callback taking an int id and a variable argument list.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper;

[ComVisible(false)]
public delegate void LogDelegate(int id, params object[] paramList);
