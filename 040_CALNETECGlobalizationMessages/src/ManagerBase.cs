/*
 * Maps culture names to InfoNamespace objects and caches each one the first time it is asked for.
 * ManagerBase owns one MMNamespaceStore built from the InfoManager, and GetCurrentInfoNamespace
 * forwards to the store's indexer. The indexer scans the cached entries. On a miss, Add splits the
 * name into language and country parts, asks the InfoManager for a path teller and then a
 * namespace, and appends the pair to the cache. Cached entries are never removed.
 */
using System;
using System.Collections;

using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;

namespace CALNETEC.Globalization.Messages
{
	public abstract class ManagerBase :MarshalByRefObject
	{
		#region MMNamespaceStore (Inner-Class)

		/// <summary>
		/// Holds the culture-to-namespace cache as a list of holders. Lookups scan the list
		/// linearly.
		/// </summary>
		internal class MMNamespaceStore
		{
            #region MMNamespaceHolder (Inner-Class)

            private class MMNamespaceHolder
            {
                private string _cultureName = string.Empty;

                internal string CultureName
                {
                    get { return _cultureName; }
                    set { _cultureName = value; }
                }

                private InfoNamespace _infoNamespace = null;

                internal InfoNamespace Infonamespace
                {
                    get { return _infoNamespace; }
                    set { _infoNamespace = value; }
                }

                internal MMNamespaceHolder(){}

                internal MMNamespaceHolder(string yCultureName, InfoNamespace yInfoNamespace):this()
                {
                    _cultureName = yCultureName;
                    _infoNamespace = yInfoNamespace;
                }
            }

            #endregion


            private InfoManager _infoManager = null;

			private ArrayList _namespaces = new ArrayList();

			internal MMNamespaceStore(InfoManager yInfoManager)
			{
				_infoManager = yInfoManager;
			}

			internal InfoNamespace this[string yCultureName]
			{
				get
				{
					InfoNamespace ns = null;

					foreach(MMNamespaceHolder o in _namespaces)
					{
						// The match ignores case and surrounding blanks, so " de-de " and "DE-DE"
						// find the same entry.
						if (o.CultureName.Trim().ToUpper().Equals(yCultureName.Trim().ToUpper()))
						{
							ns = o.Infonamespace;
							break;

						}
					}

					if(ns == null)
					{
						ns = Add(yCultureName);
					}

					return ns;
				}
			}

			private InfoNamespace Add(string yCultureName)
			{
				yCultureName = yCultureName.Trim();
				// The split uses the last hyphen. For "a-b-c", the language part is "a-b" and the
				// country part is "c".
				int i = yCultureName.LastIndexOf('-');

				#region get Parts of CultureStr

				
				string loCountryString = null;
				string loLangString = null;

				// Worked cases: "de-DE" gives lang "de" and country "DE". "de-" gives lang "de"
				// and country null. "-DE" gives lang empty and country "DE". "de" has no hyphen,
				// so lang is "de" and country is null.
				if (i >= 0)
				{
					if (yCultureName.Length > i+1)
					{
						loCountryString = yCultureName.Substring(i+1).Trim();
					}
					else
					{
						loCountryString = null;
					}

                    // jetzt soll es auch möglich sein, nur ein "-" zu bekommen
					if (i > 0)
					{
						loLangString = yCultureName.Substring(0, i).Trim();
					}
					else
					{
                        loLangString = string.Empty;
					}
				}
				else
				{
					loLangString = yCultureName.Trim();
				}


				#endregion

				GlobalizationPathTeller gpt =_infoManager.GetGlobalizationPathTeller(loCountryString,loLangString);
				InfoNamespace ns = _infoManager.GetInfoNamespace(gpt);

				// The entry is stored under the trimmed name, which the indexer's trimmed
				// comparison then matches on later calls.
				_namespaces.Add(new MMNamespaceHolder(yCultureName, ns));

				return ns;
			}
		}


		#endregion
		
		private MMNamespaceStore _namespaceStore;
		
        public ManagerBase(InfoManager yInfoManager)
		{
			_namespaceStore = new MMNamespaceStore(yInfoManager);
		}

		public InfoNamespace GetCurrentInfoNamespace(string yCultureName)
		{
			return _namespaceStore[yCultureName];
		}

		
	}
}
