/*
 * Declares a callback that receives an array of ConsoleNodeBase and returns nothing.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate void ConsoleNodesTellerDelegate(ConsoleNodeBase[] yNodes);
}
