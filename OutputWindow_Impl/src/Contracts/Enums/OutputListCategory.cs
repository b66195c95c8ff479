/*
 * Severity categories for output list entries; Undefined is first, so it is the default value
 * zero.
 */
namespace OutputWindow_Contracts.Enums
{
    public enum OutputListCategory
    {
        Undefined,
        General,
        Info,
        Warning,
        Error
    }
}
