/*
 * Declares a predicate delegate that takes a sender and ConsoleNodesArgs and returns a bool.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate bool ConsoleNodesGetAbility(object sender, ConsoleNodesArgs e);
}
