using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.Primitives {
	#region class EDTDataTable
	//Class:			EDTDataTable
	//Base Classes:		-
	//Purpose:			the rows of one database table as they stand in an EDT package; serialized by
	//					XmlSerializer as the table element (see EDTXml). The type and root namespaces are
	//					fixed here, so the writer (which gives a default namespace) and the reader (which
	//					gives none) read and write the same elements.
	[Serializable]
	[XmlType(Namespace = EDTXml.Namespace)]
	[XmlRoot(EDTXml.TableElementName, Namespace = EDTXml.Namespace)]
	public class EDTDataTable {
		#region members

		private string						_tableName = string.Empty;
		private List<EDTDataRow>			_rows = new List<EDTDataRow>();
		#endregion

		#region public interface

		//Function:			String TableName
		//Description:		the name of the database table the rows belong to
		[XmlAttribute("Name")]
		public string TableName {
			get {
				return _tableName;
			}
			set {
				_tableName = value;
			}
		}

		//Function:			List<EDTDataRow> get_Rows()
		//Description:		the rows, in the order they were read or added
		[XmlElement("Row")]
		public List<EDTDataRow> Rows {
			get {
				return _rows;
			}
		}
		#endregion
	}
	#endregion

	#region class EDTDataTableCollection
	//Class:			EDTDataTableCollection
	//Base Classes:		List<EDTDataTable>
	//Purpose:			a list of EDT tables
	[Serializable]
	public class EDTDataTableCollection : List<EDTDataTable> {
	}
	#endregion
}
