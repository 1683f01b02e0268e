/*
 * Serializable bag of named activation parameters, stored in a Hashtable under upper-cased keys so
 * lookups ignore case. Typed SetParameter overloads funnel into InternSetParameter, and typed
 * GetParameter overloads into InternGetParameter, which returns the caller's default when a value
 * is missing and converts mismatched types where it can. ISerializable objects are wrapped in a
 * SerializationInfoHolder on the way in and rebuilt on the way out. GetParameters and
 * SetParameters move the whole table as a DictionaryEntry array, and every access locks the table
 * because one instance is shared by concurrently running handlers.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Globalization;
using System.Text;

using CALNETEC.Common.Serialization;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Summary description for SubscriptionActivationArgs.
	/// </summary>
	[Serializable()]
	public sealed class SubscriptionActivationArgs
	{
		public SubscriptionActivationArgs(string yName)
		{
			_name = yName;
		}

		//------------------------------------------------------------

		private string _name = string.Empty;

		/// <summary>
		/// Keys are upper-cased parameter names; values are boxed values or SerializationInfoHolder
		/// wrappers.
		/// </summary>
		private Hashtable _parameters = new Hashtable();

		public void SetParameter(string yParameterName, bool yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, short yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, int yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, long yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, float yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, decimal yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, double yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, Guid yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, string yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, byte[] yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, Guid[] yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, int[] yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, DateTime yWert)
		{
			InternSetParameter(yParameterName, yWert);
		}
		public void SetParameter(string yParameterName, ISerializable ySerializableObject)
		{
			// The object is kept as a holder built from it, which GetParameter(string) later turns
			// back into an object.
			SerializationInfoHolder info = new SerializationInfoHolder(ySerializableObject);
			InternSetParameter(yParameterName, info);
		}

		//------------------------------------------------------------

		public bool GetParameter(string yParameterName, bool yDefaultWert)
		{
			// The default's runtime type is the expected type, e.g. a stored int 5 read through
			// the long overload comes back converted to 5L.
			return (bool) InternGetParameter(yParameterName, yDefaultWert);
		}
		public short GetParameter(string yParameterName, short yDefaultWert)
		{
			return (short) InternGetParameter(yParameterName, yDefaultWert);
		}
		public int GetParameter(string yParameterName, int yDefaultWert)
		{
			return (int) InternGetParameter(yParameterName, yDefaultWert);
		}
		public long GetParameter(string yParameterName, long yDefaultWert)
		{
			return (long) InternGetParameter(yParameterName, yDefaultWert);
		}
		public float GetParameter(string yParameterName, float yDefaultWert)
		{
			return (float) InternGetParameter(yParameterName, yDefaultWert);
		}
		public Decimal GetParameter(string yParameterName, Decimal yDefaultWert)
		{
			return (decimal) InternGetParameter(yParameterName, yDefaultWert);
		}
		public double GetParameter(string yParameterName, double yDefaultWert)
		{
			return (double) InternGetParameter(yParameterName, yDefaultWert);
		}
		public Guid GetParameter(string yParameterName, Guid yDefaultWert)
		{
			return (Guid) InternGetParameter(yParameterName, yDefaultWert);
		}
		public string GetParameter(string yParameterName, string yDefaultWert)
		{
			return (string) InternGetParameter(yParameterName, yDefaultWert);
		}
		public byte[] GetParameter(string yParameterName, byte[] yDefaultWert)
		{
			return (byte[]) InternGetParameter(yParameterName, yDefaultWert);
		}
		public Guid[] GetParameter(string yParameterName, Guid[] yDefaultWert)
		{
			return (Guid[]) InternGetParameter(yParameterName, yDefaultWert);
		}
		public int[] GetParameter(string yParameterName, int[] yDefaultWert)
		{
			return (int[]) InternGetParameter(yParameterName, yDefaultWert);
		}
		public DateTime GetParameter(string yParameterName, DateTime yDefaultWert)
		{
			return (DateTime) InternGetParameter(yParameterName, yDefaultWert);
		}
		public object GetParameter(string yParameterName)
		{
			// An empty holder serves as default so a stored holder passes the type check in
			// InternGetParameter.
			SerializationInfoHolder info = new SerializationInfoHolder();
			info = (SerializationInfoHolder) InternGetParameter(yParameterName, info);
			return info.GetObject();
		}


		public string Name
		{
			get { return _name; }
		}
		

		internal void InternSetParameter(string yParameterName, object yWert)
		{
			lock (_parameters.SyncRoot)
			{
				// ToUpper uses the current culture; an existing key is overwritten, so setting
				// 'count' and then 'COUNT' leaves one entry.
				_parameters[yParameterName.ToUpper()] = yWert;
			}
		}

		internal object InternGetParameter(string yParameterName, object yDefault)
		{
			lock (_parameters.SyncRoot)
			{
				object myResult = yDefault;
				object myTmp = _parameters[yParameterName.ToUpper()];
				// A missing name and a stored null both yield the default.
				if (myTmp != null)
				{
					// With a null default no type check is made, so the stored value is returned
					// as is and the caller's cast throws if its type differs.
					if (yDefault != null)
					{
						Type exptectedType = yDefault.GetType();
						Type returnType = myTmp.GetType();
						// The stored value is returned directly when the default's type equals it
						// or derives from it.
						if ((returnType == exptectedType) || exptectedType.IsSubclassOf(returnType))
						{
							myResult = myTmp;
						}
						else 
						{
							try
							{
                                // Otherwise conversion is tried with the invariant culture, e.g.
                                // stored string '1.5' read as double gives 1.5; if it fails, as
                                // 'abc' read as int does, the default is returned.
                                myResult = System.Convert.ChangeType(myTmp, yDefault.GetType(), CultureInfo.InvariantCulture);
                            }
                            catch {}
						}
					}
					else
					{
						myResult = myTmp;
					}
				}
				return myResult;
			}
		}

		internal DictionaryEntry[] GetParameters()
		{
			DictionaryEntry[] result;
			lock (_parameters.SyncRoot)
			{
				ArrayList myArray = new ArrayList();
				// Copies the entries under the lock so the returned array is a snapshot callers
				// can use without the lock; entry order follows the Hashtable and is not defined.
				foreach (DictionaryEntry myEntry in _parameters)
				{
					myArray.Add(myEntry);
				}

				if (myArray.Count == 0)
					result = new DictionaryEntry[0];
				else
				{
					DictionaryEntry[] myResult = new DictionaryEntry[myArray.Count];
					myArray.CopyTo(myResult);
					result =  myResult;
				}
			}

			return result;
		}

		internal void SetParameters(DictionaryEntry[] yParameters)
		{
			lock (_parameters.SyncRoot)
			{
				// Replaces the whole table with keys stored as given, not upper-cased, so name
				// lookups only find them if they already are, as keys from GetParameters are; the
				// array must not be null.
				_parameters.Clear();
				foreach (DictionaryEntry myEntry in yParameters)
				{
					_parameters[myEntry.Key] = myEntry.Value;
				}
			}
		}

		public override string ToString()
		{
			StringBuilder myResult = new StringBuilder();
			myResult.AppendFormat("{0}, Name={1}", this.GetType().Name, _name);
			lock (_parameters.SyncRoot)
			{
				if (_parameters.Count > 0)
				{
					myResult.Append("\r\n");
					foreach (DictionaryEntry myEntry in _parameters)
					{
						myResult.AppendFormat("\t{0}={1}", myEntry.Key, myEntry.Value);
					}
				}
			}
			return myResult.ToString();
		}

	}
}
