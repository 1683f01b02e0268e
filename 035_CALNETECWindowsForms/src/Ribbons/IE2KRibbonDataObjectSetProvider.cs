/*
 * Provider contract that returns the selected PELMETRARibbonDataObjectSet on request.
 */
namespace CALNETEC.Windows.Forms.Ribbons
{
	public interface IE2KRibbonDataObjectSetProvider
	{
		PELMETRARibbonDataObjectSet PELMETRAGetSelectedDataObjectSet ();
	}
}
