/*
 * Keeps an extended SQL debugging flag for each logical call context, plus a separate
 * AppDomain-wide default. The flag lives in a named CallContext slot as an
 * ILogicalThreadAffinative settings object, so it flows with the logical call context, and the
 * slot is freed whenever the flag becomes false.
 * EnsureAppDomainExtendedDebuggingForCurrentCallContext copies the AppDomain value into the
 * current context, for contexts that did not receive it otherwise.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

#nullable disable
namespace CALNETEC.Common.SQL
{
  public static class SqlExtendedDebugging
  {
    public const string DATASLOTNAME = "PELMETRASqlExtendedDebugging";
    private static bool _appDomainExtendedDebuggingActive;

    public static bool ExtendedDebuggingActive
    {
      get
      {
        // An empty slot, or data of another type, reads as false.
        return CallContext.GetData("PELMETRASqlExtendedDebugging") is SqlExtendedDebugging.SqlExtendedDebuggingSettings data && data.ExtendedDebugging;
      }
      private set
      {
        object data = CallContext.GetData("PELMETRASqlExtendedDebugging");
        SqlExtendedDebugging.SqlExtendedDebuggingSettings debuggingSettings = null;
        if (data is SqlExtendedDebugging.SqlExtendedDebuggingSettings debuggingSettings1)
          debuggingSettings = debuggingSettings1;
        if (debuggingSettings == null)
          debuggingSettings = new SqlExtendedDebugging.SqlExtendedDebuggingSettings();
        debuggingSettings.ExtendedDebugging = value;
        // A false setting is removed rather than stored, so contexts without debugging carry no
        // data.
        if (debuggingSettings.IsDefault())
          CallContext.FreeNamedDataSlot("PELMETRASqlExtendedDebugging");
        else
          CallContext.SetData("PELMETRASqlExtendedDebugging", debuggingSettings);
      }
    }

    public static bool AppDomainExtendedDebuggingActive
    {
      get => SqlExtendedDebugging._appDomainExtendedDebuggingActive;
      set
      {
        SqlExtendedDebugging._appDomainExtendedDebuggingActive = value;
        // Also applies the value to the caller's own call context; other existing contexts keep
        // their own values.
        SqlExtendedDebugging.ExtendedDebuggingActive = value;
      }
    }

    public static void EnsureAppDomainExtendedDebuggingForCurrentCallContext()
    {
      SqlExtendedDebugging.ExtendedDebuggingActive = SqlExtendedDebugging.AppDomainExtendedDebuggingActive;
    }

    [Serializable]
    public class SqlExtendedDebuggingSettings : ILogicalThreadAffinative
    {
      private bool _extendedDebugging;

      public SqlExtendedDebuggingSettings()
      {
      }

      public bool ExtendedDebugging
      {
        get => this._extendedDebugging;
        set => this._extendedDebugging = value;
      }

      public bool IsDefault() => !this._extendedDebugging;
    }
  }
}
