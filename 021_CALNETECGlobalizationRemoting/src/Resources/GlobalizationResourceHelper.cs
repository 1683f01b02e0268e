/*
 * Opens the XML tables embedded in this assembly, naming each resource by this class's namespace
 * plus a file name. Both methods log any loading error and return the document anyway, possibly
 * empty, which the readers in ISO3166CountryCodes and ISO639SprachCodes turn into empty arrays.
 * Each call reads the resource again.
 */
using System;
using System.Reflection;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Globalization.Remoting.Resources
{
  public class GlobalizationResourceHelper
  {
    public static XmlDocument GetISO3166_2LC_3LC_Document()
    {
      XmlDocument xd = new XmlDocument();
      try
      {
        Assembly a = Assembly.GetExecutingAssembly();
        string sNamespace = (typeof(GlobalizationResourceHelper)).Namespace;
        using (System.IO.Stream fs = a.GetManifestResourceStream(sNamespace + ".ISO3166-2LC-3LC.xml"))
        {
          xd.Load(fs);
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      return xd;
    }

    public static XmlDocument GetISO639_1_2_Document()
    {
      XmlDocument xd = new XmlDocument();
      try
      {
        Assembly a = Assembly.GetExecutingAssembly();
        string sNamespace = (typeof(GlobalizationResourceHelper)).Namespace;
        using (System.IO.Stream fs = a.GetManifestResourceStream(sNamespace + ".ISO639-1-2.xml"))
        {
          xd.Load(fs);
        }
      }
      catch (Exception ex)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
      }
      return xd;
    }
  }
}
