/*
 * Declares a callback that receives one ConsoleNodeBase and returns nothing.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate void ConsoleNodeTellerDelegate(ConsoleNodeBase yNode);
}
