/*
 * Holds one shared log-line object for the "Authentication" category, reached through the static
 * Line property; its constructor passes that category name to the base class.
 */
using System;
using CALNETEC.Environment.Data;

namespace CALNETEC.Environment.Admin.Authentication
{
  internal class AuthenticationJLog : SecRelevantJLogLine
  {
    private static AuthenticationJLog _line = new AuthenticationJLog();
    public static AuthenticationJLog Line
    {
      get 
      {
        return AuthenticationJLog._line;
      }
    }

    public AuthenticationJLog() : base("Authentication")
    {
    }
  }
}
