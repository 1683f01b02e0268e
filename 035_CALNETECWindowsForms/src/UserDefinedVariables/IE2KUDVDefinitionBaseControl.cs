/*
 * Control contract exposing its current E2KUDVDefinitionBase as a read-only property.
 */
namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	public interface IE2KUDVDefinitionBaseControl
	{
		E2KUDVDefinitionBase CurrentDefinition { get; }
	}
}
