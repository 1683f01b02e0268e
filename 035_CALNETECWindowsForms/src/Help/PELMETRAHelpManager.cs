/*
 * Keeps at most one quick-help window per ID, in a shared table guarded by its SyncRoot.
 * ShowQuickHelp reuses the window for an ID or creates one and hooks frm_FormClosed, which removes
 * the entry when the window closes. CloseForm and CleanupOpenForms close windows outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Help
{
	public static class PELMETRAHelpManager
	{
		private static HashtableEx<Guid, PELMETRAFormQuickHelp> _htxHelpForms = new HashtableEx<Guid, PELMETRAFormQuickHelp>();
		
		public static void  CloseForm(Guid yControlID)
		{
			PELMETRAFormQuickHelp frm;
			lock (_htxHelpForms.SyncRoot)
			{
				frm = _htxHelpForms[yControlID];
			}
			
			if (frm != null)
				frm.Close();
		}
		
		public static void CleanupOpenForms()
		{
			List<PELMETRAFormQuickHelp> formsToClose;
			// The windows are copied out under the lock and closed afterwards, because each Close
			// runs frm_FormClosed, which removes entries from this same table.
			lock (_htxHelpForms.SyncRoot)
			{
				// copy reference values:
				formsToClose = new List<PELMETRAFormQuickHelp>(_htxHelpForms.ValuesToArray());
			}
			
			foreach (PELMETRAFormQuickHelp frm in formsToClose)
			{
				frm.Close();
			}
			
			lock (_htxHelpForms.SyncRoot)
			{
				_htxHelpForms.Clear();
			}
		}
		
		public static void ShowQuickHelp(Guid yControlID, PELMETRAHelpEventResult yHelpInfo)
		{
			PELMETRAFormQuickHelp frm;
			lock (_htxHelpForms.SyncRoot)
			{
				if (_htxHelpForms.ContainsKey(yControlID))
				{
					frm = _htxHelpForms[yControlID];
				}
				else
				{
					frm = new PELMETRAFormQuickHelp();
					frm.FormClosed += new FormClosedEventHandler(frm_FormClosed);
					_htxHelpForms[yControlID] = frm;
				}
			}
			
			frm.SetHelpTextPlain(yControlID, yHelpInfo.Caption, yHelpInfo.GetHelpText());
			frm.Show();
			frm.BringToFront();
		}
		
		private static void frm_FormClosed(object sender, FormClosedEventArgs e)
		{
			PELMETRAFormQuickHelp frm = sender as PELMETRAFormQuickHelp;
			
			if (frm != null)
			{
				lock (_htxHelpForms.SyncRoot)
				{
					// The key is the form's PELMETRAFormID, which SetHelpTextPlain set to the ID
					// the window was stored under in ShowQuickHelp.
					_htxHelpForms.Remove(frm.PELMETRAFormID);
				}
			}
		}
	}
}
