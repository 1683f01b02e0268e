/*
 * Collects IDisposable objects in a lock-guarded list and disposes them together, either when this
 * component is disposed or when DisposeAllSoLongRegisteredResources is called. Register,
 * RegisterEnsuredOnce and UnRegister all take the same lock as the disposal step. Disposal copies
 * and clears the list under the lock, then disposes outside it. The Add extension registers its
 * argument and returns it, so creating and registering fit in one expression, and it accepts a
 * null disposer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALNETEC.Common
{
  public class ManagedResourceDisposer : Component
  {
    public static void DisposeIDisp(IDisposable yDisposable)
    {
      if (yDisposable == null)
        return;
      yDisposable.Dispose();
    }

    public static T Create<T>(Func<T> yCreator) where T : IDisposable
    {
      return yCreator();
    }

    #region Members

    private object _syncRoot = new object();
    private List<IDisposable> _listDisposables = new List<IDisposable>();

    #endregion

    //-------------------------------------------------------

    public ManagedResourceDisposer() { }
    /// <summary>
    /// Adding this to a container means disposing the container also disposes every resource
    /// registered here.
    /// </summary>
    public ManagedResourceDisposer(IContainer yContainer) 
    {
      if (yContainer != null)
        yContainer.Add(this);
    }

    //-------------------------------------------------------

    public void Register(IDisposable yManagedResource)
    {
      if (yManagedResource == null)
        return;
      lock (_syncRoot)
      {
        _listDisposables.Add(yManagedResource);
      }
    }


    /// <summary>
    /// The check uses reference comparison, so the same instance is never listed twice, while equal
    /// but distinct objects still are.
    /// </summary>
    public void RegisterEnsuredOnce(IDisposable yManagedResource)
    {
      if (yManagedResource == null)
        return;
      lock (_syncRoot)
      {
        bool alreadyRegitered = false;
        foreach (var item in _listDisposables)
          if (item == yManagedResource)
          { alreadyRegitered = true; break; }
        if (!alreadyRegitered)
          _listDisposables.Add(yManagedResource);
      }
    }

    public void UnRegister(IDisposable yManagedResource)
    {
      if (yManagedResource == null)
        return;
      lock (_syncRoot)
      {
        // Every occurrence is removed, and the i-- makes the element that shifts into slot i get
        // checked too.
        for (int i = 0; i < _listDisposables.Count; i++)
          if (_listDisposables[i] == yManagedResource)
          {
            _listDisposables.RemoveAt(i);
            i--;
          }
      }
    }

    public object SyncRoot
    {
      get{ return _syncRoot; }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Registered resources are released after the base disposal, whatever the value of
      // disposing.
      DisposeAllSoLongRegisteredResources();
    }

    public void DisposeAllSoLongRegisteredResources()
    {
      IDisposable[] ids;
      lock (_syncRoot)
      {
        // After this the list is empty, so a second call disposes nothing unless new resources
        // were registered.
        ids = _listDisposables.ToArray();
        _listDisposables.Clear();
      }
      foreach (var id in ids)
        try { id.Dispose(); } catch { }
    }

  }




  public static class ManagedResourceDisposerExtensionMethods
  {
    public static T Add<T>(this ManagedResourceDisposer yMRD, T yIDisposable) where T:IDisposable
    {
      if (yMRD != null)
        yMRD.Register(yIDisposable);
      return yIDisposable;
    }
  }




}
