/*
 * Holds the services the host finder has learned of in the list that CollectionBase provides.
 * Lookup by name and the comma-joined text both walk that list in the order the entries were
 * added.
 */
using System;
using System.Collections;
using System.Text;

namespace CALNETEC.Common.Net.HostSeeking.Helpers
{
    /// <summary>
    /// Liste der dem HostFinder bekannt gewordenen Services.
    /// </summary>
    [Serializable]
    public class HostFinderKnownServiceCollection : CollectionBase
    {
        /// <summary>
        /// Appends without checking for an entry of the same name, so duplicates can build up.
        /// </summary>
        public void Add(HostFinderKnownService yService)
        {
            List.Add(yService);
        }

        /// <summary>
        /// Liefert den (ersten) Service des Namens oder null, falls er nicht bekannt ist.
        /// </summary>
        public HostFinderKnownService this[HostFinderServiceNames yName]
        {
            get
            {
                // A linear scan in insertion order, so a duplicate added later is never returned.
                foreach (HostFinderKnownService service in List)
                {
                    if (service.Name == yName)
                    {
                        return service;
                    }
                }
                return null;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (HostFinderKnownService service in List)
            {
                // The separator goes only before the second and later entries. Two services give
                // "A=x, B=y", and an empty list gives "".
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(service.ToString());
            }
            return sb.ToString();
        }
    }
}
