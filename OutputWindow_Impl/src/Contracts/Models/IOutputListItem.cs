/*
 * One output list entry with a category, an object id, a description, an unsigned error code and a
 * project name, all read-only.
 */
namespace OutputWindow_Contracts.Models
{
    public interface IOutputListItem
    {
        Enums.OutputListCategory Category { get; }
        int ObjectId { get; }
        string Description { get; }
        uint ErrorCode { get; }
        string ProjectName { get; }
    }
}
