/*
 * Keeps one shared registry of data objects and their editor forms, plus a monitor window opened
 * on demand to list them. Registration happens in two steps: RegisterDataObject creates a
 * descriptor for an ID, and RegisterDataObjectEditor attaches the form that edits it. Removal
 * disposes the descriptor, takes it out of the table and raises CollectionChanged.
 * ActivateRegisteredDataObjectEditor polls a descriptor's state until the editor is Open and can
 * be brought to front. It gives up when the entry is gone or closing, or when the user cancels
 * after the wait time runs out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Threading;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;


namespace CALNETEC.Windows.Forms.DataObjects
{
	// #################################################################################################################
	// ### CLASS - PELMETRADataObjectMonitor
	// #################################################################################################################

	public static class PELMETRADataObjectMonitor
	{
		/// <summary>
		/// Created on first use of MonitorForm and set back to null when the form closes, so the
		/// next access builds a new window.
		/// </summary>
		private static PELMETRAFormDataObjectMonitor _monitorForm = null;

		/// <summary>
		/// The one collection returned by Objects. All registration and lookup in the program goes
		/// through it.
		/// </summary>
		private static PELMETRADataObjectMonitorCollection _objects = new PELMETRADataObjectMonitorCollection();

		/// <summary>
		/// Default time in milliseconds that ActivateRegisteredDataObjectEditor waits for a
		/// Registered or Opening editor before asking the user.
		/// </summary>
		public const int ACTIVATION_WAIT_TIMEOUT_MS = 5000;

		/// <summary>
		/// RefreshList runs after Show so the window lists the collection's current entries.
		/// </summary>
		internal static void ShowMonitorForm()
		{
			MonitorForm.Show();
			MonitorForm.RefreshList();
		}


		#region Public

		public static PELMETRADataObjectMonitorCollection Objects { get { return _objects; } }

		#endregion Public

		#region Private

		internal static PELMETRAFormDataObjectMonitor MonitorForm
		{
			get
			{
				if (_monitorForm == null)
				{
					_monitorForm = FormBase.CreateFormForRunAsNewApplication<PELMETRAFormDataObjectMonitor>();
					_monitorForm.FormClosed += _monitorForm_FormClosed;
				}
				return _monitorForm;
			}
		}

		/// <summary>
		/// Unsubscribes and clears the field so that a closed form is never handed out again.
		/// </summary>
		private static void _monitorForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			_monitorForm.FormClosed -= _monitorForm_FormClosed;
			_monitorForm = null;
		}
		#endregion Private

	}

	// #################################################################################################################
	// ### CLASS - PELMETRADataObjectMonitorCollection
	// #################################################################################################################

	public class PELMETRADataObjectMonitorCollection
	{
		/// <summary>
		/// Keyed by data object ID. Callers treat a null from a lookup as "not registered".
		/// </summary>
		private HashtableEx<Guid, PELMETRADataObjectEditorDescriptor> _dataObjects = new HashtableEx<Guid, PELMETRADataObjectEditorDescriptor>();
		private object _lockObject = new object();

		public event EventHandler CollectionChanged;
		/// <summary>
		/// Raised on the calling thread. In RegisterDataObjectEditor and RemoveDataObject it fires
		/// while _lockObject is held, so handlers run inside the lock.
		/// </summary>
		private void RaiseCollectionChanged() { if (this.CollectionChanged != null) this.CollectionChanged(this, EventArgs.Empty); }


		#region Activate Editor

		public bool ActivateRegisteredDataObjectEditor(Guid yDataObjectID)
		{
			return ActivateRegisteredDataObjectEditor(yDataObjectID, PELMETRADataObjectMonitor.ACTIVATION_WAIT_TIMEOUT_MS);
		}

		/// <summary>
		/// Loops until it can decide. A missing descriptor ends the loop with false; Closing or
		/// Closed gives false; Open brings the editor to front. Registered or Opening waits in 250
		/// ms steps. For example, with 5000 ms that is about 20 sleeps before a Retry/Cancel box
		/// appears. Retry starts a new full window, and Cancel removes the descriptor and returns
		/// false.
		/// </summary>
		public bool ActivateRegisteredDataObjectEditor(Guid yDataObjectID, int yWaitTimeOut)
		{
			DateTime lStopWaitingTime = DateTime.Now.AddMilliseconds(yWaitTimeOut);

			while (true)
			{
				// The lookup is repeated on every pass, so a descriptor removed meanwhile ends the
				// wait.
				PELMETRADataObjectEditorDescriptor lDOD = PELMETRADataObjectMonitor.Objects[yDataObjectID];

				if (lDOD == null) break; // nicht registriert, kann also auch nicht geöffnet werden

				E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: DataObjectEditor für {0} : {1}", lDOD.ID, lDOD.State);

				switch (lDOD.State)
				{
					case PELMETRADataObjectEditorState.Registered: // existiert ein genannter Verweis? wenn ja abfragen ob aktivieren
					case PELMETRADataObjectEditorState.Opening: // existiert ein genannter Verweis? wenn ja abfragen ob aktivieren

						if (System.DateTime.Now < lStopWaitingTime)
						{
							Thread.Sleep(250);
						}
						else
						{
							if (MessageBox.Show("Es gibt einen registrierteten Editor für das von Ihnen angeforderte Element, der derzeit aber ausgelastet ist.\r\nWollen Sie weiter warten oder die Anforderung abbrechen?",
															"CALNETEC - DataObjectMananager",
															MessageBoxButtons.RetryCancel,
															MessageBoxIcon.Question) != DialogResult.Retry)
							{
								E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} Warten auf DataObjectEditor für {1} abgebrochen!", lDOD.State, yDataObjectID);

								// A null editor means only RegisterDataObject happened. The force
								// flag is needed because RemoveDataObject otherwise keeps
								// descriptors without a form.
								if (lDOD.Editor == null)
								{
									E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} DataObjectEditor für {1} == NULL, Descriptor wird entfernt!", lDOD.State, yDataObjectID);

									this.RemoveDataObject(yDataObjectID, true);
									return false;
								}
								else
								{
									// Disposing is tested first, so the logged reason names the
									// first condition that matched. A form that is still live is
									// not closed, but the descriptor is removed all the same.
									if (lDOD.Editor.Disposing || lDOD.Editor.IsDisposed || !lDOD.Editor.IsHandleCreated)
									{
										string cReason;

										if (lDOD.Editor.Disposing)
										{
											cReason = "ist Disposing";
										}
										else if(lDOD.Editor.IsDisposed)
										{
											cReason = "ist Disposed";
										}
										else
										{
											cReason = "hat kein Handle";
										}
										E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} DataObjectEditor für {1} {2}, Descriptor wird entfernt!", lDOD.State, yDataObjectID, cReason);

										try { lDOD.Editor.Close(); } catch { }
									}
									this.RemoveDataObject(yDataObjectID);
									return false;
								}
							}

							// Reached only on Retry, and gives the user another full timeout
							// window.
							lStopWaitingTime = System.DateTime.Now.AddMilliseconds(yWaitTimeOut);
						}
						// Leaves the switch, not the loop, so the next pass looks the state up
						// again.
						break; // nicht aktiv geschaltet werden


					case PELMETRADataObjectEditorState.Open: // schalte den regisitrierten Editor auf nach vorne
						{
							if (lDOD.Editor == null)
							{
								E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} DataObjectEditor für {1} == NULL, Descriptor wird entfernt!", lDOD.State, yDataObjectID);

								this.RemoveDataObject(yDataObjectID, true);

								return false;
							}
							else
							{
								if (lDOD.Editor.Disposing || lDOD.Editor.IsDisposed || !lDOD.Editor.IsHandleCreated)
								{
									string cReason;

									if (lDOD.Editor.Disposing)
									{
										cReason = "ist Disposing";
									}
									else if (lDOD.Editor.IsDisposed)
									{
										cReason = "ist Disposed";
									}
									else
									{
										cReason = "hat kein Handle";
									}
									E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} DataObjectEditor für {1} {2}, Descriptor wird entfernt!", lDOD.State, yDataObjectID, cReason);

									try { lDOD.Editor.Close(); } catch { }

									this.RemoveDataObject(yDataObjectID);

									return false;
								}
								else
								{
									try
									{
										// True is returned only if bringing the form to front does
										// not throw. On an exception the form is closed and the
										// descriptor removed.
										PELMETRABaseForm.PELMETRABringToFrontThreadSafe(lDOD.Editor, true);
										return true;
									}
									catch
									{
										E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} DataObjectEditor für {1} Fehler beim Öffnen, Descriptor wird entfernt!", lDOD.State, yDataObjectID);
										
										try { lDOD.Editor.Close(); } catch { }

										this.RemoveDataObject(yDataObjectID, true);

										return false;
									}
								}
							}
						} // Open



					case PELMETRADataObjectEditorState.Closing:
					case PELMETRADataObjectEditorState.Closed:

						return false;

					default:
						break;
				}



			} //while


			// Reached only through the break on a missing descriptor.
			E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: Kein DataObjectEditor für {0}", yDataObjectID);

			return false;
		}
		#endregion Activate Editor


		public PELMETRADataObjectEditorDescriptor this[Guid yDataObjectID]
		{
			get { return _dataObjects[yDataObjectID]; }
		}

		/// <summary>
		/// Linear search by form reference; null if no descriptor holds this form.
		/// </summary>
		public PELMETRADataObjectEditorDescriptor GetDescriptor(Form yForm)
		{
			lock (_lockObject)
			{
				foreach (PELMETRADataObjectEditorDescriptor lDOD in _dataObjects.ValuesToArray())
				{
					if (lDOD.Editor == yForm) return lDOD;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns Guid.Empty when no descriptor holds the form. RemoveDataObjectByForm relies on
		/// this to tell "not found" apart.
		/// </summary>
		public Guid GetDescriptorID(Form yForm)
		{
			lock (_lockObject)
			{
				foreach (PELMETRADataObjectEditorDescriptor lDOD in _dataObjects.ValuesToArray())
				{
					if (lDOD.Editor == yForm) return lDOD.ID;
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// With yNoLock set, the array is built without taking _lockObject.
		/// </summary>
		public PELMETRADataObjectEditorDescriptor[] GetDataObjectEditorDescriptors(bool yNoLock)
		{
			if (yNoLock)
			{
				return _dataObjects.ValuesToArray();
			}
			else
			{
				lock (_lockObject)
				{
					return _dataObjects.ValuesToArray();
				}
			}
		}

		/// <summary>
		/// Only descriptors in state Open that have a form are included. Registered, Opening and
		/// Closing editors are left out.
		/// </summary>
		public Form[] GetEditorForms()
		{
			lock (_lockObject)
			{
				List<Form> lRet = new List<Form>();

				foreach (PELMETRADataObjectEditorDescriptor lDOD in _dataObjects.ValuesToArray())
				{
					if ((lDOD.State == PELMETRADataObjectEditorState.Open) && (lDOD.Editor != null))
					{
						lRet.Add(lDOD.Editor);
					}
				}

				return lRet.ToArray();
			}
		}

		public bool Contains(Guid yDataObjectID)
		{
			lock (_lockObject)
			{
				return _dataObjects.ContainsKey(yDataObjectID);
			}
		}

		/// <summary>
		/// True when a form is attached, whatever the descriptor's state.
		/// </summary>
		public bool IsEditorRegistered(Guid yDataObjectID)
		{
			lock (_lockObject)
			{
				PELMETRADataObjectEditorDescriptor lDOD = _dataObjects[yDataObjectID];

				if (lDOD != null)
				{
					return (lDOD.Editor != null);
				}
			}

			return false;
		}

		public bool IsEditorOpen(Guid yDataObjectID)
		{
			lock (_lockObject)
			{
				PELMETRADataObjectEditorDescriptor lDOD = _dataObjects[yDataObjectID];

				if (lDOD != null)
				{
					return (lDOD.State == PELMETRADataObjectEditorState.Open);
				}
			}

			return false;
		}


		#region Register / Remove

		/// <summary>
		/// Uses the holder's runtime type name, without namespace, as the data type name.
		/// </summary>
		public bool RegisterDataObjectDataHolder(IIDTaintedObject yDataHolder, string yDebugInfo = "")
		{
			return this.RegisterDataObject(yDataHolder.ID, yDataHolder.GetType().Name, yDebugInfo);
		}

		/// <summary>
		/// A duplicate ID returns false and keeps the existing descriptor. A new descriptor never
		/// has a form yet, so its log entry always says Editor==NULL.
		/// </summary>
		public bool RegisterDataObject(Guid yDataObjectID, string yTypeName, string yDebugInfo = "")
		{
			if (!_dataObjects.ContainsKey(yDataObjectID))
			{
				PELMETRADataObjectEditorDescriptor lDOD = new PELMETRADataObjectEditorDescriptor(this, yDataObjectID, yTypeName, yDebugInfo);
				_dataObjects[yDataObjectID] = lDOD;
				string lx = "";
				if (lDOD.Editor == null) lx = "Editor==NULL";
				E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} RegisterDataObject für {1} {2}, Descriptor registiert!", lDOD.State, yDataObjectID, lx);
				this.RaiseCollectionChanged();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Attaches only when the descriptor exists, the form is non-null and no form was attached
		/// before. A second form for the same ID returns false and the first form stays attached.
		/// </summary>
		public bool RegisterDataObjectEditor(Guid yDataObjectID, Form yEditor)
		{
			lock (_lockObject)
			{
				PELMETRADataObjectEditorDescriptor lDOD = _dataObjects[yDataObjectID];

				if (lDOD != null && yEditor != null && lDOD.Editor == null)
				{
					lDOD.Editor = yEditor;

					E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} RegisterDataObjectEditor für {1} {2}, Editor registiert!", lDOD.State, yDataObjectID, lDOD.Editor.Name);

					this.RaiseCollectionChanged();

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Finds the ID by form reference and then removes it without the force flag, so this
		/// returns false for forms that are not registered.
		/// </summary>
		public bool RemoveDataObjectByForm(Form yEditor)
		{
			Guid cDataObjectID = this.GetDescriptorID(yEditor);

			if (cDataObjectID != Guid.Empty)
			{
				return this.RemoveDataObject(cDataObjectID);
			}

			return false;
		}

		/// <summary>
		/// Without yForceRemoveWithEditorNull, a descriptor that has no form is kept and false is
		/// returned. Dispose runs before Remove, so the descriptor stops listening to its form
		/// before it leaves the table.
		/// </summary>
		public bool RemoveDataObject(Guid yDataObjectID, bool yForceRemoveWithEditorNull = false)
		{
			lock (_lockObject)
			{
				PELMETRADataObjectEditorDescriptor lDOD = _dataObjects[yDataObjectID];

				if (lDOD != null)
				{
					if ((lDOD.Editor != null) || (yForceRemoveWithEditorNull))
					{
						string lx = "";

						if (lDOD.Editor == null) lx = "Editor==NULL,yForceRemoveWithEditorNull=TRUE";

						E2KGUIManager.DebugLog.AddIfActive("PELMETRADataObjectMonitor", ">>>DOM: {0} RemoveDataObject für {1} {2}, Descriptor wird entfernt!", lDOD.State, yDataObjectID, lx);

						lDOD.Dispose();
						_dataObjects.Remove(yDataObjectID);

						this.RaiseCollectionChanged();
						return true;
					}
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Results are ignored, and IDs whose descriptor has no form stay registered, since the
		/// force flag is not passed.
		/// </summary>
		public void RemoveDataObjects(params Guid[] yDataObjectIDs)
		{
			foreach (Guid lID in yDataObjectIDs)
			{
				this.RemoveDataObject(lID);
			}
		}

		#endregion Register
	}

}
