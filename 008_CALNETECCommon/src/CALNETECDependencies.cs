using System;
using System.Collections;
using System.Collections.Generic;

namespace CALNETEC.Common
{
    /// <summary>
    /// Die Dependecies werden direkt angelegt, wenn der zugehörige Service als block registriert wird.
    /// Der Service selbst nutzt höchstens die die Kurzformen-Hilfsmethoden <see cref="FindDependency{T}(Func{T})"/>.
    /// Falls die  Dependecies von übergeordneter Ebene verändert werden sollen, dann können diese Methoden genutzt werden:
    /// <see cref="RegisterDependency{T}"/>  <see cref="UnregisterDependency{T}()"/> 
    /// <see cref="UnregisterDependency{T}(Func{T, bool})"/>
    /// </summary>
    public static class CALNETECDependencies
    {
        #region public static methods

        /// <summary>
        ///     entregistriert IoC Objekte anhand eines Filters
        /// </summary>
        /// <param name="yFilter"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool UnregisterDependency<T>(Func<T, bool> yFilter)
        {
            // Removes every entry of type T that the filter accepts, not just the first. Returns
            // true if at least one entry was removed. The filter runs while the lock is held.
            var result = false;
            lock (_lockObject)
            {
                for (var i = 0; i < _registeredDeps.Count; i++)
                {
                    var o = _registeredDeps[i];
                    if (o is T)
                    {
                        var t = (T)o;
                        if (!yFilter(t)) continue;

                        // Stepping i back after RemoveAt keeps the element that moved into slot i
                        // from being skipped.
                        _registeredDeps.RemoveAt(i);
                        i--;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     entregistriert IoC Objekte anhand des Typs
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static bool UnregisterDependency<T>()
        {
            var result = false;
            lock (_lockObject)
            {
                for (var i = 0; i < _registeredDeps.Count; i++)
                {
                    var o = _registeredDeps[i];
                    if (!(o is T)) continue;

                    // Removes all entries that are a T, including instances of derived types.
                    _registeredDeps.RemoveAt(i);
                    i--;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        ///     registriert IoC Objekte
        /// </summary>
        /// <param name="yDependency"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T RegisterDependency<T>(T yDependency)
        {
            var result = (object)yDependency;
            lock (_lockObject)
            {
                // IndexOf matches by Equals, so an equal but distinct object counts as already
                // registered.
                var iIndex = _registeredDeps.IndexOf(result);
                if (iIndex >= 0)
                {
                    result = _registeredDeps[iIndex];
                    // When an equal object is already stored, nothing is added. If the stored
                    // object is a T, it is returned; otherwise the argument itself is returned.
                    if (result is T) return (T)result;
                }
                else
                {
                    _registeredDeps.Add(result);
                }
            }

            return yDependency;
        }


        /// <summary>
        ///     Gibt eine IoC Objekt zurück. Wenn keines gefunden wird, wird <paramref name="yDefaultGetter" /> aufgerufen.
        ///     Die <paramref name="yDefaultGetter"/> sollte nur in Testsituationen oder zum Registrieren verwendet werden
        /// </summary>
        /// <param name="yDefaultGetter"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T FindDependency<T>(Func<T> yDefaultGetter)
        {
            lock (_lockObject)
            {
                // Returns the first match in registration order, so with several T instances the
                // oldest one wins.
                foreach (var o in _registeredDeps)
                    if (o is T)
                        return (T)o;
            }

            // The fallback runs outside the lock, and its result is not registered.
            return yDefaultGetter();
        }

        /// <summary>
        /// Gibt eine Liste der Objekte eines gesuchten Typs zurück.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IReadOnlyCollection<T> FindDependencies<T>()
        {
            // The result is a copy, so callers can iterate it while the registry changes.
            var result = new List<T>();
            lock (_lockObject)
            {
                foreach (var o in _registeredDeps)
                    if (o is T t)
                        result.Add(t);
            }

            return result;
        }

        /// <summary>
        ///     Gibt eine IoC Objekt zurück. Wenn keines gefunden wird, wird null zurückgegeben.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T FindDependency<T>()
        {
            // Yields null for reference types and the type's default value for value types, e.g. 0
            // for int.
            return FindDependency(() => default(T));
        }

        #endregion

        #region not public

        private static ArrayList _registeredDeps;
        private static readonly object _lockObject;

        static CALNETECDependencies()
        {
            _registeredDeps = new ArrayList();
            _lockObject = new object();
        }


        #endregion
    }
}
