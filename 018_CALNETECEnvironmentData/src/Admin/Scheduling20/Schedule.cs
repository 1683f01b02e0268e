/*
 * Holds a named schedule with action parameters, a collection of plans and a retry-on-error
 * policy, and works out when a given plan should next run. GetNextOccuranceOfSchedulePlan compares
 * a plan's last success with its last try to detect a failed run. It then derives the earliest
 * allowed retry, asks the plan for its next occurrence after the last try, and moves any earlier
 * result up to that retry time. ReadFromXmlNode and WriteToXmlNode round-trip the state through
 * XML attributes and subnodes. The IEditableObject members keep a stack of flat snapshots and pass
 * each call on to the plans and parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Xml;
using CALNETEC.Subscriptions;
using System.ComponentModel;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	[Serializable]
	public sealed class Schedule : IXmlNodeSaveable, IEditableObject, IScheduleActionArgsHolder
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ScheduleManager20");

		/// <summary>
		/// Each new instance gets a fresh ID; ReadFromXmlNode replaces it with the stored one when
		/// present.
		/// </summary>
		private Guid _id = System.Guid.NewGuid();
		private string _name = "";
		private string _description = "";
		private ScheduleActionArgs _parameters;
		private SchedulePlanCollection _plans = new SchedulePlanCollection();
		private bool _repeatOnError;
		/// <summary>
		/// Fifteen minutes is used unless the XML holds a parsable RepeatOnErrorDelay.
		/// </summary>
		private TimeSpan _repeatOnErrorDelay = TimeSpan.FromMinutes(15);

		#region CTOR
		public Schedule()
		{
		}
		#endregion CTOR

		#region Props
		public Guid ID { get { return _id; } }
		
		public String Name
		{ 
			get { return this._name; }
			set { this._name = value; } 
		}

		public String Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		public ScheduleActionArgs Parameters
		{
			// Empty args are created on first read, so callers and WriteToXmlNode never get null,
			// but _parameters itself can still be null until then.
			get
			{
				if (_parameters == null)
				{
					_parameters = new ScheduleActionArgs();
				}
				return _parameters;
			}
			set { _parameters = value; }
		}

		public SchedulePlanCollection Plans { get { return _plans; } }

		public bool RepeatOnError 
		{ 
			get { return _repeatOnError; }
			set { _repeatOnError = value; } 
		}

		public TimeSpan RepeatOnErrorDelay 
		{ 
			get {return _repeatOnErrorDelay; }
			set {_repeatOnErrorDelay = value;}
		}
		#endregion Props

		#region Methoden
		/// <summary>
		/// Datum starts at DateTime.MaxValue, meaning no next run. It is returned like that for an
		/// inactive plan. A caught exception is only logged, and the caller gets whatever occurance
		/// holds at that point.
		/// </summary>
		public SchedulePlan.SchedulePlanOccurance GetNextOccuranceOfSchedulePlan(SchedulePlan yPlan)
		{
			SchedulePlan.SchedulePlanOccurance occurance = new SchedulePlan.SchedulePlanOccurance();
			occurance.Datum = DateTime.MaxValue;
      
			ExceptionListener el = new ExceptionListener("GetNextOccuranceOfSchedulePlan");
			try
			{
				if (yPlan.Active)
				{
					DebugLog.WriteLine(_logChannel, "Schedule {0}: Der Plan {1} ist aktiv...", this.Name, yPlan.Name);
          
					DateTime lastSuccess = yPlan.LastOccuranceOK;
					DateTime lastTry = yPlan.LastOccuranceTry;
					// A run counts as failed when the last try is later than the last success,
					// e.g. success at 08:00 and try at 09:00.
					bool lastTryFailed = lastSuccess < lastTry;

					DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Letzter Erfolg: {2:dd.MM.yyyy HH:mm:ss} Letzter Versuch: {3:dd.MM.yyyy HH:mm:ss} -> {4}", this.Name, yPlan.Name, lastSuccess, lastTry, lastTryFailed ? "zuletzt fehlerhaft" : "zuletzt OK");
					
					// MinValue means there is no retry lower bound, so the final check at the end
					// leaves the plan's own time alone.
					DateTime repeatOnErrorEarliest = DateTime.MinValue;
					if (lastTryFailed)
					{
						if (this.RepeatOnError)
						{
							// For example, a failed try at 09:00 with the default delay gives
							// 09:15.
							repeatOnErrorEarliest = lastTry.Add(this.RepeatOnErrorDelay);
							DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Da beim letzten Mal fehlerhaft, frühestens wiederholen: {2:dd.MM.yyyy HH:mm:ss}", this.Name, yPlan.Name, repeatOnErrorEarliest);
						}
						else
						{
							// Without retry on error, a recurring plan continues from the last
							// try, while a one-time plan gets MaxValue so it never runs again.
							repeatOnErrorEarliest = lastTry;
							if (yPlan.PeriodeType == SchedulePeriodeType.Once)
							{
								repeatOnErrorEarliest = DateTime.MaxValue;
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Einmaliger Plan war beim letzten Mal fehlerhaft und Wiederholen im Fehlerfall deaktiviert, daher wird der Plan nicht wieder durchgeführt.", this.Name, yPlan.Name);
							}
							else
							{
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Da beim letzten Mal fehlerhaft und Wiederholen im Fehlerfall deaktiviert, wird nach Standardintervall weitergemacht.", this.Name, yPlan.Name);
							}
						}
					}

					if (yPlan.PeriodeType == SchedulePeriodeType.Once)
					{
						// EINMALIG
						if (lastTryFailed)
						{
							occurance = yPlan.GetNextOccurrance(lastTry);
							// A one-time plan with no occurrence after the failed try is rerun at
							// the retry time, or never if that is MaxValue.
							if (occurance.Datum >= DateTime.MaxValue)
							{
								occurance.Datum = repeatOnErrorEarliest;
								occurance.Reason = String.Format("Letzter Versuch des EINMALIGEN Plans war fehlerhaft, daher wiederholen: {0:dd.MM.yyyy HH:mm:ss}", occurance.Datum);
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: {2}", this.Name, yPlan.Name, occurance.Reason);
							}
							else if (repeatOnErrorEarliest < DateTime.MaxValue && occurance.Datum < repeatOnErrorEarliest)
							{
								occurance.Datum = repeatOnErrorEarliest;
								occurance.Reason = String.Format("Letzter Versuch des EINMALIGEN Plans war fehlerhaft, er wurde zwar umgeplant, aber aufgrund Fehler erst wiederholen um: {0:dd.MM.yyyy HH:mm:ss}", occurance.Datum);
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: {2}", this.Name, yPlan.Name, occurance.Reason);
							}
							else
							{
								occurance.Reason = String.Format("Letzter Versuch des EINMALIGEN Plans war fehlerhaft, aber er wurde umgeplant, daher wiederholen um: {0:dd.MM.yyyy HH:mm:ss}", occurance.Datum);
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: {2}", this.Name, yPlan.Name, occurance.Reason);
							}
						}
						else
						{
							occurance = yPlan.GetNextOccurrance(lastTry);
							if (occurance.Datum >= DateTime.MaxValue)
							{
								occurance.Reason = String.Format("Letzter Versuch des EINMALIGEN Plans war OK, daher nun nicht mehr durchführen.");
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: {2}", this.Name, yPlan.Name, occurance.Reason);
							}
							else
							{
								occurance.Reason = String.Format("Letzter Versuch des EINMALIGEN Plans war OK, wurde jedoch umgeplant, daher nun durchführen um: {0:dd.MM.yyyy HH:mm:ss}", occurance.Datum);
								DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: {2}", this.Name, yPlan.Name, occurance.Reason);
							}
						}
					}
					else
					{
						// NICHT EINMALIG
						occurance = yPlan.GetNextOccurrance(lastTry);
					}

          		
					// This applies to every plan type. For example, a recurring plan whose next
					// time is 09:05 after a failed 09:00 try with a 15 minute delay is moved to
					// 09:15.
					if (occurance.Datum < repeatOnErrorEarliest)
					{
						if (repeatOnErrorEarliest == DateTime.MaxValue)
						{
							occurance.Reason = String.Format("Beim letzten Mal Fehler, soll nicht mehr versucht werden.");
						}
						else
						{
							occurance.Reason = String.Format("Aufgrund Fehler in Reprobation, daher nicht vor {0:dd.MM.yyyy HH:mm:ss}.", repeatOnErrorEarliest);
						}
						occurance.Datum = repeatOnErrorEarliest;
					}

					DebugLog.WriteLine(_logChannel, "Schedule {0}, Plan {1}: Nächster Zeitpunkt: {2:dd.MM.yyyy HH:mm:ss}", this.Name, yPlan.Name, occurance.Datum);
				}
				else
				{
					occurance.Reason = "Der Plan ist nicht aktiv!";
					DebugLog.WriteLine(_logChannel, "Schedule {0}: Der Plan {1} ist nicht aktiv!", this.Name, yPlan.Name);
				}
			}
			catch(Exception ex)
			{
				el.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// Errors are logged only, never rethrown.
			if(el.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Ermitteln des nächsten Auftretens von Schedule {0}:\r\n{1}", this.Name, el);
			}
			return occurance;
		}
		#endregion Methoden

		#region Overrides
		public override string ToString()
		{
			return string.Format("{0}[{1}] [{2}]", ID, Name, CommaSeparated.GetList(_plans));
		}
		#endregion Overrides

		#region IXmlNodeSavable
		public void ReadFromXmlNode(XmlNode yNode)
		{
			_id = XmlHelper.GetAttributeValue("ID", System.Guid.Empty, yNode);
			// A missing or empty ID is replaced, so a loaded schedule never keeps Guid.Empty.
			if (_id == System.Guid.Empty) { _id = System.Guid.NewGuid(); }
			_name = XmlHelper.GetAttributeValue("Name", "", yNode);
			_description = XmlHelper.GetAttributeValue("Description", "", yNode);
			_repeatOnError = XmlHelper.GetAttributeValue("RepeatOnError", false, yNode);
			// TimeSpan.ToString in WriteToXmlNode writes a form such as "00:15:00" that
			// TimeSpan.Parse reads back.
			string rod = XmlHelper.GetAttributeValue("RepeatOnErrorDelay", "", yNode);
			try
			{
				// An empty or unparsable value keeps the current delay, because parse errors are
				// swallowed.
				if (rod != "")
				{
					_repeatOnErrorDelay = TimeSpan.Parse(rod);
				}
			}
			catch
			{
			}

			XmlNode aParams = XmlHelper.GetSubNode("Parameters", yNode);
			// Without a Parameters node, the previous _parameters stays in place.
			if (aParams != null)
			{
				ExceptionListener el = new ExceptionListener("CreateArgsFromXmlNode");
				_parameters = ActionArgs.CreateArgsFromXmlNode(aParams, el) as ScheduleActionArgs;
				// A result that is not ScheduleActionArgs becomes empty args; creation errors are
				// only logged.
				if (_parameters == null)
				{
					_parameters = new ScheduleActionArgs();
				}
				if (el.HasCatchedExceptions)
				{
					DebugLog.WriteLine("Fehler beim Instanzieren der ScheduledActionArgs:\r\n{0}", el);
				}
			}

			// The collection is cleared first, so reading into an existing schedule replaces its
			// plans instead of appending to them.
			_plans.Clear();
			XmlHelper.FillFromSubNode(this._plans, "Occurrences", yNode);
		}

		public void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			XmlHelper.SetAttributeValue("ID", _id, yNode, yDocument);
			XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
			XmlHelper.SetAttributeValue("Description", _description, yNode, yDocument);
			XmlHelper.SetAttributeValue("RepeatOnError", _repeatOnError, yNode, yDocument);
			XmlHelper.SetAttributeValue("RepeatOnErrorDelay", _repeatOnErrorDelay.ToString(), yNode, yDocument);
			// Reading the Parameters property means empty args are written when none were set.
			XmlHelper.WriteToSubNode(Parameters, "Parameters", yNode, yDocument);
			XmlHelper.WriteToSubNode(this._plans, "Occurrences", yNode, yDocument);
		}
		#endregion IXmlNodeSavable

		#region Editable Object
		/// <summary>
		/// Nested BeginEdit calls are counted by the depth of the snapshot stack.
		/// </summary>
		public bool InEditMode { get { return (_editStack.Count > 0); } }

		/// <summary>
		/// The top snapshot is discarded, which keeps the current values, and plans and parameters
		/// commit their own edits.
		/// </summary>
		public void EndEdit()
		{
			if (_editStack.Count > 0)
			{
                _editStack.Pop();
			}
			_plans.EndEdit();
			if (_parameters != null)
			{
				_parameters.EndEdit();
			}
		}

		/// <summary>
		/// Scalar fields come back from the top snapshot. The plans and parameter contents are
		/// restored by their own CancelEdit, since ImportFlat does not copy them.
		/// </summary>
		public void CancelEdit()
		{
			if (_editStack.Count > 0)
			{
				Schedule other = _editStack.Pop() as Schedule;
				ImportFlat(other);
			}
			_plans.CancelEdit();
			if (_parameters != null)
			{
				_parameters.CancelEdit();
			}
		}

		public void BeginEdit()
		{
			Schedule snapshot = new Schedule();
			snapshot.ImportFlat(this);
			_editStack.Push(snapshot);
			_plans.BeginEdit();
			// This goes through the property, so missing parameters are created here and later
			// EndEdit or CancelEdit calls reach them.
			Parameters.BeginEdit();
		}

		/// <summary>
		/// Copies the ID, the name, the description, the retry settings and the parameters
		/// reference, but not the plan collection, so snapshot and original share the same
		/// parameters object.
		/// </summary>
		private void ImportFlat(Schedule yOtherObject)
		{
			this._id = yOtherObject._id;
			this._name = String.Copy(yOtherObject._name);
			this._parameters = yOtherObject._parameters;
			this._repeatOnError = yOtherObject._repeatOnError;
			this._repeatOnErrorDelay = yOtherObject._repeatOnErrorDelay;
			this._description = yOtherObject._description;
		}

		/// <summary>
		/// Holds one flat Schedule snapshot for each open BeginEdit.
		/// </summary>
		private Stack _editStack = new Stack();
		#endregion Editable Object
	}
}
