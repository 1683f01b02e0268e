/*
 * Declares an event-handler-shaped delegate that takes a sender and ConsoleNodesSelectionArgs.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate void ConsoleNodesSelectionDelegate(object sender, ConsoleNodesSelectionArgs e);
}
