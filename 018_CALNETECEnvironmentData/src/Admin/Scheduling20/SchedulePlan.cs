/*
 * Defines when a scheduled action runs: a first occurrence, a period type with a count, a set of
 * allowed weekdays, an active flag and its own action parameters, all persisted as XML attributes
 * plus a Parameters sub-node. GetNextOccurrance walks forward from FirstOccurance in steps
 * computed by InternGetNextOccurrance. It stops at the first date after a given last occurrence
 * that falls on an allowed weekday, with limits for non-advancing steps, a ten-year horizon and a
 * million iterations. GetNextOccuranceAfterNow repeats this until the date is no longer in the
 * past. Edits are undone through a snapshot stack that also drives the parameters' own edit calls.
 */
using System;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	/// <summary>
	/// Definition eines Zeitplanes für die Aktion yScheduleActionMame
	/// </summary>
	[Serializable]
	public sealed class SchedulePlan
		: IXmlNodeSaveable
		, IIDTaintedObject
		, System.ComponentModel.IEditableObject
		, IScheduleActionArgsHolder
	{
		/// <summary>
		/// Shared by all plans; GetNextOccurrance writes each accepted candidate to this channel.
		/// </summary>
		private static CALNETEC.Common.DebugLog.LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("ScheduleManager20");

		#region IXmlNodeSaveable Members

		public bool InEditMode
		{
			get { return _editStack.Count > 0; }
		}

		/// <summary>
		/// Drops the innermost snapshot and ends the parameters' edit; nothing happens when no edit
		/// is open.
		/// </summary>
		public void EndEdit()
		{
			if (_editStack.Count > 0)
			{
				_editStack.Pop();
				if (_parameters != null)
				{
					_parameters.EndEdit();
				}
			}
		}

		/// <summary>
		/// Restoring the snapshot also puts back the parameters reference held at BeginEdit, and
		/// that object's edit is then cancelled.
		/// </summary>
		public void CancelEdit()
		{
			if (_editStack.Count > 0)
			{
				SchedulePlan backup = _editStack.Pop() as SchedulePlan;
				ImportFlat(backup);
				if (_parameters != null)
				{
					_parameters.CancelEdit();
				}
			}
		}

		/// <summary>
		/// The Parameters getter creates arguments if they are null, so EndEdit and CancelEdit
		/// later find them set.
		/// </summary>
		public void BeginEdit()
		{
			SchedulePlan backup = new SchedulePlan();
			backup.ImportFlat(this);
			_editStack.Push(backup);
			this.Parameters.BeginEdit();
		}

		private Stack _editStack = new Stack();
		#endregion

		#region Felder
		/// <summary>
		/// A new plan gets a fresh ID; ReadFromXmlNode keeps a stored one and only generates a new
		/// one when the attribute is missing.
		/// </summary>
		private System.Guid _id = System.Guid.NewGuid();
		private int _periodeCount = 0;
		private SchedulePeriodeType _periodeType = SchedulePeriodeType.Once;
		private string _name = "";
		private string _description = "";

		/// <summary>
		/// Set to all seven days by the constructors and the ActiveDOWs setter, but ReadFromXmlNode
		/// can leave it empty, which GetNextOccurrance treats as no allowed day.
		/// </summary>
		private System.DayOfWeek[] _activeDOWs;
		private bool _overrideParameters = false;
		#endregion
		private bool _active = true;
		/// <summary>
		/// Darf nicht früher als der FirstOccurance liegen,
		/// ebenso ist der Zeitraum zwischen LastOccuranceTry und FirstOccurance der Replur-Periode, die in
		/// PeriodType festgelegt ist, auszuwählen
		/// </summary>
		private System.DateTime _firstOccurance = System.DateTime.Now;
		private ScheduleActionArgs _parameters = new ScheduleActionArgs();

		/// <summary>
		/// Returns a new array on each call, so callers may change it freely.
		/// </summary>
		public static DayOfWeek[] GetAllDOWs()
		{
			return new System.DayOfWeek[] { System.DayOfWeek.Monday, System.DayOfWeek.Tuesday, System.DayOfWeek.Wednesday, System.DayOfWeek.Thursday, System.DayOfWeek.Friday, System.DayOfWeek.Saturday, System.DayOfWeek.Sunday };
		}

		#region Konstruktoren und Destruktoren
		public SchedulePlan()
			: base()
		{
			_activeDOWs = GetAllDOWs();
		}

		public SchedulePlan(System.Xml.XmlNode yNode)
			: base()
		{
			_activeDOWs = GetAllDOWs();
			ReadFromXmlNode(yNode);
		}
		#endregion

		public System.Guid ID
		{
			get { return _id; }
		}

		/// <summary>
		/// The getter hands out the stored array itself. The setter maps null and an empty array to
		/// all seven days.
		/// </summary>
		public DayOfWeek[] ActiveDOWs
		{
			get { return _activeDOWs; }
			set
			{
				_activeDOWs = value;
				if (_activeDOWs == null)
				{
					_activeDOWs = new DayOfWeek[0];
				}
				if (_activeDOWs.Length == 0)
				{
					_activeDOWs = GetAllDOWs();
				}
			}
		}


		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}
		/// <summary>
		/// Setting 0 forces Once; a non-zero count leaves the type unchanged, so a Once plan stays
		/// Once.
		/// </summary>
		public int PeriodeCount
		{
			get { return _periodeCount; }
			set
			{
				_periodeCount = value;
				if (_periodeCount == 0)
				{
					_periodeType = SchedulePeriodeType.Once;
				}
			}
		}

		/// <summary>
		/// Choosing Once resets the count to 0; other types keep the current count, which may still
		/// be 0.
		/// </summary>
		public SchedulePeriodeType PeriodeType
		{
			get { return _periodeType; }
			set
			{
				_periodeType = value;
				if (_periodeType == SchedulePeriodeType.Once)
				{
					_periodeCount = 0;
				}
			}
		}

		/// <summary>
		/// DateTime.MinValue is treated as unset and replaced by the current time.
		/// </summary>
		public System.DateTime FirstOccurance
		{
			get { return _firstOccurance; }
			set
			{
				_firstOccurance = value;
				if (_firstOccurance == System.DateTime.MinValue)
				{
					_firstOccurance = System.DateTime.Now;
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public bool OverrideParameters
		{
			get { return _overrideParameters; }
			set { _overrideParameters = value; }
		}

		/// <summary>
		/// Never returns null: a null value set here is replaced by fresh empty arguments on the
		/// next read.
		/// </summary>
		public ScheduleActionArgs Parameters
		{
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

		#region Occurances-Code

		/// <summary>
		/// liefert Datum des letzten Versuches
		/// </summary>
		private System.DateTime _lastOccuranceTry = System.DateTime.MinValue;
		public System.DateTime LastOccuranceTry
		{
			get { return _lastOccuranceTry; }
		}
		/// <summary>
		/// liefert Datum des letzten erfolgreichen Vorkommnisses
		/// </summary>
		private System.DateTime _lastOccuranceOK = System.DateTime.MinValue;
		public System.DateTime LastOccuranceOK
		{
			get { return _lastOccuranceOK; }
		}

		/// <summary>
		/// Both timestamps are set only here and are not part of the XML that WriteToXmlNode
		/// writes.
		/// </summary>
		public void FillOccuranceFromPersist(System.DateTime yLastOccuranceTry, System.DateTime yLastOccuranceOK)
		{
			_lastOccuranceOK = yLastOccuranceOK;
			_lastOccuranceTry = yLastOccuranceTry;
		}


		[Serializable]
		public class SchedulePlanOccurance
		{
			#region Felder
			private System.DateTime _datum = System.DateTime.MinValue;
			private string _reason = "";
			#endregion

			#region Konstruktoren und Destruktoren
			public SchedulePlanOccurance()
				: base()
			{
			}
			#endregion

			public System.DateTime Datum
			{
				get { return _datum; }
				set { _datum = value; }
			}
			public string Reason
			{
				get { return _reason; }
				set { _reason = value; }
			}
		}


		/// <summary>
		/// Starts at FirstOccurance and keeps asking GetNextOccurrance for the date after the
		/// current one until that date is no longer before now. A future FirstOccurance comes back
		/// as it is, with an empty reason; a Once plan whose date has passed yields MaxValue on the
		/// first step.
		/// </summary>
		public SchedulePlanOccurance GetNextOccuranceAfterNow()
		{
			SchedulePlanOccurance next = new SchedulePlanOccurance();

			//da das ursprüngliche Datum nicht mehr vorkommt muss ich es hochrechnen bis es in der Zukunft liegt
			next.Datum = this.FirstOccurance;
			System.DateTime before = System.DateTime.MinValue;
			while (next.Datum < System.DateTime.Now)
			{
				next = GetNextOccurrance(next.Datum);
				if (next.Datum == before)
				{
					//Dann kann ich abbrechen, da sich die Berechnung nicht ändert
					break;
				}
				before = next.Datum;
			}

			return next;
		}


		/// <summary>
		/// Returns the first plan date strictly after yLastOccurrence. MaxValue as input means the
		/// plan has ended; a Once plan gives FirstOccurance until that date is reached and MaxValue
		/// afterwards.
		/// </summary>
		public SchedulePlanOccurance GetNextOccurrance(System.DateTime yLastOccurrence)
		{
			SchedulePlanOccurance result = new SchedulePlanOccurance();
			if (yLastOccurrence == System.DateTime.MaxValue)
			{
				result.Datum = System.DateTime.MaxValue;
				result.Reason = "Bereits beendet?";
				return result;
			}

			if (this.PeriodeType == SchedulePeriodeType.Once)
			{
				result.Datum = _firstOccurance;
				result.Reason = "Nur ein geplantes Vorkommnis";
				if (yLastOccurrence >= result.Datum)
				{
					result.Datum = System.DateTime.MaxValue; //dann wird das nächste nie mehr passieren....
					result.Reason = "Einziges Vorkommnis bereits erledigt.";
				}
			}
			else
			{
				// Recurring plans are walked from FirstOccurance on every call, stepping until
				// they pass yLastOccurrence.
				System.DateTime currentOccurance = _firstOccurance;
				// A candidate more than ten years ahead of now ends the search with MaxValue.
				System.DateTime grenzDatum = System.DateTime.Now.AddYears(10);
				System.Collections.ArrayList allDOWs = new System.Collections.ArrayList(_activeDOWs);
				// When yLastOccurrence is before FirstOccurance, FirstOccurance itself is the
				// first candidate; otherwise the walk begins with the first step after it.
				bool macheErstesVorkommnis = true;
				if (yLastOccurrence >= _firstOccurance)
				{
					macheErstesVorkommnis = false;
				}
				else
				{
					result.Datum = currentOccurance;
					result.Reason = "Erstes Vorkommnis";
				}
				int cnt = 0;
				// Cap of one million steps; when it is reached, the last candidate is returned as
				// it stands.
				while (cnt < 1000000)
				{
					cnt++;
					if (!macheErstesVorkommnis)
					{
						result = InternGetNextOccurrance(currentOccurance, currentOccurance == _firstOccurance);
						// A step that does not move, such as Hours with PeriodeCount 0 read from
						// XML, ends the walk with MaxValue.
						if (currentOccurance == result.Datum)
						{
							result.Datum = System.DateTime.MaxValue;
							result.Reason = "Endlosschleife unterbunden.";
							break;
						}
					}
					if (result.Datum > grenzDatum)
					{
						result.Datum = System.DateTime.MaxValue;
						result.Reason = string.Format("Grenzdatum {0:dd.MM.yyyy HH:mm:ss} überschritten!", grenzDatum);
						break;
					}
					if (result.Datum == System.DateTime.MaxValue || result.Datum == System.DateTime.MinValue)
					{
						result.Datum = System.DateTime.MaxValue;
						break; //ergibt hoffentlich kein Überschreitungsproblem??
					}
					else if (allDOWs.Count == 0)
					{
						result.Datum = System.DateTime.MaxValue;
						result.Reason = "Es sind keine Wochentage erlaubt!";
						break;
					}
					else
					{
						// Each candidate passes through DataHelpers.SnapToDateTime with
						// yLastOccurrence before the comparison.
						result.Datum = CALNETEC.Common.DataHelpers.SnapToDateTime(result.Datum, yLastOccurrence);
						// Accepted only when it lies after yLastOccurrence on an allowed weekday;
						// otherwise the walk continues from this candidate. Example, if the snap
						// leaves dates unchanged: Days with count 1 from Monday 08:00, only
						// Wednesday allowed, last occurrence Monday 08:00, steps to Tuesday,
						// rejects it, then stops at Wednesday 08:00.
						if (result.Datum > yLastOccurrence)
						{
							if (allDOWs.Contains(result.Datum.DayOfWeek))
							{
								CALNETEC.Common.DebugLog.WriteLine(_logChannel, "{0:dd.MM.yyyy HH:mm:ss.ffff} liegt nach {1:dd.MM.yyyy HH:mm:ss.ffff}, Wochentag {2} ist erlaubt, daher gültige Planzeit.", result.Datum, yLastOccurrence, result.Datum.DayOfWeek);
								break;
							}
						}
						currentOccurance = result.Datum;
						// In first-occurrence mode the loop head skips the step, so the next
						// candidate is computed here instead.
						if (macheErstesVorkommnis)
						{
							result = InternGetNextOccurrance(currentOccurance, currentOccurance == _firstOccurance);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds PeriodeCount units of the period type to yLastOccurrence, or to FirstOccurance when
		/// DataHelpers.IsNeutralVonDatum reports the date as neutral. Weeks count as seven days
		/// each; AddMonths and AddYears clamp the day, e.g. January 31 plus one month gives the
		/// last day of February. Once and unknown types give MaxValue.
		/// </summary>
		private SchedulePlanOccurance InternGetNextOccurrance(System.DateTime yLastOccurrence, bool yIsErstDatum)
		{
			SchedulePlanOccurance result = new SchedulePlanOccurance();
			result.Datum = System.DateTime.MaxValue;
			System.DateTime baseDate;
			if (CALNETEC.Common.DataHelpers.IsNeutralVonDatum(yLastOccurrence))
			{
				baseDate = this.FirstOccurance; //so bei Sonderdefinition vom Aufrufer als ErstDatum
				result.Reason += string.Format(" von Erstdatum {0:dd.MM.yyyy HH:mm:ss} weggerechnet", this.FirstOccurance);
			}
			else
			{
				baseDate = yLastOccurrence;
				if (yIsErstDatum)
				{
					result.Reason += string.Format(" von Erstdatum {0:dd.MM.yyyy HH:mm:ss} weggerechnet", yLastOccurrence);
				}
			}
			switch (PeriodeType)
			{
				case SchedulePeriodeType.Days:
					result.Datum = baseDate.AddDays(_periodeCount);
					result.Reason += string.Format(" {0} Tage später", _periodeCount);
					break;
				case SchedulePeriodeType.Hours:
					result.Datum = baseDate.AddHours(_periodeCount);
					result.Reason += string.Format(" {0} Stunden später", _periodeCount);
					break;
				case SchedulePeriodeType.Minutes:
					result.Datum = baseDate.AddMinutes(_periodeCount);
					result.Reason += string.Format(" {0} Minuten später", _periodeCount);
					break;
				case SchedulePeriodeType.Months:
					result.Datum = baseDate.AddMonths(_periodeCount);
					result.Reason += string.Format(" {0} Monate später", _periodeCount);
					break;
				case SchedulePeriodeType.Weeks:
					result.Datum = baseDate.AddDays(_periodeCount * 7);
					result.Reason += string.Format(" {0} Wochen später", _periodeCount);
					break;
				case SchedulePeriodeType.Years:
					result.Datum = baseDate.AddYears(_periodeCount);
					result.Reason += string.Format(" {0} Jahre später", _periodeCount);
					break;
				case SchedulePeriodeType.Once:
				default:
					//Once darf hier eigentlich nicht vorkommen
					result.Datum = System.DateTime.MaxValue;
					result.Reason += " nur einmaliges Vorkommnis";
					break;
			}
			// A result before FirstOccurance, e.g. from a negative count, is raised to
			// FirstOccurance with a new reason.
			if (result.Datum < FirstOccurance)
			{
				result.Datum = FirstOccurance;
				result.Reason = "errechnet früher als erstes Vorkommnis -> erstes Vorkommnis";
			}
			return result;
		}
		#endregion
		/// <summary>
		/// Name, first occurrence in general date format, count and period type, in brackets after
		/// a leading space.
		/// </summary>
		public override string ToString()
		{
			return string.Format(" [{0} {1}, alle {2} {3}]", this._name, this._firstOccurance.ToString("G"), this._periodeCount, this._periodeType);
		}
		/// <summary>
		/// Builds a German display text. Once gives only "Einmalig"; a count of 0 or 1 picks the
		/// singular wording, e.g. Weeks with 1 gives "Jede Woche", while Days with 3 gives "Alle 3
		/// Tage". Weekday names come from the given culture and are listed only when ActiveDOWs
		/// does not hold exactly seven entries.
		/// </summary>
		public string GetPlanBeschreibung(System.Globalization.CultureInfo yCI)
		{
			string result = "";
			if (this.PeriodeType == CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Once)
			{
				result += "Einmalig";
			}
			else
			{
				if (this.PeriodeCount <= 1)
				{
					switch (this.PeriodeType)
					{
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Years:
							result += "Jedes Jahr";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Months:
							result += "Jedes Monat";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Weeks:
							result += "Jede Woche"; ;
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Days:
							result += "Jeden Tag"; ;
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Hours:
							result += "Alle Stunden"; ;
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Minutes:
							result += "Alle Minuten"; ;
							break;
					}
				}
				else
				{
					string txt = "";
					switch (this.PeriodeType)
					{
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Years:
							txt = "Alle {0} Jahre";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Months:
							txt = "Alle {0} Monate";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Weeks:
							txt = "Alle {0} Wochen";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Days:
							txt = "Alle {0} Tage";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Hours:
							txt = "Alle {0} Stunden";
							break;
						case CALNETEC.Environment.Data.Admin.Scheduling20.SchedulePeriodeType.Minutes:
							txt = "Alle {0} Minuten";
							break;
					}
					result += string.Format(txt, this.PeriodeCount);
				}
				result += string.Format(" beginnend mit {0}, {1}", this.FirstOccurance.ToShortDateString(), this.FirstOccurance.ToShortTimeString());
				if (ActiveDOWs.Length != 7)
				{
					if (ActiveDOWs.Length == 0)
					{
						result += ", JEDOCH AN KEINEM WOCHENTAG";
					}
					else
					{
						result += ", nur am ";
						string wochentage = "";
						foreach (System.DayOfWeek dow in this.ActiveDOWs)
						{
							if (wochentage != "")
							{
								wochentage += ", ";
							}
							// DayNames is indexed by the numeric DayOfWeek value, Sunday being 0.
							wochentage += yCI.DateTimeFormat.DayNames[(int)dow];
						}
						result += wochentage;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Copies the definition fields for the undo stack: the weekday array is cloned, the
		/// parameters object is shared with the source, and the run timestamps are not copied.
		/// </summary>
		private void ImportFlat(SchedulePlan yOtherObject)
		{
			//keine rekursiven ImportFroms da zur Zeit als Undo-Funktionalität verwendet
			_id = yOtherObject._id;
			this._name = yOtherObject._name;
			this._active = yOtherObject._active;
			this._firstOccurance = yOtherObject._firstOccurance;
			this._periodeCount = yOtherObject._periodeCount;
			this._periodeType = yOtherObject._periodeType;
			_activeDOWs = new ArrayList(yOtherObject._activeDOWs).ToArray(typeof(DayOfWeek)) as DayOfWeek[];
			this._overrideParameters = yOtherObject._overrideParameters;
			this._parameters = yOtherObject._parameters;
			this._description = yOtherObject._description;
		}
		#region IXmlNodeSaveable Members

		/// <summary>
		/// Fields are set directly, bypassing the property setters: a missing FirstOccurrence
		/// leaves MinValue instead of the current time, and a stored type keeps a count of 0. Other
		/// missing attributes give a new ID, Active true, Once, empty texts and the current
		/// OverrideParameters.
		/// </summary>
		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
			this._id = CALNETEC.Common.XmlHelper.GetAttributeValue("ID", System.Guid.NewGuid(), yNode);
			_active = CALNETEC.Common.XmlHelper.GetAttributeValue("Active", true, yNode);
			this._firstOccurance = CALNETEC.Common.XmlHelper.GetAttributeValue("FirstOccurrence", System.DateTime.MinValue, yNode);
			this._periodeCount = CALNETEC.Common.XmlHelper.GetAttributeValue("PeriodeCount", 0, yNode);
			this._periodeType = CALNETEC.Common.XmlHelper.GetAttributeValue("PeriodeType", SchedulePeriodeType.Once, yNode);
			_name = CALNETEC.Common.XmlHelper.GetAttributeValue("Name", "", yNode);
			_description = CALNETEC.Common.XmlHelper.GetAttributeValue("Description", "", yNode);
			_overrideParameters = CALNETEC.Common.XmlHelper.GetAttributeValue("OverrideParameters", this._overrideParameters, yNode);
			System.Xml.XmlNode paraNode = CALNETEC.Common.XmlHelper.GetSubNode("Parameters", yNode);
			if (paraNode != null)
			{
				CALNETEC.Common.Exceptions.ExceptionListener listener = new ExceptionListener("ReadFromXmlNode");
				// Arguments of another type become null through the as-cast, and the Parameters
				// getter later replaces them with empty ones. Parse errors are only logged;
				// without a Parameters node the current arguments are kept.
				this._parameters = ActionArgs.CreateArgsFromXmlNode(paraNode, listener) as ScheduleActionArgs;
				if (listener.HasCatchedExceptions)
				{
					CALNETEC.Common.DebugLog.WriteLine("Fehler:\r\n{0}", listener);
				}
			}

			// Weekdays are read from ActiveDOWCount plus ActiveDOW0, ActiveDOW1 and so on, holding
			// numeric values; missing entries read as -1 and are skipped, and a count of 0 leaves
			// no allowed weekday.
			const string activeDOW = "ActiveDOW";
			int dowcount = CALNETEC.Common.XmlHelper.GetAttributeValue(activeDOW + "Count", 0, yNode);
			ArrayList dowlist = new ArrayList();
			for (int i = 0; i < dowcount; i++)
			{
				int dow = CALNETEC.Common.XmlHelper.GetAttributeValue(activeDOW + i.ToString(), -1, yNode);
				if (dow >= 0)
				{
					dowlist.Add((System.DayOfWeek)dow);
				}
			}
			_activeDOWs = dowlist.ToArray(typeof(DayOfWeek)) as DayOfWeek[];
		}

		public void WriteToXmlNode(System.Xml.XmlNode yNode, System.Xml.XmlDocument yDocument)
		{
			CALNETEC.Common.XmlHelper.SetAttributeValue("ID", this._id, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("Active", _active, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("FirstOccurrence", this._firstOccurance, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("PeriodeCount", _periodeCount, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("PeriodeType", this._periodeType, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("Name", _name, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("Description", _description, yNode, yDocument);
			CALNETEC.Common.XmlHelper.SetAttributeValue("OverrideParameters", this._overrideParameters, yNode, yDocument);
			// The Parameters getter guarantees that a sub-node is written even when no arguments
			// were set.
			CALNETEC.Common.XmlHelper.WriteToSubNode(this.Parameters, "Parameters", yNode, yDocument);

			const string activeDOW = "ActiveDOW";
			// Same layout ReadFromXmlNode expects, e.g. Monday and Friday are written as
			// ActiveDOWCount 2, ActiveDOW0 1 and ActiveDOW1 5.
			CALNETEC.Common.XmlHelper.SetAttributeValue(activeDOW + "Count", _activeDOWs.Length, yNode, yDocument);
			for (int i = 0; i < _activeDOWs.Length; i++)
			{
				CALNETEC.Common.XmlHelper.SetAttributeValue(activeDOW + i.ToString(), (int)_activeDOWs[i], yNode, yDocument);
			}
		}
		#endregion
	}
}
