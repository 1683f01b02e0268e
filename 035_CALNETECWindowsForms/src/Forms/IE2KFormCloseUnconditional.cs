/*
 * Pairs a query with an action, so callers can ask CanCloseUnconditional before calling
 * CloseUnconditional on a form.
 */
#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.Forms {
	public interface IE2KFormCloseUnconditional {
		bool CanCloseUnconditional();
		void CloseUnconditional();
	}

}
