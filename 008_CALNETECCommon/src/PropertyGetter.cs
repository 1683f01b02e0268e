/*
 * Collects an object's non-indexed instance properties into a Hashtable keyed by property name.
 * Which properties are read depends on a type filter, a list of extra full type names and a
 * case-insensitive exclusion list. Enumerable properties other than strings are expanded
 * recursively: each element becomes a nested Hashtable stored under its position as a string key.
 * A shared list of enumerables already visited stops cycles. Exceptions are swallowed, so a
 * property that fails to read is left out, and a failure in the loop returns whatever was
 * collected up to that point.
 */
using System;
using System.Reflection;
using System.Collections;

namespace CALNETEC.Common
{
	[Serializable]
	public class PropertyGetter
	{

		[Serializable]
		public enum PropertyFilter
		{
			OnlySystemTypes,
			OnlySystemAndCALNETECTypes,
			AllTypes
		}

		public static Hashtable GetPropertyValues(object yObject, PropertyFilter yFilter, string[] yAdditionalTypes)
		{
			return GetPropertyValues(yObject, yFilter, yAdditionalTypes, new String[0]);
		}

		public static Hashtable GetPropertyValues(object yObject, PropertyFilter yFilter, string[] yAdditionalTypes, string[] yExcludePropertyNames)
		{
			return InternalGetPropertyValues(new ArrayList(), yObject, yFilter, yAdditionalTypes, yExcludePropertyNames);
		}

		private static Hashtable InternalGetPropertyValues(ArrayList yAlreadyMentioned, object yObject, PropertyFilter yFilter, string[] yAdditionalTypes, string[] yExcludePropertyNames)
		{
			ArrayList exclT = new ArrayList();
			// Names are upper-cased here and again at lookup, so the exclusion ignores case.
			foreach (String s in yExcludePropertyNames)
			{
				exclT.Add(s.ToUpper());
			}

			// Hashtable-Ergebnis
			Hashtable ret = new Hashtable();
			try
			{
				// Über die Properties iterieren
				foreach (PropertyInfo pInfo in yObject.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy))
				{
					if (pInfo.GetIndexParameters().Length == 0 && !exclT.Contains(pInfo.Name.ToUpper()))
					{
						Type c = pInfo.PropertyType;
						string pType = c.FullName;
						object pVal = null;

						bool allwd = false;
						bool explW = false;
						bool isDone = false;

						if (yAdditionalTypes != null)
						{
							foreach (string s in yAdditionalTypes)
							{
								if (s.ToUpper() == pType.ToUpper())
								{
									allwd = true;
									break;
								}
							}
						}

						// Strings implement IEnumerable but are treated as plain values.
						if (c.GetInterface("IEnumerable") != null && c != typeof(System.String))
						{
							IEnumerable vals = null;
							try
							{
								vals = pInfo.GetValue(yObject, null) as IEnumerable;
							}
							catch { }
							if (vals != null && !yAlreadyMentioned.Contains(vals))
							{
								yAlreadyMentioned.Add(vals);
								Hashtable resH = new Hashtable();
								int c1 = 0;
								foreach (object o in vals)
								{
									// An element that is the collection itself is skipped; c1
									// counts only stored elements, so the keys stay consecutive
									// from "0".
									if (o != vals)
									{
										resH[c1.ToString()] = InternalGetPropertyValues(yAlreadyMentioned, o, yFilter, yAdditionalTypes, yExcludePropertyNames);
										c1++;
									}
								}
								pVal = resH;
								isDone = true;
								explW = true;
							}
							else
								pVal = "***Reflexivverweis";
						}

						if (!explW)
						{
							if (allwd)
								explW = true;
							else
								if (yFilter == PropertyFilter.AllTypes)
								explW = true;
							else
									if (yFilter == PropertyFilter.OnlySystemTypes && pType.ToUpper().StartsWith("SYSTEM.") && pType.LastIndexOf('.') == 6)
								explW = true;
							else
										if (yFilter == PropertyFilter.OnlySystemAndCALNETECTypes)
							{
								// LastIndexOf('.') == 6 admits only types directly in the System
								// namespace: System.Int32 passes, but System.Drawing.Point, whose
								// last dot is at index 14, does not.
								if (pType.ToUpper().StartsWith("SYSTEM.") && pType.LastIndexOf('.') == 6)
									explW = true;
								else if (pType.ToUpper().StartsWith("CALNETEC."))
									explW = true;

								// Under this filter, enums pass whatever their namespace.
								if (c.IsEnum)
									explW = true;
							}

							if (explW)
							{
								try
								{
									pVal = pInfo.GetValue(yObject, null);
									isDone = true;
								}
								catch { }
							}
						}
						if (isDone)
							ret[pInfo.Name] = pVal;
					}
				}
			}
			catch { }
			return ret;
		}
	}
}
