/*
 * Parses command-line style arguments into three collections that the caller sets up beforehand:
 * switches (bare names), named values (name=value) and position-dependent parameters. Parse resets
 * all three and then classifies each argument. A known switch name is checked first, then anything
 * containing '=', and everything else is treated as positional. Names are compared without regard
 * to case by upper-casing both sides. A failure does not stop parsing; it only makes the result
 * false. GetUsage builds a usage line from the same configuration.
 */
using System;
using System.Collections;
using System.Text;

namespace CALNETEC.Common.ParameterHandling
{
	
	//----------------------
	//----------------------
	/// <summary>
	/// Zusammenfassung für ParameterNamedValue.
	/// </summary>
	public class ParameterNamedValue
	{
		// Members
		private string _name = string.Empty;
		/// <summary>
		/// Records whether Value was assigned since creation or the last Reset. Reset clears only
		/// this flag, so the old _value stays stored but is hidden behind the default.
		/// </summary>
		private bool _set = false;
		private string _value = string.Empty;
		private string _defaultValue = string.Empty;
		//------------
		// Construction
		//------------
		public ParameterNamedValue()
		{
		}
		//------------
		// Public Functions & Properties
		//------------
		public string Name
		{
			set
			{
				_name = value;
			}
			get
			{
				return _name;
			}
		}
		//------------
		public string Value
		{
			set
			{
				_value = value;
				_set = true;
			}
			get
			{
				if (!this.Set)
					return this.DefaultValue;
				return _value;
			}
		}
		//------------
		public string ValueWithoutQuotes
		{
			get
			{
				// Strips every leading and trailing double quote, so "\"\"x\"" becomes "x".
				return this.Value.Trim(new char[]{'"'});
			}
		}
		//------------
		public string DefaultValue
		{
			set
			{
				_defaultValue = value;
			}
			get
			{
				return _defaultValue;
			}
		}
		//------------
		public bool Set
		{
			get
			{
				return _set;
			}
		}
		//------------
		public void Reset()
		{
			_set = false;
		}
		//------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für ParameterNamedValueCollection.
	/// </summary>
	public class ParameterNamedValueCollection : CollectionBase
	{
		//------------
		public void Add(string yName, string yDefaultValue)
		{
			ParameterNamedValue value = new ParameterNamedValue();
			value.Name = yName;
			value.DefaultValue = yDefaultValue;
			this.List.Add(value);
		}
		//------------
		public bool SetValue(string yParameterName, string yValue)
		{
			// Only the first parameter whose name matches is updated. An unknown name returns
			// false and changes nothing.
			bool found = false;

			foreach (ParameterNamedValue value in this.List)
			{
				if (value.Name.ToUpper() == yParameterName.ToUpper())
				{
					value.Value = yValue;
					found = true;
					break;
				}
			}

			return found;
		}
		//------------
		public string this[string yParameterName]
		{
			get
			{
				// An unknown name yields an empty string, not an exception. A known but unset name
				// yields its default value.
				string paraValue = string.Empty;
			
				foreach (ParameterNamedValue value in this.List)
				{
					if (value.Name.ToUpper() == yParameterName.ToUpper())
					{
						paraValue = value.Value;
						break;
					}
				}

				return paraValue;
			}
			set
			{
				SetValue(yParameterName, value);
			}
		}
		//------------
		public void Reset()
		{
			foreach (object o in this.List)
			{
				((ParameterNamedValue) o).Reset();
			}
		}
		//------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für ParameterParser.
	/// </summary>
	public class ParameterParser
	{
		//----------------------------------
		// Members
		//----------------------------------
		private PositionDependendParameterCollection _positionDependendParameters = new PositionDependendParameterCollection();
		private ParameterSwitchCollection _switches = new ParameterSwitchCollection();
		private ParameterNamedValueCollection _namedValues = new ParameterNamedValueCollection();
		private string[] _parsedParameters = new string[]{};
		//----------------------------------
		// Construction
		//----------------------------------
		public ParameterParser()
		{

		}
		//----------------------------------
		// Public functions & Properties
		//----------------------------------
		public bool Parse(string[] yParameters)
		{
			// Every argument is still processed after a failure.
			bool success = true;
			this.ResetAll();
			_parsedParameters = yParameters;

			foreach (string para in yParameters)
			{
				// The switch check comes first, so a switch name that contains '=' is never
				// treated as a named value.
				if (_switches.IsSwitchName(para))
				{
					_switches[para] = true;
				}
				else
				{
					// Only the first '=' splits the argument, so "a=b=c" gives name "a" and value
					// "b=c". A leading '=' gives an empty name, which matches only a parameter
					// registered with an empty name.
					int pos = para.IndexOf("=");
					if (pos >= 0)
					{
						string paraName = string.Empty;
						if (pos > 0)
						{
							paraName = para.Substring(0, pos);
						}
						string paraValue = string.Empty;
						if (pos < para.Length - 1)
						{
							paraValue = para.Substring(pos + 1);
						}
						if (!_namedValues.SetValue(paraName, paraValue))
						{
							success = false;
						}
					}
					else
					{
						if (!_positionDependendParameters.FillNextParameter(para))
						{
							success = false;
						}
					}
				}
			}
			// Fails when any required positional parameter received no value.
			if (!_positionDependendParameters.GetValid())
			{
				success = false;
			}
			return success;
		}
		//----------------------------------
		private void ResetAll()
		{
			_positionDependendParameters.Reset();
			_switches.Reset();
			_namedValues.Reset();
		}
		//----------------------------------
		public PositionDependendParameterCollection PositionDependendParameters
		{
			get
			{
				return _positionDependendParameters;
			}
		}
		//----------------------------------
		public ParameterSwitchCollection Switches
		{
			get
			{
				return _switches;
			}
		}
		//----------------------------------
		public ParameterNamedValueCollection NamedValues
		{
			get
			{
				return _namedValues;
			}
		}
		//----------------------------------
		public string[] ParsedParameters
		{
			get
			{
				return _parsedParameters;
			}
		}
		//-------------------------------
		//-------------------------------
		public string GetUsage(string yPrefix, string yPostfix)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(yPrefix);
			StringBuilder textPara = new StringBuilder();
			int iOptionalCount = _positionDependendParameters.OptionalCount;
			bool startWith_SqBr_SqBr = false;
			// The bracket style depends on whether position 1 is optional. With optional a,
			// optional b and required c, the output is " [[<a>] <b>] <c>". With required a,
			// optional b and optional c, it is " [<b> [<c>]]" after " <a>".
			if (_positionDependendParameters.GetOptional(1))
				startWith_SqBr_SqBr = true;
			bool first = true;
			int iCountOptionalFound = 0;
			foreach (PositionDependendParameter para2 in _positionDependendParameters)
			{
				textPara.Append(" ");
				if (para2.Optional)
				{
					iCountOptionalFound++;
					if (startWith_SqBr_SqBr)
					{
						if (first)
							textPara.Append(new string('[', iOptionalCount));
					}
					else
						textPara.Append("[");
				}
				textPara.Append("<" + para2.Name + ">");
				if (para2.Optional)
				{
					if (startWith_SqBr_SqBr)
						textPara.Append("]");
					else if (iCountOptionalFound == iOptionalCount)
						textPara.Append(new string(']', iOptionalCount));
				}
				first = false;
			}
			sb.Append(textPara.ToString());
			foreach (ParameterNamedValue para in this.NamedValues)
			{
				// Named values and switches are always listed as optional, after all positional
				// parameters.
				sb.Append(" [" + para.Name + "=<Wert>]");
			}
			foreach (ParameterSwitch para1 in this.Switches)
			{
				sb.Append(" [" + para1.Name + "]");
			}
			sb.Append(yPostfix);
			return sb.ToString();
		}
		//-------------------------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für ParameterSwitch.
	/// </summary>
	public class ParameterSwitch
	{
		// Members
		//-----------------------
		private string _name = string.Empty;
		private bool _set;
		//-----------------------
		// Construction
		//-----------------------
		public ParameterSwitch()
		{
		}
		//-----------------------
		// Public Functions & Properties
		//-----------------------
		public string Name
		{
			set
			{
				_name = value;
			}
			get
			{
				return _name;
			}
		}
		//-----------------------
		/// <summary>
		/// Liefert zurück ob ein Schalter gesetzt wurde.
		/// </summary>
		public bool Set
		{
			get
			{
				return _set;
			}
			set
			{
				_set = value;
			}
		}
		//-----------------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für ParameterSwitchCollection.
	/// </summary>
	public class ParameterSwitchCollection : CollectionBase
	{
		public void Add(string yName)
		{
			ParameterSwitch ps = new ParameterSwitch();
			ps.Name = yName;
			this.List.Add(ps);
		}

