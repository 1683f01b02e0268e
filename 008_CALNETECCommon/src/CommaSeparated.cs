/*
 * Converts between comma-separated text and lists. ParseList splits text into trimmed items.
 * GetList renders an enumeration as a comma list of element values or of property values read
 * through reflection, and uses GetPropertyValue for dotted property paths. The Make methods
 * normalise the string items of an enumeration.
 */
using System;
using System.Collections;
using System.Text;
using System.Reflection;

namespace CALNETEC.Common
{
	public class CommaSeparated
	{
		public static String[] ParseList(string yCommaSeparatedList)
		{
			ArrayList retList = new ArrayList();
			// Line breaks of any style also count as separators: CRLF and lone LF are folded to CR
			// first, then every CR becomes a comma. For example "a, b\r\n\r\nc," yields a, b and
			// c, because blank items are dropped after trimming. The input must not be null.
			string[] list = yCommaSeparatedList.Replace("\r\n", "\r").Replace("\n", "\r").Replace("\r", ",").Split(',');
			foreach(string item in list)
			{
				string trimItem = item.Trim();
				if (trimItem != "")
				{
					retList.Add(trimItem);
				}
			}
			return retList.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Each element contributes its own ToString (empty property name) or the listed property
		/// values. With more than one name, each element's values are wrapped in parentheses, so
		/// names A and B over two elements give "(1,2),(3,4)". A null element is written as
		/// "&lt;null&gt;" and a null property value as "&lt;Name=null&gt;". A property that does
		/// not exist, or whose getter throws, leaves an empty field.
		/// </summary>
		public static string GetList(IEnumerable yEnumerable, params string[] yPropertyNames)
		{
			StringBuilder l = new StringBuilder();
			Type type = null;
			bool isFirstElementOfEnumeration = true;
			foreach(object obj in yEnumerable)
			{
				// Für jedes Element in der Enumeration wird versucht, auf den gewünschten 
				// Eigenschaftswert zuzugreifen und diesen per String.Format ... in den
				// StringBuilder zu transferieren.
				if (obj != null)
				{
					type = obj.GetType();
					bool isFirstPropertyOfElement = true;
					// The expanded list starts with an empty name, so the element's own ToString
					// comes first. The first name is then no longer "*", so the expansion runs
					// only once, from the first non-null element's type; later elements look up
					// those names on their own types.
					if (yPropertyNames.Length > 0 && yPropertyNames[0] == "*")
					{
						// Es wurde die Info mitgegeben, dass alle Properties herausgenommen werden sollen.
						// Also entsprechend die Propertynamenliste für den weiteren Ablauf erweitern
						ArrayList newPropertyNames = new ArrayList();
						newPropertyNames.Add(string.Empty);
						MemberInfo[] members = type.GetMembers();
						foreach(MemberInfo mi in members)
						{
							if (mi.MemberType == MemberTypes.Property && mi is PropertyInfo)
							{
								PropertyInfo pi = (PropertyInfo)mi;
								if (pi.GetIndexParameters().Length == 0 && pi.CanRead)
								{
									newPropertyNames.Add(pi.Name);
								}
							}
						}
						yPropertyNames = new String[newPropertyNames.Count];
						newPropertyNames.CopyTo(yPropertyNames);
					}

					if (!isFirstElementOfEnumeration)
					{
						if (yPropertyNames.Length > 1)
						{
							l.Append(",(");
						}
						else
						{
							l.Append(",");
						}
					}
					else if (yPropertyNames.Length > 1)
					{
						l.Append("(");
					}

					foreach(string pn in yPropertyNames)
					{
						string el = string.Empty;
						if (pn != string.Empty)
						{
							// Dotted names such as "Owner.Name" go through GetPropertyValue, where
							// a null anywhere along the path gives null.
							if (pn.IndexOf(".") >= 0)
							{
								object pvObj = GetPropertyValue(obj, pn);
								if (pvObj != null)
								{
									el = pvObj.ToString();
								}
								else
								{
									el = string.Format("<{0}=null>", pn);
								}
							}
							else
							{
								PropertyInfo p = type.GetProperty(pn);
								if (p != null)
								{
									object pv = null;
									try
									{
										pv = p.GetValue(obj, null);
										if (pv != null)
										{
											el = pv.ToString();
										}
										else
										{
											el = string.Format("<{0}=null>", pn);
										}
									}
									catch
									{}
								}
							}
						}
						else
						{
							el = obj.ToString();
						}
						if (isFirstPropertyOfElement)
						{
							l.Append(el);
						}
						else
						{
							l.AppendFormat(",{0}", el);
						}

						isFirstPropertyOfElement = false;
					}

					if (yPropertyNames.Length > 1)
					{
						l.Append(")");
					}
				}
				else 
				{
					if (!isFirstElementOfEnumeration)
					{
						l.Append(",<null>");
					}
					else
					{
						l.Append("<null>");
					}
				}

				isFirstElementOfEnumeration = false;
			}
			return l.ToString();
		}

		/// <summary>
		/// Resolves a path one segment at a time: for "A.B.C" it reads A from the object, then
		/// resolves "B.C" on that value recursively. A trailing dot is dropped. A null object or an
		/// unknown property yields null, and an exception from a getter is caught and also gives
		/// null.
		/// </summary>
		public static object GetPropertyValue(object yObject, string yPropertyName)
		{
			object retVal = null;

			// Um auch Properties mit Indices zu unterstützen, muss die Funktion etwas komplexer ablaufen
			string pn = yPropertyName;
			int notationStart = pn.IndexOf(".");
			if (notationStart >= pn.Length - 1)
			{
				pn = pn.Substring(0, pn.Length - 1);
				notationStart = -1;
			}

			if (notationStart >= 0)
			{
				// Schachtelung
				string firstPropName = pn.Substring(0, notationStart);
				string restPropName = pn.Substring(notationStart + 1);
				retVal = GetPropertyValue(GetPropertyValue(yObject, firstPropName), restPropName);
			}
			else
			{
				PropertyInfo p = yObject != null ? yObject.GetType().GetProperty(pn) : null;
				if (p != null && yObject != null)
				{
					try
					{
						retVal = p.GetValue(yObject, null);
					}
					catch
					{}
				}
			}
			return retVal;
		}

		public static string GetList(IEnumerable yEnumerable)
		{
			return GetList(yEnumerable, string.Empty);
		}

		/// <summary>
		/// Non-string items are skipped, so the result may be shorter than the input.
		/// </summary>
		public String[] MakeTrim(IEnumerable yWerte)
		{
			ArrayList retList = new ArrayList();
			foreach(object obj in yWerte)
			{
				if (obj is string)
				{
					retList.Add(((string)obj).Trim());
				}
			}
			return retList.ToArray(typeof(string)) as string[];
		}
		public String[] MakeToUpper(IEnumerable yWerte)
		{
			ArrayList retList = new ArrayList();
			foreach(object obj in yWerte)
			{
				if (obj is string)
				{
					retList.Add(((string)obj).ToUpper());
				}
			}
			return retList.ToArray(typeof(string)) as string[];
		}
		public String[] MakeTrimToUpper(IEnumerable yWerte)
		{
			ArrayList retList = new ArrayList();
			foreach(object obj in yWerte)
			{
				if (obj is string)
				{
					retList.Add(((string)obj).Trim().ToUpper());
				}
			}
			return retList.ToArray(typeof(string)) as string[];
		}
	}
}
