/*
 * Declares a predicate delegate that takes a sender and ConsoleNodesActionArgs and returns a bool.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate bool ConsoleNodesActionGetAbilityDelegate(object sender,ConsoleNodesActionArgs e);
}
