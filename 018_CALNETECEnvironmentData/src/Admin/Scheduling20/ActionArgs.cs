/*
 * Holds named string parameters for a scheduled action and moves them to and from XML.
 * WriteToXmlNode stores the runtime type's full name and assembly name plus one ParameterValue
 * child per entry, and CreateArgsFromXmlNode reads those attributes back to create the matching
 * subclass, which then fills itself in ReadFromXmlNode. Typed getters parse the stored strings and
 * fall back to a caller default. A stack of deep-copied tables backs IEditableObject, and
 * ScheduleActionArgs reads, writes and edits its ScheduleActionDef alongside the base table.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Environment.Data.Admin.Scheduling20
{
	[Serializable]
	public class ActionArgs : IXmlNodeSaveable, IEditableObject
	{
		#region static

		/// <summary>
		/// Never returns null: a type that cannot be loaded or created, or a failure while reading,
		/// is reported to yListener instead of thrown. An exception inside ReadFromXmlNode keeps
		/// the instance already created, with whatever entries were read before it.
		/// </summary>
		public static ActionArgs CreateArgsFromXmlNode(XmlNode yNode, ExceptionListener yListener)
		{
			ActionArgs ret = null;
			try
			{
				Type tBase = typeof(ActionArgs);

				// A missing attribute falls back to ActionArgs in its own assembly. The cast below
				// then keeps it as a plain ActionArgs and reads its parameters.
				string argsClassName = XmlHelper.GetAttributeValue("ArgsClassName", tBase.FullName, yNode);
				string argsAssemblyName = XmlHelper.GetAttributeValue("ArgsAssemblyName", tBase.Assembly.GetName().Name, yNode);

				DebugLog.WriteLine("Lade Typ {0}, {1}...", argsClassName, argsAssemblyName);
				Type tArgs = Type.GetType(string.Format("{0}, {1}", argsClassName, argsAssemblyName), true, true);
				if (tArgs == null)
				{
					DebugLog.WriteLine("Typ {0}, {1} konnte nicht geladen werden.", argsClassName, argsAssemblyName);
				}
				else
				{
					DebugLog.WriteLine("Laden des Typs {0}, {1} erfolgreich.", argsClassName, argsAssemblyName);
				}

				// ActionArgs and all its subclasses survive this cast. Any type that is not an
				// ActionArgs is dropped and replaced by the plain fallback without reading
				// its parameters.
				ret = Activator.CreateInstance(tArgs) as ActionArgs;

				if (ret != null)
				{
					ret.ReadFromXmlNode(yNode);
				}
			}
			catch (Exception ex)
			{
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			// Reached with null when the type lookup throws or the loaded type is not an
			// ActionArgs.
			if (ret == null)
			{
				ret = new ActionArgs();
			}

			return ret;
		}

		#endregion

		#region Ctor
		public ActionArgs()
		{}
		#endregion

		#region member
		private Hashtable _htParameters = new Hashtable();

		/// <summary>
		/// GetInt32 formats and parses numbers with this fixed culture, so stored numbers do not
		/// depend on the machine's culture.
		/// </summary>
		static private CultureInfo _unsereCulture = new CultureInfo("de-AT");

		#endregion

		#region properties
		public string this[string yName]
		{
			set
			{
				_htParameters[yName] = value;
			}
		}

		public void SetParameterValue(string yName, bool yValue)
		{
			string bVal = yValue ? bool.TrueString : bool.FalseString;
			SetParameterValue(yName, bVal);
		}

		public void SetParameterValue(string yName, string yValue)
		{
			this[yName] = yValue;
		}

		/// <summary>
		/// A missing key or a value that is not a string yields yDefault.
		/// </summary>
		public string this[string yName, string yDefault]
		{
			get
			{
				string ret = _htParameters[yName] as string;
				if (ret == null)
				{
					ret = yDefault;
				}
				return ret;
			}
		}

		/// <summary>
		/// Text that bool.Parse rejects, for example "yes", also yields yDefault rather than an
		/// exception.
		/// </summary>
		public bool this[string yName, bool yDefault]
		{
			get
			{
				string ret = _htParameters[yName] as string;
				if (ret != null)
				{
					try
					{
						return bool.Parse(ret);
					}
					catch {}
				}

				return yDefault;
			}
		}
		
		/// <summary>
		/// Returns a snapshot copy; entries come in the Hashtable's unspecified order, which
		/// matches the order of Values for the same unchanged table.
		/// </summary>
		public string[] Names
		{
			get
			{
				return new ArrayList(_htParameters.Keys).ToArray(typeof(string)) as string[];
			}
		}

		public string[] Values
		{
			get
			{
				return new ArrayList(_htParameters.Values).ToArray(typeof(string)) as string[];
			}
		}

		#endregion

		#region Virtual Members

		public virtual bool NameLimitation
		{
			get
			{
				return false;
			}
		}

		public virtual string[] PossibleNames
		{
			get
			{
				return new string[0];
			}
		}

		#endregion

		/// <summary>
		/// The default is turned into "True" or "False" so that a missing entry parses back to it;
		/// an empty or unparsable stored text also returns yDefault.
		/// </summary>
		public bool GetBoolean(string yName, bool yDefault)
		{
			string sVal = this[yName, yDefault.ToString(CultureInfo.InvariantCulture)];

			bool ret = yDefault;
			try
			{
				if (sVal != "")
				{
					ret = bool.Parse(sVal);
				}
			}
			catch {}

			return ret;
		}

		/// <summary>
		/// For example a stored "42" returns 42, while "abc" or an empty entry returns yDefault
		/// because the parse error is swallowed.
		/// </summary>
		public int GetInt32(string yName, int yDefault)
		{
			string sVal = this[yName, yDefault.ToString(_unsereCulture)];

			int ret = yDefault;
			try
			{
				if (sVal != "")
				{
					ret = int.Parse(sVal, _unsereCulture);
				}
			}
			catch {}

			return ret;
		}

		public void Remove(string yName)
		{
			if (_htParameters.ContainsKey(yName))
			{
				_htParameters.Remove(yName);
			}
		}

		/// <summary>
		/// Replaces rather than merges, since the table is cleared first. The text nodes of each
		/// ParameterValue child are concatenated, so a value split over several text nodes comes
		/// back whole; other child node types are ignored.
		/// </summary>
		public virtual void ReadFromXmlNode(XmlNode yNode)
		{
			_htParameters.Clear();
			foreach (XmlNode child in yNode.ChildNodes)
			{
				if (child.LocalName == "ParameterValue")
				{
					string sName = XmlHelper.GetAttributeValue("Name", "", child);
					string sValue = "";

					if (sName != "")
					{
						foreach (object o in child.ChildNodes)
						{
							XmlText txt = o as XmlText;
							if (txt != null)
							{
								sValue += txt.Value;
							}
						}
					}

					_htParameters[sName] = sValue;
				}
			}
		}
		
		/// <summary>
		/// Records this.GetType() rather than ActionArgs, so CreateArgsFromXmlNode can recreate the
		/// same subclass from the node.
		/// </summary>
		public virtual void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			// Argumenteigenschaften
			Type tMe = this.GetType();
			XmlHelper.SetAttributeValue("ArgsClassName", tMe.FullName, yNode, yDocument);
			XmlHelper.SetAttributeValue("ArgsAssemblyName", tMe.Assembly.GetName().Name, yNode, yDocument);

			// Parameter
			foreach (DictionaryEntry pair in _htParameters)
			{
				XmlNode value = XmlHelper.CreateSubNode("ParameterValue", yNode, yDocument);
				XmlHelper.SetAttributeValue("Name", pair.Key as string, value, yDocument);

				XmlText txtValue = yDocument.CreateTextNode(pair.Value as string);
				value.AppendChild(txtValue);
			}

		}

		#region IEditableObject Members
		/// <summary>
		/// Each BeginEdit pushes one snapshot, so edits can nest; the top snapshot belongs to the
		/// innermost open edit.
		/// </summary>
		private Stack _editStack = new Stack();

		public virtual bool InEditMode
		{
			get
			{
				return (_editStack.Count > 0);
			}
		}

		/// <summary>
		/// Commits by discarding the innermost snapshot; does nothing when no edit is open.
		/// </summary>
		public virtual void EndEdit()
		{
			if (_editStack.Count > 0)
			{
				_editStack.Pop();
			}
		}

		/// <summary>
		/// Restores the table saved by the matching BeginEdit, dropping every change made since
		/// then.
		/// </summary>
		public virtual void CancelEdit()
		{
			if (_editStack.Count > 0)
			{
				_htParameters = _editStack.Pop() as Hashtable;
			}
		}

		/// <summary>
		/// The copy goes through serialization, so later changes to the live table do not reach the
		/// snapshot.
		/// </summary>
		public virtual void BeginEdit()
		{
			Hashtable ht = DeepCloner.CloneWithSerialize<Hashtable>(_htParameters);
			_editStack.Push(ht);
		}

		#endregion
	}

	[Serializable]
	public class ScheduleActionArgs : ActionArgs
	{
		#region ctor
		public ScheduleActionArgs()
			: base()
		{}
		#endregion

		#region member
		private ScheduleActionDef _actionDef = new ScheduleActionDef();
		#endregion

		#region properties
		
		public ScheduleActionDef ActionDefintion
		{
			get
			{
				return _actionDef;
			}
		}

		public virtual bool UseTypeSafeControl
		{
			get
			{
				return false;
			}
		}

		public virtual string TypeSafeControlAssemblyName
		{
			get
			{
				return "";
			}
		}

		public virtual string TypeSafeControlFullClassName
		{
			get
			{
				return "";
			}
		}

		#endregion

		#region ue

		/// <summary>
		/// The ActionDef data lives in an ActionDef sub node beside the ParameterValue children.
		/// </summary>
		public override void ReadFromXmlNode(XmlNode yNode)
		{
			base.ReadFromXmlNode (yNode);
			XmlHelper.FillFromSubNode(_actionDef, "ActionDef", yNode);
		}
		
		public override void WriteToXmlNode(XmlNode yNode, XmlDocument yDocument)
		{
			base.WriteToXmlNode(yNode, yDocument);
			XmlHelper.WriteToSubNode(_actionDef, "ActionDef", yNode, yDocument);
		}

		public override void BeginEdit()
		{
			base.BeginEdit();
			_actionDef.BeginEdit();
		}

		public override void CancelEdit()
		{
			base.CancelEdit();
			_actionDef.CancelEdit();
		}

		public override void EndEdit()
		{
			base.EndEdit();
			_actionDef.EndEdit();
		}
		#endregion
	}
}
