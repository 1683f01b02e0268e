/*
 * Static facade that forwards registration, unregistration and lookup of named classes to a
 * manager taken from a provider set by Connect. Connect must run before any other member, because
 * each call reads the manager through the stored provider. GetNamedClassInstances creates an
 * instance of each registered entry and keeps only those assignable to the requested type.
 */
using System;
using System.Collections;
using CALNETEC.Common;
namespace CALNETEC.Environment.Data
{
  /// <summary>
  /// Liefert wieder- und beschreibbaren Zugriff auf die mit dem NamedClassesManager verwalteten
  /// benannten Klassen, die zur Laufzeit instanziiert werden. 
  /// </summary>
  public class NamedClasses
  {
    /// <summary>
    /// Shared by all callers, so a later Connect redirects every following call.
    /// </summary>
    private static INamedClassesManagerProvider _namedClassesManagerProvider;

    private static INamedClassesManager NamedClassesManager
    {
      // Not cached, so the provider's current manager is fetched on each access.
      get { return _namedClassesManagerProvider.NamedClassesManager; }
    }
    public static void Connect(INamedClassesManagerProvider yProvider)
    {
      _namedClassesManagerProvider = yProvider;
    }
    public static void RegisterNamedClass(string yName, Type yType)
    {
      // Uses the assembly's simple name, not its full display name.
      RegisterNamedClass(yName, yType.Assembly.GetName().Name, yType.FullName);
    }
    public static void RegisterNamedClass(string yName, string yAssemblyShortName, string yClassName)
    {
      RegisterNamedClass(new NamedClass(yName, yAssemblyShortName, yClassName));
    }
    public static void RegisterNamedClass(NamedClass yNClass)
    {
      NamedClassesManager.RegisterNamedClass(yNClass);
    }

    public static void UnRegisterNamedClass(string yName, Type yType)
    {
      UnRegisterNamedClass(yName, yType.Assembly.GetName().Name, yType.FullName);
    }
    public static void UnRegisterNamedClass(string yName, string yAssemblyShortName, string yClassName)
    {
      // This entry gets a new random Id from NamedClass, so it is a new object and not the
      // registered entry itself.
      NamedClass nClass = new NamedClass(yName, yAssemblyShortName, yClassName);
      UnRegisterNamedClass(new NamedClass[] {nClass});
    }
    public static void UnRegisterNamedClass(params NamedClass[] yNClasses)
    {
      NamedClassesManager.UnRegisterNamedClasses(yNClasses);
    }
    public static NamedClass[] GetRegisteredNamedClasses(string yName)
    {
      return NamedClassesManager.GetRegisteredNamedClasses(yName);
    }

    public static object[] GetNamedClassInstances(string yName)
    {
      return GetNamedClassInstances(yName, null);
    }
    public static object[] GetNamedClassInstances(string yName, Type yRequestedType)
    {
      Type requestedType = yRequestedType;
      // A null type means every created instance is kept.
      if (requestedType == null)
        requestedType = typeof(object);
      ArrayList al = new ArrayList();
      foreach (NamedClass nC in NamedClassesManager.GetRegisteredNamedClasses(yName))
      {
        // The parameterless CreateInstance logs failures and returns null, so a broken entry is
        // skipped and the loop goes on.
        object o = nC.CreateInstance();
        if (o != null)
        {
          System.Type t = o.GetType();
          if (requestedType.IsAssignableFrom(t))
            al.Add(o);
        }
      }
      // The array's element type is the requested type, so callers can cast the result to that
      // array type.
      return al.ToArray(requestedType) as object[];
    }
  }
}
