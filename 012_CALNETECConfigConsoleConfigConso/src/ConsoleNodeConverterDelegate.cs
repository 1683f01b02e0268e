/*
 * Declares a delegate that takes one ConsoleNodeBase and returns a ConsoleNodeBase.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate ConsoleNodeBase ConsoleNodeConverterDelegate(ConsoleNodeBase yNode);
}
