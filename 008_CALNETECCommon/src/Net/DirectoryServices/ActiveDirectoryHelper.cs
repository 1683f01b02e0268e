using System;
using System.Collections;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net.DirectoryServices;

public class ActiveDirectoryHelper
{
    // Ermitteln des RootDSE im Active Directory
    // =========================================================================

    /// <summary>
    /// Das ActiveDirectory-System liefert 2 wesentliche Knoten im Verzeichnis:
    /// <para>RootDSE</para>
    /// Der RootDSE-Knoten ist der eigenlichen Knoten für alle Operationen.
    /// <para>Naming Context root</para>
    /// Für sehr viele Domänenaktionen wird der Default Naming Context benötigt. Dieser liegt
    /// unter dem RootDSE-Knoten und kann dort gefunden werden.
    /// 
    /// Achtung diese Funktion würde empfohlen für die weitere Arbeit mit AD. Leider
    /// bieten einige Clienttypen den Zugriff auf 'LDAP://rootDSE' nicht an.
    /// Betroffen sind die Betriebssysteme Windows XP, Windows Vista, Windows 7 jeweils
    /// in der "Home"-Ausgabe. Darunter ist Win2000 noch genannt.
    /// 
    /// Stand der OpenSource-Information zu Windows7: "ADSB works on desktop versions of Windows 7 for 32-bit x86 and x64 systems."
    /// 
    /// Ermittelt wird der entsprechende Knoten über LDAP://rootDSE/defaultNamingContext
    /// </summary>
    /// <returns>DirectoryEntry für den DefaultNamingContext (LDAP://defaultNamingContext) oder null</returns>
    public static DirectoryEntry GetNamingContextROOT()
    {
        DirectoryEntry newEntry = null;
        try
        {
            // Reading ActiveDirectoryPossible first keeps this from attempting a bind when rootDSE
            // is known to be missing; the caller then gets null and must check for it.
            if (ActiveDirectoryPossible)
                newEntry = new DirectoryEntry("LDAP://" + GetDefaultNamingContext());
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln der ActiveDirectory-ROOT:\r\n" + new ExceptionInfo(ex));
        }
        return newEntry;
    }

    public static bool ActiveDirectoryPossible
    {
        get
        {
            if (_adpossible == null)
            {
                try
                {
                    // Any exception from the existence check counts as "not available" rather than
                    // propagating to callers.
                    _adpossible = DirectoryEntry.Exists("LDAP://rootDSE");
                }
                catch
                {
                    _adpossible = false;
                }
            }
            bool retval = (bool)_adpossible;
            // The warning is logged on every read while the directory is unavailable, not just
            // when the cached value is first set.
            if (!retval)
                DebugLogP.WriteLine(_logChannel, "ActiveDirectory ist nicht vefügbar, zumindest existiert LDAP://rootDSE nicht !!!");
            return retval;
        }
    }

    /// <summary>
    /// Das ActiveDirectory-System liefert 2 wesentliche Knoten im Verzeichnis:
    /// <para>RootDSE</para>
    /// Der RootDSE-Knoten ist der eigenlichen Knoten für alle Operationen.
    /// <para>Naming Context root</para>
    /// Für sehr viele Domänenaktionen wird der Default Naming Context benötigt. Dieser liegt
    /// unter dem RootDSE-Knoten und kann dort gefunden werden.
    /// 
    /// Achtung diese Funktion würde empfohlen für die weitere Arbeit mit AD. Leider
    /// bieten einige Clienttypen den Zugriff auf 'LDAP://rootDSE' nicht an.
    /// Betroffen sind die Betriebssysteme Windows XP, Windows Vista, Windows 7 jeweils
    /// in der "Home"-Ausgabe. Darunter ist Win2000 noch genannt.
    /// 
    /// Stand der OpenSource-Information zu Windows7: "ADSB works on desktop versions of Windows 7 for 32-bit x86 and x64 systems."
    /// 
    /// Ermittelt wird der entsprechende Knoten über LDAP://rootDSE
    /// </summary>
    /// <returns>DirectoryEntry für das ROOT-Objekt - LDAP://rootDSE</returns>
    public static DirectoryEntry GetROOTDSE()
    {
        DirectoryEntry newEntry = null;
        try
        {
            if (ActiveDirectoryPossible)
                newEntry = new DirectoryEntry("LDAP://rootDSE");
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln der ActiveDirectory-ROOT:\r\n" + new ExceptionInfo(ex));
        }
        return newEntry;
    }

