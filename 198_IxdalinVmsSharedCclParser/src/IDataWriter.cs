/*
 * Output channel for console text, prompts and line breaks.
 */
namespace Ixdalin.Vms.Shared.CclParser
{
    public interface IDataWriter
    {
        void Write(string message);

        void WriteLine(string message);

        void WritePrompt();

        void StartNewLine();
    }
}
