using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Forms
{
	/// <summary>
	/// Provides a tool window user interface.
	/// </summary>
	public class PELMETRAFormAutoHide:PELMETRABaseForm
	{
		// Fenster immer schließen
		bool _forceClose;  
		// Last active Form
		Form _lastActiveForm;


		// Event bereits beim Schließen abfangen
		protected virtual bool OnPELMETRACloseAllowed()
		{
			// Schliessen generell erlaubt
			return true;
		}


		/// <summary>
		/// Always shown owned by yParent. _lastActiveForm is only logged in OnFormClosed, never
		/// reactivated.
		/// </summary>
		public void PELMETRAShowOnTop(IWin32Window yParent)
		{
			_lastActiveForm = Form.ActiveForm;
			Show(yParent);

			BringToFront();
			Activate();
		}


		/// <summary>Close Form with Forced-Flag</summary>
		public void PELMETRACloseForm(bool yForceClose)
		{
			// The flag is set before the queued Close so OnFormClosing sees it. BeginInvoke throws
			// when no handle exists, and the empty catch swallows that.
			_forceClose = yForceClose; 
			if (!Disposing && !IsDisposed)
			{
				try
				{
					base.BeginInvoke(new MethodInvoker(Close));
				}
				catch { }
			}
		}


		protected override void Dispose(bool disposing)
		{
			// Releases the reference so this form no longer keeps the previously active form
			// alive.
			_lastActiveForm = null;

			base.Dispose(disposing);
		}


		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Zunächst überschrieben
			base.OnFormClosed(e);
			if (_lastActiveForm!=null)
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnFormClosed() - Activate Form: {1}?", this.Name, _lastActiveForm.Name);
			}
		}

		
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// A programmatic Close() also reports UserClosing, so only _forceClose skips
			// OnPELMETRACloseAllowed.
			if (e.CloseReason == CloseReason.UserClosing && !_forceClose)  
			{
				// Event bereits beim Schließen abfangen?
				e.Cancel = !OnPELMETRACloseAllowed();
			}
			// Zunächst überschrieben
			base.OnFormClosing(e);
		}


		protected override void OnDeactivate(EventArgs e)
		{
			// Zunächst überschrieben
			base.OnDeactivate(e);
			
			Point clientMousePosition = this.PointToClient(System.Windows.Forms.Control.MousePosition);

			// Closes only when activation is lost with the mouse outside the client area.
			if (!ClientRectangle.Contains(clientMousePosition))
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnDeactivate() - Close! Mouse not in Client-Rectangle!", this.Name);
				PELMETRACloseForm(false); 
			}
			else
			{
				E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", "{0}.OnDeactivate() - Mouse in Client-Rectangle!", this.Name);
			}
		}

		
		protected override void OnLeave(EventArgs e)
		{
			// Zunächst überschrieben
			base.OnLeave(e);

			PELMETRACloseForm(false); 
		}

		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Zunächst überschrieben
			base.OnKeyDown(e);
			if (e.KeyData == Keys.Escape)
			{
				// schließen ohne Prüfung
				PELMETRACloseForm(true);
			}
		}
	}
}
#pragma warning restore 1591
