/*
 * Declares a parameterless delegate that returns an array of ConsoleNodeBase.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate ConsoleNodeBase[] ConsoleNodesGetterDelegate();
}
