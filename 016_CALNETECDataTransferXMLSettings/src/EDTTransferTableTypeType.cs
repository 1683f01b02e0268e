/*
 * Defines the transfer table type and converts it to and from its XML text. Only three text forms
 * are recognised, "Default", "Ausgeschlossen" and "Fixdaten". Any other text parses to
 * Undefiniert, and Undefiniert formats to an empty string. GetAnnotatedList builds the list of
 * choices and puts an Undefiniert entry first only when a name for it is given.
 */
using CALNETEC.Common;
using System.Xml.Serialization;

namespace CALNETEC.DataTransfer.XML.Settings
{
	[XmlType(AnonymousType=true)]
	public enum EDTTransferTableTypeType  
	{
		/// <summary>
		/// FixData and OnlyRelations below are aliases sharing the values 2 and 1. Parsing never
		/// returns them by name, and formatting writes them as Fixdaten and Ausgeschlossen.
		/// </summary>
		Fixdaten=2,
		Ausgeschlossen=1,
		Default=0,
		/// <summary>
		/// Undefiniert
		/// </summary>
		Undefiniert=-1,
		/// <summary>
		/// Name, unter dem die Übertragung Fixdaten liest
		/// </summary>
		FixData=Fixdaten,
		/// <summary>
		/// Name, unter dem die Übertragung Ausgeschlossen liest: nur den Relationen folgen, die Daten nicht exportieren
		/// </summary>
		OnlyRelations=Ausgeschlossen
	}

	public class EDTTransferTableTypeTypeHelper
	{
		/// <summary>
		/// Comparison is by value, so an alias formats under its primary text. Undefiniert, or any
		/// integer cast to the enum outside 0 to 2, returns "".
		/// </summary>
		public static string FormatValueForXML(EDTTransferTableTypeType yWert)
		{
			if (yWert==EDTTransferTableTypeType.Default ) return "Default";
			if (yWert==EDTTransferTableTypeType.Ausgeschlossen ) return "Ausgeschlossen";
			if (yWert==EDTTransferTableTypeType.Fixdaten ) return "Fixdaten";
			return "";
		} 

		/// <summary>
		/// Matching is exact and case-sensitive, so "default" or " Default" returns Undefiniert.
		/// </summary>
		public static EDTTransferTableTypeType ParseFromXML(string yXMLString)
		{
			
			if (yXMLString=="Default")
				return EDTTransferTableTypeType.Default;
			if (yXMLString=="Ausgeschlossen")
				return EDTTransferTableTypeType.Ausgeschlossen;
			if (yXMLString=="Fixdaten")
				return EDTTransferTableTypeType.Fixdaten;
			return EDTTransferTableTypeType.Undefiniert;
		}

		public static CALNETEC.Common.AnnotatedList GetAnnotatedList(string yUndefiniertName, string yUndefiniertBeschreibung)
		{
			CALNETEC.Common.AnnotatedList myResult=new CALNETEC.Common.AnnotatedList();
            // An empty name leaves out the Undefiniert entry, giving three items instead of four.
            if (yUndefiniertName!="") myResult.Add(new CALNETEC.Common.AnnotatedListItem(yUndefiniertName,yUndefiniertBeschreibung,EDTTransferTableTypeType.Undefiniert));
			// The fixed entries pass "" as their second argument and use the same text that
			// FormatValueForXML produces.
			myResult.Add(new CALNETEC.Common.AnnotatedListItem("Default","",EDTTransferTableTypeType.Default));
			myResult.Add(new CALNETEC.Common.AnnotatedListItem("Ausgeschlossen","",EDTTransferTableTypeType.Ausgeschlossen));
			myResult.Add(new CALNETEC.Common.AnnotatedListItem("Fixdaten","",EDTTransferTableTypeType.Fixdaten));
			return myResult;
		}
	}
}
