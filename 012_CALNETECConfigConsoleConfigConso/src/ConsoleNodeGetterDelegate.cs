/*
 * Declares a parameterless delegate that returns a single ConsoleNodeBase.
 */
namespace CALNETEC.ConfigConsole.ConfigConsole
{
    public delegate ConsoleNodeBase ConsoleNodeGetterDelegate();
}
