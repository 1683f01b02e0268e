using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.ListViews
{
	public partial class PELMETRAValidationListView : PELMETRAListView, ISupportInitialize
	{}
}
