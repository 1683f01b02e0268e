using System;
using System.Collections;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.Primitives {
	#region class EDTDataField
	//Class:			EDTDataField
	//Base Classes:		-
	//Purpose:			one column value of an EDTDataRow. The value is serialized with its xsi:type, so
	//					it is read back as the same type (int, string, Guid, byte[], ...); a null value
	//					writes no value element and reads back as null.
	[Serializable]
	[XmlType(Namespace = EDTXml.Namespace)]
	public class EDTDataField {
		#region members

		private string		_name = string.Empty;
		private object		_value;
		#endregion

		#region constructor

		public EDTDataField() {
		}

		public EDTDataField(string yName, object yValue) {
			_name = yName;
			_value = yValue;
		}
		#endregion

		#region public interface

		[XmlAttribute("Name")]
		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		[XmlElement("Value")]
		public object Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}
		#endregion
	}
	#endregion

	#region class EDTDataFieldCollection
	//Class:			EDTDataFieldCollection
	//Base Classes:		CollectionBase
	//Purpose:			the fields of an EDTDataRow, by position or by column name; names are compared
	//					without regard to case, as SQL Server does
	[Serializable]
	public class EDTDataFieldCollection : CollectionBase {
		#region public interface

		public EDTDataField this[int yIndex] {
			get {
				return (EDTDataField)List[yIndex];
			}
		}

		//Function:			Object this[String yName]
		//Description:		the value of the named field; null for an unknown name. Setting an unknown
		//					name adds the field.
		public object this[string yName] {
			get {
				EDTDataField field = GetField(yName);
				if(field != null) {
					return field.Value;
				}
				return null;
			}
			set {
				EDTDataField field = GetField(yName);
				if(field != null) {
					field.Value = value;
				} else {
					Add(new EDTDataField(yName, value));
				}
			}
		}

		public void Add(EDTDataField yField) {
			List.Add(yField);
		}

		//Function:			EDTDataField GetField(String yName)
		//Description:		the field with the name, null when there is none
		public EDTDataField GetField(string yName) {
			foreach(EDTDataField field in List) {
				if(string.Compare(field.Name, yName, true) == 0) {
					return field;
				}
			}
			return null;
		}
		#endregion
	}
	#endregion
}
