using System;
using System.Runtime.Serialization;

namespace CALNETEC.Common.Net.MachineManagement
{
	/// <summary>
	/// Exception, die die Maschinenabfrage weitergereicht werden kann (z.B. selbst per SOAP durch Serialisierung)
	/// </summary>
	[Serializable]
	public class MachineInfoException : Exception
	{
		/// <summary>
		/// Der Code, der von der API zurückgeliefert wurde
		/// </summary>
		protected uint _apiCode = 0;
		/// <summary>
		/// Der DNS-Name des Rechners, in dem die Fehler entstanden sind
		/// </summary>
		protected string _domainName = string.Empty;
		/// <summary>
		/// Die zugrundeliegende API-Fehlermeldung
		/// </summary>
		protected string _message = string.Empty;
		/// <summary>
		/// erstellt diesee Instanz
		/// </summary>
		/// <param name="yDomainName"></param>
		/// <param name="yApiResultCode"></param>
		/// <param name="yMessage"></param>
		internal MachineInfoException(
			string	yDomainName,
			uint	yApiResultCode,
			string	yMessage
			)
		{
			// The constructor is internal, so only this assembly creates these. ApiCode keeps the
			// raw API result for debugging.
			_domainName	= yDomainName;
			_apiCode	= yApiResultCode;
			_message	= yMessage;
		}
		/// <summary>
		/// erstellt diese Instanz aus serialisierten Daten
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected MachineInfoException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_domainName	= info.GetString("MachineInfoDomainName");
			_apiCode	= info.GetUInt32("MachineInfoApiCode");
			_message	= info.GetString("MachineInfoMessage");
		}
		///<inheritdoc />
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("MachineInfoDomainName", _domainName);
			info.AddValue("MachineInfoApiCode", _apiCode);
			info.AddValue("MachineInfoMessage", _message);
		}
		///<inheritdoc />
		public override string Message
		{
			// This is overridden because the base constructor gets no text; the API message lives
			// only in _message.
			get	{	return _message; }
		}
		/// <summary>
		/// Name der Domain, in der die Exception auftrat
		/// </summary>
		public string DomainName
		{
			get { return _domainName; }
		}
		/// <summary>
		/// Code der API, der zurückgeliefert wurde. Diesen Code ignoriert der Anwender - hier ist er für Debugging ausgegeben
		/// </summary>
		public uint ApiCode
		{
			get	{	return _apiCode;	}
		}
	}
}
