using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Common
{
	public interface IModul
	{
		string Modulname { get; }
		int MainGuiID { get; set; }
		System.Windows.Forms.Form MainGUI { get; set; }
		string MenuEintrag { get; }
		/// <summary>
		/// Symbol and MenuEintrag supply what a host shows for the module.
		/// </summary>
		Icon Symbol { get; }
		void StartGUI();
	}
}
