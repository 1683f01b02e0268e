/*
 * Declares an event-handler-shaped delegate that takes a sender and ConsoleNodesPerformActionArgs.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate void PerformConsoleNodesActionDelegate(object sender, ConsoleNodesPerformActionArgs e);
}
