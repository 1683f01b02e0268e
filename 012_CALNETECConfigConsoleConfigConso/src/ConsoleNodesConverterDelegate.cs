/*
 * Declares a delegate that maps one ConsoleNodeBase array to another.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate ConsoleNodeBase[] ConsoleNodesConverterDelegate(ConsoleNodeBase[] yNodes);
}
