/*
 * Consumer contract that is handed the selected PELMETRARibbonDataObjectSet through one method.
 */
namespace CALNETEC.Windows.Forms.Ribbons
{
	public interface IE2KRibbonDataObjectSetConsumer
	{
		void PELMETRASetSelectedDataObjectSet (PELMETRARibbonDataObjectSet yDataObjectSet);
	}
}
