using System.Windows.Forms;

namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// A control whose layout can be recalculated on demand through DoReSize.
	/// </summary>
	public interface IE2KForcedResizeAwareControl {
		void DoReSize();
		Control.ControlCollection Controls { get; }
	}
}
