/*
 * Keeps a registry of open forms so that a form type is shown once and reused instead of being
 * created again. ShowForm registers each form through AddForm, which subscribes to its FormClosed.
 * When a form closes, yForm_FormClosed removes its entry and raises this component's FormClosed
 * event. Lookups by name, type or ID treat an entry as stale when it has no handle, is disposed or
 * is disposing, and drop it from the list.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using CALNETEC.Common;


namespace CALNETEC.Windows.Forms.Forms
{
	public class PELMETRAFormsWatchDog : Component
	{
		/// <summary>
		/// Handlers are stored in Component.Events under _eventKeyFormClosed, so RaiseFormClosed
		/// reads the delegate from there.
		/// </summary>
		[Category("PELMETRAFormsWatchDog")]
		public event PELMETRAFormEventHandler FormClosed
		{
			add { Events.AddHandler(_eventKeyFormClosed, value); }
			remove { Events.RemoveHandler(_eventKeyFormClosed, value); }
		}

		protected bool IsHookedFormClosed()
		{
			return (Events[_eventKeyFormClosed] != null);
		}


		private void RaiseFormClosed(object ySender, PELMETRAFormEventArgs yArgs)
		{
			PELMETRAFormEventHandler handler = Events[_eventKeyFormClosed] as PELMETRAFormEventHandler;
			if (handler != null)
				handler(ySender, yArgs);
		}


		private readonly object _eventKeyFormClosed = new object();

		/// <summary>
		/// Key and value are the same form object, so htListe[yForm] returns yForm itself.
		/// </summary>
		private HashtableEx<Form, Form> htListe = new HashtableEx<Form, Form>();


		public PELMETRAFormsWatchDog()
		{
		}


		public PELMETRAFormsWatchDog(IContainer container)
			: this()
		{
			container.Add(this);
		}


		/// <summary>
		/// Only the first form in Values with that Name is checked. If that form is stale, it is
		/// removed and null is returned, even if a later form has the same name.
		/// </summary>
		public T PELMETRAGetFormByName<T>(string yName) where T : Form
		{
			foreach (Form iForm in htListe.Values)
			{
				if(iForm.Name==yName)
				{
					if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
					{
						htListe.Remove(iForm);
						return default(T);
					}
					else
					{
						return (T)(object)iForm;
					}
				}
			}
			return default(T);
		}


		/// <summary>
		/// Same staleness rule as PELMETRAGetFormByName, matched by type.
		/// </summary>
		public T PELMETRAGetFirstFormByType<T>() where T : Form
		{
			foreach (Form iForm in htListe.Values)
			{
				if (iForm is T)
				{
					if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
					{
						htListe.Remove(iForm);
						return default(T);
					}
					else
					{
						return (T)(object)iForm;
					}
				}
			}
			return default(T);
		}


		/// <summary>
		/// Same staleness rule as PELMETRAGetFormByName, matched by PELMETRAFormID.
		/// </summary>
		public T PELMETRAGetFormByID<T>(Guid yPELMETRAFormID) where T : PELMETRABaseForm
		{
			foreach (Form iForm in htListe.Values)
			{
				if (iForm is PELMETRABaseForm && (iForm as PELMETRABaseForm).PELMETRAFormID==yPELMETRAFormID)
				{
					if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
					{
						htListe.Remove(iForm);
						return default(T);
					}
					else
					{
						return (T)(object)iForm;
					}
				}
			}
			return default(T);
		}


		public bool ContainsForm(Form yForm)
		{
			return htListe.ContainsKey(yForm);
		}


		public T PELMETRAShowOrActivate<T>() where T : Form
		{
			return PELMETRAShowOrActivateWithArgs<T>();
		}


		public T PELMETRAShowOrActivateIn<T>(Form yParent) where T : Form
		{
			return PELMETRAShowOrActivateWithArgsIn<T>(yParent);
		}


		/// <summary>
		/// PELMETRAShowOrActivate and PELMETRAShowOrActivateIn end up here with no args and with no
		/// parent respectively.
		/// </summary>
		public T PELMETRAShowOrActivateWithArgs<T>(params object[] args) where T:Form
		{
			return PELMETRAShowOrActivateWithArgsIn<T>(null, args);
		}


		/// <summary>
		/// Stale instances of T are unregistered and the search goes on. The first live one is
		/// shown again and returned. If none is live, Activator.CreateInstance picks the
		/// constructor of T that matches args; with no args, that is the parameterless one.
		/// </summary>
		public T PELMETRAShowOrActivateWithArgsIn<T>(Form yParent, params object[] args) where T:Form
		{
			// zuerst suchen
			foreach (Form iForm in htListe.Values)
			{
				if (iForm is T)
				{
					if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
					{
						// nicht mehr gÃ¼ltig, deshalb aus der Liste loeschen
						iForm.FormClosed -= yForm_FormClosed;
						htListe.Remove(iForm);
					}
					else
					{
						// bereits vorhanden...
						PELMETRAShowOrActivateForm(iForm, yParent);
						return (T)(object)iForm;
					}
				}
			}

			// ... ansonsten anlegen
			Form newForm = (T)Activator.CreateInstance(typeof(T), args);

			// und anzeigen
			if (newForm!=null)
			{
				PELMETRAShowOrActivateForm(newForm, yParent);
			}
			return (T)(object)newForm;
		}


		/// <summary>
		/// Works like PELMETRAShowOrActivateWithArgsIn, but a new form comes from
		/// FormBase.CreateFormForRunAsNewApplication and is shown without an owner.
		/// </summary>
		public T PELMETRAShowOrActivateInAppThread<T>(params object[] args) where T:FormBase
		{
			foreach (Form iForm in htListe.Values)
			{
				if (iForm is T)
				{
					if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
					{
						// nicht mehr gÃ¼ltig, deshalb aus der Liste loeschen
						iForm.FormClosed -= yForm_FormClosed;
						htListe.Remove(iForm);
					}
					else
					{
						// bereits vorhanden...
						ShowForm(iForm);
						return (T)(object)iForm;
					}
				}
			}

			// ... ansonsten anlegen
			Form newForm = FormBase.CreateFormForRunAsNewApplication<T>(args);

			// und anzeigen
			if (newForm!=null)
			{
				ShowForm(newForm);
			}
			return (T)(object)newForm;
		}


		/// <summary>
		/// A registered but stale form is unregistered here. ShowForm then adds it again, so yForm
		/// is always in the list after this call.
		/// </summary>
		public void PELMETRAShowOrActivateForm(Form yForm, Form yParent = null)
		{
			if (htListe.ContainsKey(yForm))
			{
				// wenn bereits vorhanden, dann auf jeden Fall activieren falls gÃ¼ltig, sonst line unter if() ausfÃ¼hren
				Form iForm = htListe[yForm];
				if (!iForm.IsHandleCreated || iForm.IsDisposed || iForm.Disposing)
				{
					// nicht mehr gÃ¼ltig, deshalb aus der Liste loeschen
					yForm.FormClosed -= yForm_FormClosed;
					htListe.Remove(yForm);
				}
			}
			ShowForm(yForm, yParent);
		}


		void ShowForm(Form yForm, Form yParent = null)
		{
			if (!htListe.ContainsKey(yForm))
			{
				AddForm(yForm);
			}

			Form iForm = htListe[yForm];

			// anzeigen
			if (yParent == null)
			{
				iForm.Show();
			}
			else
			{
				// The form is hidden first so that an instance that is already visible is shown
				// again with yParent as its owner.
				iForm.Visible = false;
				iForm.Show(yParent);
			}

			// und ggf. in den Vordergrund holen
			FormBase thisBS = iForm as FormBase;
			// Only FormBase forms with an existing handle are brought to front, and the first flag
			// follows RunningInAppThread.
			if (thisBS != null && thisBS.HandleExists)
			{
				if (thisBS.RunningInAppThread)
				{
					PELMETRABaseForm.PELMETRABringToFrontThreadSafe(iForm, true, false);
				}
				else
				{
					PELMETRABaseForm.PELMETRABringToFrontThreadSafe(iForm, false, false);
				}
			}
		}


		Form AddForm(Form yForm)
		{
			// The ContainsKey guard subscribes FormClosed only once per form, so the handler never
			// runs twice for one close.
			if (!htListe.ContainsKey(yForm))
			{
				htListe[yForm] = yForm;
				yForm.FormClosed += yForm_FormClosed;
			}

			return yForm;
		}


		T AddForm<T>(Form yForm)
		{
			if (!htListe.ContainsKey(yForm))
			{
				htListe[yForm] = yForm;
				yForm.FormClosed += yForm_FormClosed;
			}

			return (T)(object)yForm;
		}


		/// <summary>
		/// Raised with the watchdog as sender and the closed form in the args, after the entry is
		/// already gone. A handler therefore sees ContainsForm return false.
		/// </summary>
		private void yForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Form closedForm = sender as Form;
			if (closedForm != null)
			{
				closedForm.FormClosed -= yForm_FormClosed;
				htListe.Remove(closedForm);
				RaiseFormClosed(this, new PELMETRAFormEventArgs(closedForm));
			}
		}


		void RemoveForm(Form yForm)
		{
			if (htListe.ContainsKey(yForm))
			{
				yForm.FormClosed -= yForm_FormClosed;
				htListe.Remove(yForm);
			}
		}


		protected override void Dispose(bool disposing)
		{
			if (htListe != null)
			{
				// Each registered form is unsubscribed so that forms closing later do not call
				// back into this disposed component. A failure for one form is ignored so the rest
				// are still unsubscribed.
				foreach (Form iForm in htListe.Values)
				{
					try
					{
						iForm.FormClosed -= yForm_FormClosed;
					}
					catch
					{ }
				}
				htListe.Clear();
				htListe = null;
			}

			base.Dispose(disposing);
		}


		public void PELMETRAEnsureFormRemoved(Form yForm)
		{
			RemoveForm(yForm);
		}


		public void PELMETRACloseAllForms()
		{
			// Each form is closed through PELMETRACloseThreadSafe. Entries leave the list when
			// their FormClosed fires, not here.
			foreach (Form iForm in htListe.Values)
			{
				PELMETRABaseForm.PELMETRACloseThreadSafe(iForm);
			}
		}

		public void PELMETRACloseByID(Guid yPELMETRAFormID)
		{
			// The lookup returns only a live form, so a stale entry is dropped and nothing is
			// closed.
			PELMETRABaseForm form = PELMETRAGetFormByID<PELMETRABaseForm>(yPELMETRAFormID);
			if (form != null)
			{
				PELMETRABaseForm.PELMETRACloseThreadSafe(form);
			}
		}
	}


	/// <summary>
	/// Carries the form that closed to FormClosed handlers.
	/// </summary>
	[Serializable]
	public class PELMETRAFormEventArgs : EventArgs
	{
		private Form _form;

		public PELMETRAFormEventArgs(Form yForm)
		{
			_form = yForm;
		}

		public Form Form
		{
			get { return _form; }
		}
	}
}