		/// <summary>
		/// The getter returns false for an unknown name. The setter ignores an unknown name.
		/// </summary>
		public bool this[string yParameterName]
		{
			get
			{
				bool paraValue = false;
			
				foreach (ParameterSwitch ps in this.List)
				{
					if (ps.Name.ToUpper() == yParameterName.ToUpper())
					{
						paraValue = ps.Set;
						break;
					}
				}

				return paraValue;
			}
			set
			{
				foreach (ParameterSwitch ps in this.List)
				{
					if (ps.Name.ToUpper() == yParameterName.ToUpper())
					{
						ps.Set = value;
						return;
					}
				}
			}
		}
		//----------------------
		public void Reset()
		{
			foreach (object o in this.List)
			{
				((ParameterSwitch) o).Set = false;
			}
		}
		//----------------------
		public bool IsSwitchName(string ySwitchName)
		{
			bool isSwitchName = false;

			foreach (object o in this.List)
			{
				if (((ParameterSwitch) o).Name.ToUpper() == ySwitchName.ToUpper())
				{
					isSwitchName = true;
					break;
				}
			}

			return isSwitchName;
		}
		//----------------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für PositionDependendParameter.
	/// </summary>
	public class PositionDependendParameter
	{
		// Members
		//-------------------------
		private int _position;
		private string _name = string.Empty;
		/// <summary>
		/// Parameters are optional unless Add is given false.
		/// </summary>
		private bool _optional = true;
		private bool _set;
		private string _value = string.Empty;
		private string _defaultValue = string.Empty;
		//-------------------------
		// Construction
		//-------------------------
		public PositionDependendParameter()
		{
		}
		//-------------------------
		// Public Functions & Properties
		//-------------------------
		public int Position
		{
			set
			{
				_position = value;
			}
			get
			{
				return _position;
			}
		}
		//-------------------------
		public string Value
		{
			set
			{
				_value = value;
				_set = true;
			}
			get
			{
				if (!this.Set)
					return this.DefaultValue;
				return _value;
			}
		}
		//-------------------------
		public string ValueWithoutQuotes
		{
			get
			{
				return this.Value.Trim(new char[]{'"'});
			}
		}
		//-------------------------
		public bool Set
		{
			get
			{
				return _set;
			}
		}
		//-------------------------
		public string DefaultValue
		{
			set
			{
				_defaultValue = value;
			}
			get
			{
				return _defaultValue;
			}
		}
		//-------------------------
		public string Name
		{
			set
			{
				_name = value;
			}
			get
			{
				return _name;
			}
		}
		//-------------------------
		public bool Optional
		{
			set
			{
				_optional = value;
			}
			get
			{
				return _optional;
			}
		}

