/*
 * GenericDataHolder describes a record through field-name arrays supplied at runtime instead of
 * fixed in a subclass. The Init overrides hand the stored arrays to the base class, and each
 * property setter reruns DoFieldNamesInitialization after replacing its array. Timestamp fields
 * are kept as upper-cased names in a lazily created Hashtable. NewHolderBase builds a new holder
 * with the same name lists and timestamp set.
 */
using System;
using System.Collections;

namespace CALNETEC.Common.SQL.Universal
{
	/// <summary>
	/// Zusammenfassung für GenericDataHolder.
	/// </summary>
	[Serializable()]
	public sealed class GenericDataHolder : UniversalDataHolderBase
	{
		private string[] _pkFieldNames;
		private string[] _fieldNames;
		private string[] _lastChangedFieldNames;
		/// <summary>
		/// Keys are upper-cased field names and values are always null, so the table works as a
		/// case-insensitive set; it is created on first use.
		/// </summary>
		private Hashtable _htTimestampFields;
		private string[] _additionalFieldNames = new string[0];

		private GenericDataHolder()
		{
		}
		public GenericDataHolder(string[] yAllFieldNames, string[] yPKFieldNames, string[] yLastChangedFieldNames) : base()
		{
			_pkFieldNames = yPKFieldNames;
			_fieldNames = yAllFieldNames;
			_lastChangedFieldNames = yLastChangedFieldNames;
		}

		/// <summary>
		/// The primary key list also serves as the equality field list.
		/// </summary>
		protected override string[] InitEqualsFieldNames()
		{
			return _pkFieldNames;
		}

		protected override string[] InitPrimaryKeyFieldNames()
		{
			return _pkFieldNames;
		}

		protected override string[] InitFieldNames()
		{
			return _fieldNames;
		}

		protected override string[] InitLastChangedDateFields()
		{
			return _lastChangedFieldNames;
		}

		protected override string[] InitAdditionalFieldNames()
		{
			return _additionalFieldNames;
		}

		public override CALNETEC.Common.SQL.Universal.UniversalDataHolderBase NewHolderBase()
		{
			// Arrays are passed by reference, so the new holder shares them with this one;
			// changing an element affects both.
			GenericDataHolder thisNewDataHolder = new GenericDataHolder(_fieldNames, _pkFieldNames, _lastChangedFieldNames);
			// Assigned only when non-empty, which skips an extra DoFieldNamesInitialization run
			// for the default empty list.
			if (this.AdditionalFieldNames.Length > 0)
			{
				thisNewDataHolder.AdditionalFieldNames = this.AdditionalFieldNames;
			}
			if (this._htTimestampFields != null && this._htTimestampFields.Count > 0)
			{
				if (thisNewDataHolder._htTimestampFields == null)
				{
					thisNewDataHolder._htTimestampFields = new Hashtable();
				}
				// Copied entry by entry, so later SetTimeStampField calls on either holder leave
				// the other unchanged.
				foreach (string thisKey in this._htTimestampFields.Keys)
				{
					thisNewDataHolder._htTimestampFields[thisKey] = this._htTimestampFields[thisKey];
				}
			}
			return thisNewDataHolder;
		}

		public override CALNETEC.Common.SQL.Universal.UniversalDataHolderBase NewSubDataHolder()
		{
			return null;
		}

		public string[] PkFieldNames
		{
			get
			{
				return _pkFieldNames;
			}
			set
			{
				_pkFieldNames = value;
				DoFieldNamesInitialization();
			}
		}

		public string[] FieldNames
		{
			get
			{
				return _fieldNames;
			}
			set
			{
				_fieldNames = value;
				DoFieldNamesInitialization();
			}
		}

		public string[] LastChangedFieldNames
		{
			get
			{
				return _lastChangedFieldNames;
			}
			set
			{
				_lastChangedFieldNames = value;
				DoFieldNamesInitialization();
			}
		}

		public string[] AdditionalFieldNames
		{
			get
			{
				return _additionalFieldNames;
			}
			set
			{
                this._additionalFieldNames = value;
                DoFieldNamesInitialization();
			}
		}

		public bool IsTimeStampField(string yFieldName)
		{
			if (_htTimestampFields == null)
			{
				_htTimestampFields = new Hashtable();
			}
			// Input is upper-cased, so "createdAt" matches a stored "CREATEDAT"; a null name
			// throws.
			return _htTimestampFields.ContainsKey(yFieldName.ToUpper());
		}
		public void SetTimeStampField(string yFieldName, bool yIsTimeStampField)
		{
			if (_htTimestampFields == null)
			{
				_htTimestampFields = new Hashtable();
			}
			string thisFieldNameUpper = yFieldName.ToUpper();

			// True adds the name; false removes it and does nothing if the name is absent.
			if (yIsTimeStampField)
			{
				_htTimestampFields[thisFieldNameUpper] = null;
			}
			else
			{
				if (_htTimestampFields.ContainsKey(thisFieldNameUpper))
				{
					_htTimestampFields.Remove(thisFieldNameUpper);
				}
			}
		}

	}
}
