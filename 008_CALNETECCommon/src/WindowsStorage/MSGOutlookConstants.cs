namespace CALNETEC.Common.WindowsStorage
{
	using System;

	// Die im folgenden benannten Enum-Typen sind für Mapi.dll bekannte Outlook-Er-
	// weiterungs-set-Werte/Werte-Konstanten. Diese Konstanten können unter geänder-
	// ten Outlook- bzw. Mapi-Versionen unter Umständen variieren! 

	#region [ MSG-/Outlook-Typenkonstanten-Enumerationen (Outlook - Werte) ]

	#region [ MSGNativeBodyFormat ]
	/// <summary>
	/// NativeBodyFormat-Konstanten aus MapiDefS.h in Mapi(i).Dll für Outlook-
	/// eigene Erweiterungsdaten (Details ohne Gewähr!) - 
	/// Note: MSG-Eigenschaft
	/// </summary>
	[Serializable]
	public enum MSGNativeBodyFormat
	{
		/// <summary>
		/// Undefiniert - nicht in Outlook-Werteliste!
		/// </summary>
		Undefiniert				= 0,	// nicht in Outlook-Werteliste!


		/// <summary>
		/// Unbekannt is 999, outside 1 to 3, so a range check over the formats skips it; an unset
		/// field holds Undefiniert (0), and member order does not affect values.
		/// </summary>
		Unbekannt				= 999,	// MSG-"No_Format"	
		PlainText				= 1,	// MSG-"Rich_Text_Tagged" aka "MSGNativeFormat_PlainText"
		RTFText					= 2,	// MSG-"Rich_Text_Native" RTF-Format
		HTMLText				= 3		// HTML-Attachment-Format
	};
	#endregion

	#region [ MSGAttachMethod ]
	/// <summary>
	/// AttachMethod-Konstanten aus MapiDefS.h in Mapi(i).Dll für Outlook-
	/// eigene Erweiterungsdaten (Details ohne Gewähr!) - 
	/// Note: MSG-Eigenschaft
	/// </summary>
	[Serializable]
	public enum MSGAttachMethod 
	{
		/// <summary>
		/// kein Attachment - o.ä.; nicht in Outlook-Werteliste!
		/// </summary>
		NO_ATTACHMENT			= 0,	// kein Attachment - o.ä.; nicht in Outlook-Werteliste!

		/// <summary>
		/// Values run 1 to 6 with no gaps; an unset field holds NO_ATTACHMENT (0).
		/// </summary>
		ATTACH_BY_VALUE			= 1,	// MSG-"Attach_By_Value" aka "MSGAttachByValue"
		ATTACH_BY_REFERENCE		= 2,	// MSG-"Attach_By_Ref" - Outlook-Objektlink
		ATTACH_BY_REF_RESOLVE	= 3,	// MSG-"Attach_By_Ref_Resolve" - Outlook-Verweislink
		ATTACH_BY_REF_ONLY		= 4,	// MSG-"Attach_By_Ref_Only" - Outlook-Shortcut (*vermut)
		ATTACH_EMBEDDED_MSG		= 5,	// MSG-"Embedded_MSG" aka "MSGAttachEmbeddedMsg" - eingebettete MSG-Datei - Outlook-originäres Embedded MSG-File
		ATTACH_OLE				= 6		// MSG-"OLE_Package" aka "MSGAttachOLE" - Outlook-Ole-Attachment
	};
	#endregion

	#region [ MSGRecipientType ]
	/// <summary>
	/// RecipientType-Konstanten aus MapiDefS.h in Mapi(i).Dll für Outlook-
	/// eigene Erweiterungsdaten (Details ohne Gewähr!) - 
	/// Note: MSG-Eigenschaft
	/// </summary>
	[Serializable]
	public enum MSGRecipientType 
	{
		/// <summary>
		/// To is 0, so an unset recipient type reads as To, not Unknown.
		/// </summary>
		To			= 0,	// MSG-"Primary_Rcpt" aka "MSGTo"
		CC			= 1,	// MSG-"CC" aka "MSGCC"
		BCC			= 2,	// MSG-"BCC" aka "MSGBCC"
		Unknown		= 3		// MSG-"Unknown_Rcpt" aka "MSGUnknown"
	};
	#endregion

	#region [ MSGReportMessageType ]
	/// <summary>
	/// ReportMessageType-Konstanten aus MapiDefS.h in Mapi(i).Dll für Outlook-
	/// eigene Erweiterungsdaten (Details ohne Gewähr!) - 
	/// Note: MSG-Eigenschaft
	/// </summary>
	[Serializable]
	public enum MSGReportMessageType 
	{
		/// <summary>
		/// Undefiniert - nicht in Outlook-Werteliste!
		/// </summary>
		Undefiniert				= 0,	// nicht in Outlook-Werteliste!


		NonDeliveryReport		= 1,	// MSG-"IPM.Report.NDR" - Nicht-Zustellungs-Report aka NonDeliveryReport
		DeliveryReport			= 2,	// MSG-"IPM.Report.DR" - Empfangs-Report aka ReceiptReport
		NonReadReport			= 3,	// MSG-"IPM.Report.NRN" - NonRead-Report - Nicht-Lese-Report
		ReadReport				= 4,	// MSG-"IPM.Report.RN" - Read-Report - Lese-Bestätigungsanfrage
		RelayedReport			= 5,	// MSG-nicht gefunden
		/// <summary>
		/// NonReport is 999, outside 1 to 5, so a range check over the report kinds excludes it.
		/// </summary>
		NonReport				= 999,  // MSG-"IPM.Note" - Kein Report - kein Bericht
	};
	#endregion
	#endregion
}
