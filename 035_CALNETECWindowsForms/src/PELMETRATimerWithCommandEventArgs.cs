using CALNETEC.Common;
using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms;

/// <summary>
/// Stellt Command- und NameObjectPair-Methods für einen Timer-Event bereit.
/// </summary>
[Serializable]
public class PELMETRATimerWithCommandEventArgs : EventArgs
{
  private int _intervallMS;
  private bool _autoReset;
  private string _command = "";

  /// <summary>
  /// Initialisiert ein neues PELMETRATimerWithCommandEvent
  /// </summary>
  /// <param name="yIntervallMS">lntervall(e) der Timer-Aufrufe in Millisekunden</param>
  /// <param name="yCommand">Frei wählbares Kommando</param>
  public PELMETRATimerWithCommandEventArgs(string yCommand, int yIntervallMS, params PELMETRANameObjectPair[] yNOPs)
  {
    // Stored as given, so a null argument replaces the empty-string default.
    _command = yCommand;
    _intervallMS = yIntervallMS;
    // When no pairs are passed, params supplies an empty array and the collection stays empty.
    _nops.AddRange(yNOPs);
  }

  /// <summary>
  /// Ermittelt das Kommando, das dem <see cref="PELMETRATimerWithCommandEventArgs"/>-Object übergeben wurde
  /// </summary>
  public string Command
  {
    get { return _command; }
  }

  /// <summary>
  /// Ermittelt/Setzt, ob dieser Interval-Timer in jedem Fall von alleine starten soll
  /// </summary>
  public bool AutoReset
  {
    // Not set by the constructor, so it is false until assigned.
    get { return _autoReset; }
    set { _autoReset = value; }
  }

  /// <summary>
  /// Ermittelt/Setzt Interval(e) in Millisekunden
  /// </summary>
  public int IntervallMS
  {
    get { return _intervallMS; }
    set { _intervallMS = value; }
  }

  private PELMETRANameObjectPairCollection _nops = new();

  /// <summary>
  /// Ermittelt Ausprägungen <see cref="PELMETRANameObjectPair"/>-Class, es können beliebig viele NOPs enthalten sein
  /// </summary>
  public PELMETRANameObjectPairCollection NOPs
  {
    get { return _nops; }
  }

  /// <summary>
  /// Versucht einen NOP-Eintrag aus einer Auflistung zu ermitteln und den Value auf den gewünschten Datentyp umzurechnen.
  /// Bei Exceptions oder wenn der NOP-Eintrag oder aber auch der Value null sind, wird der <paramref name="yDefault"/>-Wert zurückgeliefert.
  /// </summary>
  /// <typeparam name="T">Zieldatentyp</typeparam>
  /// <param name="yName">Name des NOP-Eintrags</param>
  /// <param name="yDefault">Der in exceptions- oder null-Fällen zurückgelieferte Default-Wert</param>
  /// <returns>Value des Eintrags aurs den gewünschten Datentyämrechnet oder eben der Default-Wert.</returns>
  public T NOPValueAs<T>(string yName, T yDefault)
  {
    // A missing name, a null value and a failed cast all return yDefault.
    if (this.NOPs.Contains(yName))
    {
      var x = this.NOPs[yName];
      if (x.Value is null)
        return yDefault;
      try
      {
        // This is a plain cast or unbox with no conversion. For example, a stored int requested as
        // long throws InvalidCastException and yields yDefault.
        T u = (T)x.Value;
        if (u != null)
          return u;
        else
          return yDefault;
      }
      catch (Exception)
      {
      }
    }
    return yDefault;
  }
}