		public void Reset()
		{
			_set = false;
		}

		//-------------------------
	}
	//----------------------
	/// <summary>
	/// Zusammenfassung für PositionDependendParameterCollection.
	/// </summary>
	public class PositionDependendParameterCollection : IEnumerable
	{
		//---------------------------------
		// Members
		//---------------------------------
		ArrayList List = new ArrayList();
		//---------------------------------
		// Construction
		//---------------------------------
		public PositionDependendParameterCollection()
		{

		}
		//---------------------------------
		// Public Functions & Properties
		//---------------------------------
		public void Add(string yParameterName, int yPosition, string yDefaultValue, bool yOptional)
		{
			// Adding at a position that is already taken overwrites that parameter's name, default
			// and optional flag, so each position holds at most one parameter.
			PositionDependendParameter pdp = null;

			foreach (PositionDependendParameter p in this.List)
			{
				if (p.Position == yPosition)
				{
					pdp = p;
					break;
				}
			}

			if (pdp == null)
			{
				pdp = new PositionDependendParameter();
				this.List.Add(pdp);
			}

			pdp.DefaultValue = yDefaultValue;
			pdp.Position = yPosition;
			pdp.Name = yParameterName;
			pdp.Optional = yOptional;
		}
		//----------------------
		public string this[int yPosition]
		{
			get
			{
				string paraValue = string.Empty;
			
				foreach (PositionDependendParameter p in this.List)
				{
					if (p.Position == yPosition)
					{
						paraValue = p.Value;
						break;
					}
				}

				return paraValue;
			}
			set
			{
				foreach (PositionDependendParameter p in this.List)
				{
					if (p.Position == yPosition)
					{
						p.Value = value;
						return;
					}
				}
			}
		}
		//----------------------
		public void Reset()
		{
			foreach (object o in this.List)
			{
				((PositionDependendParameter) o).Reset();
			}
		}
		//----------------------
		public bool FillNextParameter(string yValue)
		{
			bool success = true;
			ArrayList temp = new ArrayList();

			// Collects the values already assigned, in position order, so that all of them can be
			// reassigned together with the new value.
			foreach (PositionDependendParameter para in this)
			{
				if (para.Set)
				{
					temp.Add(para.Value);
				}
			}

			this.Reset();
			temp.Add(yValue);

			bool onlyOptionalParas = true;
			// Positions 1 to Count are checked, and GetOptional returns false for a missing
			// position. A gap in the positions therefore counts as a required parameter.
			for (int i = 1; i <= this.Count; i++)
			{
				if (!this.GetOptional(i))
				{
					onlyOptionalParas = false;
				}
			}

			// When position 1 is optional but something is required, values fill from the highest
			// position downwards. With optional 1 and required 2, the first value goes to 2; on
			// the second call, 2 gets the new value and 1 gets the earlier one; a third call
			// reports too many values.
			if (this.GetOptional(1) && !onlyOptionalParas)
			{
				int iTemp = temp.Count - 1;
				for (int i = this.MaxPosition(); i >= 1; i--)
				{
					PositionDependendParameter para = this.GetParameterAt(i);

					if (para == null)
						continue;

					if (iTemp < 0)
						break;

					para.Value = (string) temp[iTemp];
					iTemp--;
				}

				if (iTemp > -1)
				{
					success = false;
				}
			}
			else
			{
				// Otherwise values fill from position 1 upwards, and any value beyond the last
				// parameter makes the call fail.
				int i = 0;
				foreach (PositionDependendParameter para in this)
				{
					if (i >= temp.Count)
						break;

					para.Value = (string) temp[i];
					i++;
				}

				if (i < temp.Count)
				{
					success = false;
				}
			}
			return success;
		}
		//----------------------
		private int MaxPosition()
		{
			// Returns 0 for an empty collection, so enumeration then yields nothing.
			int max = 0;
			foreach (PositionDependendParameter p in this.List)
			{
				if (p.Position > max)
					max = p.Position;
			}
			return max;
		}
		//----------------------
		public bool GetOptional(int yPosition)
		{
			// A position with no parameter counts as not optional.
			bool optional = false;
			foreach (PositionDependendParameter p in this.List)
			{
				if (p.Position == yPosition)
				{
					optional = p.Optional;
					break;
				}
			}
			return optional;
		}
		//----------------------
		public bool GetValid()
		{
			bool success = true;
			foreach (PositionDependendParameter para in this.List)
			{
				if (!para.Optional && !para.Set)
				{
					success = false;
				}
			}
			return success;
		}
		//----------------------
		public int OptionalCount
		{
			get
			{
				int count = 0;
				foreach (object o in this.List)
				{
					if (((PositionDependendParameter) o).Optional)
					{
						count++;
					}
				}

				return count;
			}
		}
		//----------------------
		public PositionDependendParameter GetParameterAt(int yPosition)
		{
			PositionDependendParameter paraResult = null;

			foreach (object o in this.List)
			{
				if (((PositionDependendParameter) o).Position == yPosition)
				{
					paraResult = (PositionDependendParameter) o;
					break;
				}
			}

			return paraResult;
		}

