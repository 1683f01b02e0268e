using System.Windows.Forms;

namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// A control that is told when its parent form loads, shows and closes
	/// (see PELMETRAParentFormEventsProvider).
	/// </summary>
	public interface IE2KParentFormEventsConsumer {
		void OnParentFormLoad( Form f );
		void OnParentFormShow( Form f );
		void OnParentFormClose( Form f );
	}
}
