using System;

namespace CALNETEC.DataTransfer.Primitives {
	#region class EDTXml
	//Class:			EDTXml
	//Base Classes:		-
	//Purpose:			names of the EDT package format. A package is one document element holding
	//					manipulation contexts as siblings; each context holds the serialized tables:
	//					<edt:Transfer><edt:Manipulation edt:Type="UpdateOrInsert"><edt:Table ...>...
	//					Reader and writer compare the prefixed names, so the prefix is part of the format.
	public class EDTXml {
		public const string Prefix							= "edt";
		public const string Namespace						= "http://www.calnetec.net/DataTransfer/EDT";
		public const string DocumentElementName				= "Transfer";
		public const string ManipulationElementName			= "Manipulation";
		public const string ManipulationTypeAttributeName	= "Type";
		public const string TableElementName				= "Table";
	}
	#endregion
}