    /// <summary>
    /// Das ActiveDirectory-System liefert 2 wesentliche Knoten im Verzeichnis:
    /// <para>RootDSE</para>
    /// Der RootDSE-Knoten ist der eigenlichen Knoten für alle Operationen.
    /// <para>Naming Context root</para>
    /// Für sehr viele Domänenaktionen wird der Default Naming Context benötigt. Dieser liegt
    /// unter dem RootDSE-Knoten und kann dort gefunden werden.
    /// 
    /// Abfrage über LDAP://RootDSE/defaultNamingContext
    /// </summary>
    public static string GetDefaultNamingContext()
    {
        // Returns an empty string instead of throwing when the directory is unreachable, so
        // callers building an LDAP path from this value must handle the empty case.
        if (!ActiveDirectoryPossible)
            return string.Empty;
        string retval = string.Empty;
        try
        {
            using DirectoryEntry rootde = GetROOTDSE();
            // A null rootDSE entry or a missing defaultNamingContext value throws here and is
            // caught below, so the method returns an empty string in both cases.
            retval = rootde.Properties["defaultNamingContext"].Value.ToString();
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des Default-Naming-Contextes:\r\n" + new ExceptionInfo(ex));
        }
        return retval;
    }

    // Ermitteln von Rechnerknoten im Active Directory
    // =========================================================================
    /// <summary>
    /// Liefert eine Liste von Rechnerknoten im AD
    /// <para>Ebene 1: nur bei yGCFirst wird unter LDAP://CN=Computers,defaultNamingContext gesucht. Der Pfad wird über das Objekt
    /// des ActiveDirectory, über den Pfad LDAP://rootDSE/defaultNamingContext ermittelt.</para>
    /// <para>Ebene 2: wurde nichts gefunden, wird unter dem Default Naming Context der Domäne gesucht. Der Pfad wird über das Objekt
    /// des ActiveDirectory, über den Pfad LDAP://rootDSE/defaultNamingContext ermittelt.</para>
    /// </summary>
    /// <param name="yListener">zur Statusinformation</param>
    /// <returns>Liste von DirectoryEntry, muß nach Verwendung disponsed werden</returns>
    public static DirectoryEntry[] GetHostEntries(string yHostName, ExceptionListener yListener, bool yGCFirst)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("GetHostEntries");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            // Mit CN=Computers beginnt die Suche, dies muss der Domäne hinzugefügt werden
            using (DirectoryEntry localRoot = new("LDAP://CN=Computers, " + GetDefaultNamingContext()))
                if (yGCFirst)
                {
                    DirectoryEntry[] hostNodes = SearchForComputerNodes(yHostName, localRoot, myListener);
                    retval.AddRange(hostNodes);
                }
            // The domain-wide search under the default naming context is the fallback and runs
            // only when the CN=Computers search was skipped or found nothing.
            if (retval.Count <= 0)
            {
                using DirectoryEntry searchRoot = GetNamingContextROOT();
                DirectoryEntry[] hostNodes = SearchForComputerNodes(yHostName, searchRoot, myListener);
                retval.AddRange(hostNodes);
            }
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des Host-Knotens für Host {0}:\r\n{1}", yHostName, new ExceptionInfo(ex));
            // Failures are both logged and recorded on the sub-listener; the entries collected so
            // far are still returned.
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        // Every returned DirectoryEntry is owned by the caller and must be released, for example
        // with DisposeEntries.
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    /// <summary>
    /// Sucht einen Rechner im AD. Ausgehend von Rechnernamen im AD.
    /// </summary>
    /// <param name="yHostName">Rechnername (cn des Computerobjekts)</param>
    /// <param name="ySearchRoot">Knoten bei dem die Suche beginnen soll</param>
    /// <param name="yListener">HostLogger für EXC-Loggong</param>
    /// <returns>DirectoryEntry-Array passender Einträge</returns>
    public static DirectoryEntry[] SearchForComputerNodes(string yHostName, DirectoryEntry ySearchRoot, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForComputerNode");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            // The host name is escaped before it goes into the filter, so characters such as '*'
            // or '(' match literally and do not widen the search or break its syntax.
            string filter = string.Format("(&(objectCategory=computer)(cn={0}))", EscapeLdapFilterValue(yHostName));
            DirectoryEntry[] entries = SearchEntries(ySearchRoot, filter, myListener);
            retval.AddRange(entries);
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des Host-Knotens für Host {0}:\r\n{1}", yHostName, new ExceptionInfo(ex));
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    /// <summary>
    /// Sucht einen Benutzer im Verzeichnis.
    /// </summary>
    /// <returns>DirectoryEntry-Array für gefundene Benutzer - kann aber auch leer aufschlagen.</returns>
    public static DirectoryEntry[] SearchForUserNodes(DirectoryEntry ySearchRoot, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForUserNodes");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            string filter = string.Format("(objectCategory=user)");
            retval.AddRange(SearchEntries(ySearchRoot, filter, myListener));
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln User-Knoten:\r\n{0}", new ExceptionInfo(ex));
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    public static DirectoryEntry[] SearchForUserNodesByDisplayName(DirectoryEntry ySearchRoot, string yName, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForUserNodesByEMail");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            string filter = string.Format("(&(objectCategory=user)(displayName={0}))", EscapeLdapFilterValue(yName));
            retval.AddRange(SearchEntries(ySearchRoot, filter, myListener));
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln User-Knoten:\r\n{0}", new ExceptionInfo(ex));
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    /// <summary>
    /// Sucht einen Benutzer im Verzeichnis.
    /// </summary>
    /// <param name="ySID">SID als String Format (z.B. S-1-5-21-...)</param>
    /// <returns>DirectoryEntry-Array für gefundene Benutzer - kann aber auch leer aufschlagen.</returns>
    public static DirectoryEntry[] SearchForUserNodesBySID(DirectoryEntry ySearchRoot, string ySID, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForUserNodesByEMail");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            // Parsing through SecurityIdentifier rejects a malformed SID string with an exception,
            // which is caught below and yields an empty result; the string form of the parsed SID
            // is then used in the filter.
            SecurityIdentifier sid = new(ySID);
            string filter = string.Format("(&(objectCategory=user)(objectSid={0}))", sid);
            retval.AddRange(SearchEntries(ySearchRoot, filter, myListener));
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln User-Knoten:\r\n{0}", new ExceptionInfo(ex));
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    public static DirectoryEntry[] SearchForUserNodesByUserPrincipalName(DirectoryEntry ySearchRoot, string yName, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForUserNodesByUserPrincipalName");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            string filter = string.Format("(&(objectCategory=user)(userPrincipalName={0}))", EscapeLdapFilterValue(yName));
            retval.AddRange(SearchEntries(ySearchRoot, filter, myListener));
        }
        catch (Exception ex)
        {
            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln User-Knoten:\r\n{0}", new ExceptionInfo(ex));
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    public static DirectoryEntry[] SearchEntries(DirectoryEntry ySearchRoot, string yFilterString, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return [];
        ExceptionListener myListener = yListener.NewSubListener("SearchForNode");
#pragma warning disable S3215
        ArrayList retval = new();
#pragma warning restore S3215
        try
        {
            // ySearchRoot must not be null: its Path is read here, and a null root throws, which
            // ends in the catch block with an empty result.
            DebugLogI.WriteLine(_logChannel, "Suche nun im bzw. unter dem Knoten {0} mit folgendem Filter: {1}", ySearchRoot.Path, yFilterString);
            using DirectorySearcher ds = new(ySearchRoot, yFilterString);
            using SearchResultCollection rc = ds.FindAll();
            DebugLogI.WriteLine(_logChannel, "{0} Einträge gefunden.", rc.Count);
            // Each hit is turned into its own DirectoryEntry; if an exception occurs part way
            // through, the entries added before it are still returned.
            foreach (object result in rc)
            {
                DirectoryEntry entry = ((SearchResult)result).GetDirectoryEntry();
                retval.Add(entry);
                DebugLogI.WriteLine(_logChannel, "Gefundener Eintrag: {0}", entry.Path);
            }
        }
        catch (Exception ex)
        {
            // Logging is wrapped separately because reading ySearchRoot.Path can itself throw, for
            // example when the root is null; the listener still receives the original exception.
            try
            {
                DebugLogE.WriteLine(_logChannel, "Fehler beim Durchführen des Suchens mit Filter {0} vom Knoten {1} weg:\r\n{2}", yFilterString, ySearchRoot.Path, new ExceptionInfo(ex));
            }
            catch { }
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return retval.ToArray(typeof(DirectoryEntry)) as DirectoryEntry[];
    }

    public static bool Remove(DirectoryEntry yEntry, ExceptionListener yListener)
    {
        if (!ActiveDirectoryPossible)
            return false;
        bool success = false;
        ExceptionListener myListener = yListener.NewSubListener("RemoveEntry");
        try
        {
            // DeleteTree removes the entry together with every child object beneath it, not only
            // the single node.
            yEntry.DeleteTree();
            yEntry.CommitChanges();
            // Returns true only when both the delete and the commit finished without an exception;
            // any failure returns false and is recorded on the listener.
            success = true;
            DebugLogI.WriteLine(_logChannel, "Der Baum {0} und darunter wurde entfernt.", yEntry.Path);
        }
        catch (Exception ex)
        {
            // Reading yEntry.Path may fail once the tree is gone or the entry is null, so the log
            // call is guarded and the exception is still passed to the listener.
            try
            {
                DebugLogE.WriteLine(_logChannel, "Fehler beim Entfernen des Eintrags {0}:\r\n{1}", yEntry.Path, new ExceptionInfo(ex));
            }
            catch { }
            myListener.AddExceptionInfo(new ExceptionInfo(ex));
        }
        return success;
    }

    public static void DisposeEntries(params DirectoryEntry[] yEntries)
    {
        // Null elements are skipped, and an exception from one Dispose is swallowed so that the
        // remaining entries are still released.
        foreach (DirectoryEntry de in yEntries)
        {
            try
            {
                if (de != null)
                    de.Dispose();
            }
            catch { }
        }
    }

    /// <summary>
    /// Maskiert Sonderzeichen eines Wertes für die Verwendung in einem LDAP-Filter (RFC 4515).
    /// </summary>
    private static string EscapeLdapFilterValue(string yValue)
    {
        // Null and empty input are returned unchanged, because there is nothing to escape.
        if (string.IsNullOrEmpty(yValue))
            return yValue;
        StringBuilder sb = new();
        foreach (char c in yValue)
        {
            // Only the five characters RFC 4515 requires are replaced by a backslash and their
            // two-digit hex code. Example: "pc*(1)" becomes "pc\2a\281\29". All other characters
            // pass through as they are.
            switch (c)
            {
                // The backslash must be encoded as well; otherwise it would be read as the start
                // of an escape sequence in the filter.
                case '\\': sb.Append("\\5c"); break;
                case '*': sb.Append("\\2a"); break;
                case '(': sb.Append("\\28"); break;
                case ')': sb.Append("\\29"); break;
                case '\0': sb.Append("\\00"); break;
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }
#pragma warning disable S2743
    /// <summary>
    /// Holds null until the first read of ActiveDirectoryPossible, then a boxed bool; it is shared
    /// by all callers in the process.
    /// </summary>
    private static object _adpossible = null;
    private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("ActiveDirectory");
#pragma warning restore S2743
}
