/*
 * COM-visible enumeration of property-grid error results numbered from 1, so zero is not a named
 * error.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
	[ComVisibleAttribute(true), GuidAttribute("8900EBA2-B115-4B47-88AD-303290A11022")]
	public enum ErrorCodes
	{
        ERR_ALREADY_EXISTS = 1,
        ERR_INVALID_NAME = 2,
        ERR_INVALID_VALUE = 3,
        ERR_UNEXPECTED_FORMAT = 4,
        ERR_CANNOT_MODIFY_READONLY_CELL = 5
	}
}
