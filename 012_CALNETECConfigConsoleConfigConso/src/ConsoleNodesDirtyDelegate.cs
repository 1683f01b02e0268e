/*
 * Declares an event-handler-shaped delegate that takes a sender and ConsoleNodesDirtyArgs.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate void ConsoleNodesDirtyDelegate(object sender, ConsoleNodesDirtyArgs e);
}