		#region Enumerator

		/// <summary>
		/// Walks positions from 1 upward and skips gaps, stopping once it has returned as many
		/// parameters as the list contains or has reached the highest position. A parameter at
		/// position 0 or below is never returned.
		/// </summary>
		private class MyEnumerator : IEnumerator
		{
			private PositionDependendParameterCollection myColl;
			private int _pos = 0;
			private int _anzahlAlreadyFound = 0;

			public MyEnumerator(PositionDependendParameterCollection yColl)
			{
				myColl = yColl;
			}
			#region IEnumerator Members

			public void Reset()
			{
				_pos = 0;
				_anzahlAlreadyFound = 0;
			}

			public object Current
			{
				get
				{
					return myColl.GetParameterAt(_pos);
				}
			}

			public bool MoveNext()
			{
				// Uses the collection's Count and MaxPosition on every step, so adding or
				// overwriting parameters during enumeration changes where it stops.
				if (_anzahlAlreadyFound >= myColl.Count || _pos >= myColl.MaxPosition())
					return false;

				_pos++;

				// A missing position is skipped by recursion, which ends at the latest after the
				// highest position.
				if (myColl.GetParameterAt(_pos) == null)
					return MoveNext();
				_anzahlAlreadyFound++;

				return true;
			}

			#endregion
		}
		#endregion

		//----------------------
		public int Count
		{
			get
			{
				return this.List.Count;
			}
		}
		//----------------------
		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new MyEnumerator(this);
		}

		#endregion
		//----------------------
	}
	//----------------------
}
