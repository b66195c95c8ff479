/*
 * Info is reported as plain text, while warnings and errors carry a numeric code plus format
 * arguments.
 */
namespace Solnolia.Common.Contracts.Compiler
{
    public interface IMessageHandler
    {
        // Methods
        void ShowInfo(string message);
        void ShowWarning(int messageCode, params object[] paramList);
        void ShowError(int messageCode, params object[] paramList);
    }
}
