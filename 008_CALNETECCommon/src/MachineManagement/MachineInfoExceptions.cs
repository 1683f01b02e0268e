using System;

namespace CALNETEC.Common.MachineManagement
{
  #region Exceptions
  /// <summary>
  /// Basis-Exception-Klasse fuer alle Exceptions innerhalb des Moduls MachineManagement
  /// </summary>
  public class MachineInfoException : Exception
  {
    /// <summary>
    /// Accessor-Methode für den API-Returncode
    /// </summary>
    protected uint _apiCode;
    /// <summary>
    /// Accessor-Methode für den Domain-Bezeichner
    /// </summary>
    protected string _domainName = string.Empty;

    /// <summary>
    /// Subclasses pass "" to the base constructor and set this in their own constructor body, once
    /// _apiCode is available for the text.
    /// </summary>
    protected string _message = string.Empty;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="yDomainName">der Domain-Bezeichner, bei dem die Exception auftrat</param>
    /// <param name="yApiResultCode">der API-Returncode</param>
    internal MachineInfoException(string yDomainName, uint yApiResultCode, string yMessage)
    {
      _domainName = yDomainName;
      _apiCode = yApiResultCode;
      _message = yMessage;
    }

    /// <summary>
    /// gibt den Fehlertext zurück
    /// </summary>
    public override string Message
    {
      get { return this._message; }
    }

    /// <summary>
    /// Anzeige des Domain-Bezeichner
    /// </summary>
    public string DomainName
    {
      get { return this._domainName; }
    }

    /// <summary>
    /// Anzeige des API-Returncode
    /// </summary>
    public uint ApiCode
    {
      get { return this._apiCode; }
    }
  }

  /// <summary>
  /// Exception, falls keine Browser-Sever ermittelt werden koennen
  /// </summary>
  public class MachineInfoNoBrowserServersFoundException : MachineInfoException
  {
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="yDomainName">der Domain-Bezeichner, bei dem die Exception auftrat</param>
    /// <param name="yApiResultCode">der API-Returncode</param>
    public MachineInfoNoBrowserServersFoundException(string yDomainName, uint yApiResultCode)
      : base(yDomainName, yApiResultCode, "")
    {
      // A null or empty domain means the current domain, and the text then says so instead of
      // showing empty quotes.
      string tmp = yDomainName;
      if (tmp == null || tmp == string.Empty) tmp = "die aktuelle Domäne";
      else tmp = "die Domäne '" + tmp + "'";

      // The API result code is appended in decimal so the text keeps the raw code.
      _message = "Es wurden für " + tmp + " keine Browser-Server gefunden, d.h. kein Rechner im Netzwerk fungiert als Browser für diese Domäne(API-Result " + this._apiCode.ToString() + ").";
    }
  }

  /// <summary>
  /// Exception, falls das Netzwerk beschaeftigt oder die Bandbreite nicht ausreichend ist
  /// </summary>
  public class MachineInfoNetworkBusyException : MachineInfoException
  {

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="yDomainName">der Domain-Bezeichner, bei dem die Exception auftrat</param>
    /// <param name="yApiResultCode">der API-Returncode</param>
    public MachineInfoNetworkBusyException(string yDomainName, uint yApiResultCode)
      : base(yDomainName, yApiResultCode, "")
    {
      string tmp = yDomainName;
      if (tmp == null || tmp == string.Empty) tmp = "die aktuelle Domäne";
      else tmp = "die Domäne '" + tmp + "'";

      _message = "Es war nicht möglich die MachineInfo für " + tmp + " zu ermitteln, da das Netzwerk zu sehr ausgelastet war (API-Result " + this._apiCode.ToString() + ").";
    }
  }

  /// <summary>
  /// Exception, falls der Name des zu prüfenden Rechners nicht ermittelt werden kann
  /// </summary>
  public class MachineInfoBadNetpathException : MachineInfoException
  {
    /// <summary>
    /// wird intern verwendet wird
    /// </summary>
    private string _name = string.Empty;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="yDomainName">der Domain-Bezeichner, bei dem die Exception auftrat</param>
    /// <param name="yName">der Name der Maschine</param>
    /// <param name="yApiResultCode">der API-Returncode</param>
    public MachineInfoBadNetpathException(string yDomainName, string yName, uint yApiResultCode)
      : base(yDomainName, yApiResultCode, "")
    {
      this._name = yName;

      string tmp = yDomainName;
      // Uses the dative form "der" here because the text reads "in der ... Domäne", unlike the
      // "für die" wording of the two exceptions above.
      if (tmp == null || tmp == string.Empty) tmp = "der aktuelle Domäne";
      else tmp = "der Domäne '" + tmp + "'";

      _message = "Es war nicht möglich die MachineInfo für den Rechner '" + this._name + "' in " + tmp + " zu ermitteln(API-Result " + this._apiCode.ToString() + ").";
    }

    /// <summary>
    /// Anzeige des Maschinennamens, bei dessen Ermittlung der Fehler auftrat
    /// </summary>
    public string Name
    {
      get { return _name; }
    }

  }

  /// <summary>
  /// Exception, falls der Rechnername unzulässig ist
  /// </summary>
  public class MachineInfoComputerNameInvalidException : MachineInfoException
  {
    /// <summary>
    /// wird intern verwendet
    /// </summary>
    private string _name = string.Empty;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="yDomainName">der Domain-Bezeichner, bei dem die Exception auftrat</param>
    /// <param name="yName">der Name der Maschine</param>
    /// <param name="yApiResultCode">der API-Returncode</param>
    public MachineInfoComputerNameInvalidException(string yDomainName, string yName, uint yApiResultCode)
      : base(yDomainName, yApiResultCode, "")
    {
      this._name = yName;

      string tmp = yDomainName;
      if (tmp == null || tmp == string.Empty) tmp = "der aktuelle Domäne";
      else tmp = "der Domäne '" + tmp + "'";

      // The machine name appears twice: once for where the lookup failed and once as the rejected
      // name.
      _message = "Es war nicht möglich die MachineInfo für den Rechner '" + this._name + "' in " + tmp + " zu ermitteln, da der Name '" + this._name + "' kein gültiger Computername ist.(API-Result " + this._apiCode.ToString() + ").";

    }

    /// <summary>
    /// Anzeige des Maschinennamens, bei dessen Ermittlung der Fehler auftrat
    /// </summary>
    public string Name
    {
      get { return _name; }
    }
  }

  #endregion
} //eons
