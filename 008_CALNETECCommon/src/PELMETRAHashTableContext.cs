/*
 * Wraps a non-generic Hashtable as a named value bag with typed read helpers. The indexer and
 * SetValueAs store any object without checks. ValueAs<T> casts and falls back to default(T) or a
 * supplied default when the key is missing, the value is null or the cast fails. The ValueAsID,
 * ValueAsString, ValueAsInt, ValueAsDate and ValueAsBool helpers return a fixed empty value unless
 * the stored object is exactly their type. The constructor taking a Hashtable keeps that same
 * instance, so changes made through either reference are shared.
 */
using System;
using System.Collections;

namespace CALNETEC.Common
{
    [Serializable]
    public class PELMETRAHashTableContext
    {
        private Hashtable _htvalues = new Hashtable();

        public PELMETRAHashTableContext(Hashtable yHTValues)
        {
            _htvalues = yHTValues;
        }

        public PELMETRAHashTableContext()
        {
        }

        public object this[string yName]
        {
            // Hashtable returns null for a missing key instead of throwing.
            get { return _htvalues[yName]; }
            set { _htvalues[yName] = value; }
        }

        public Hashtable HTValues
        {
            get { return _htvalues; }
            set { _htvalues = value; }
        }

        public bool ContainsKey(string yName)
        {
            return HTValues.ContainsKey(yName);
        }

        public void SetValueAs<T>(string yName, T yValue)
        {
            HTValues[yName] = yValue;
        }

        /// <summary>
        /// Cast failures are swallowed. Because unboxing needs the exact type, a stored int read as
        /// ValueAs&lt;long&gt; returns 0 rather than a converted value.
        /// </summary>
        public T ValueAs<T>(string yName)
        {
            if (HTValues.ContainsKey(yName))
            {
                if (HTValues[yName] == null)
                    return default(T);

                try
                {
                    T result = (T)HTValues[yName];
                    if (result != null)
                        return result;
                    else
                        return default(T);
                }
                catch
                { }
            }

            return default(T);
        }

        /// <summary>
        /// Same lookup as ValueAs&lt;T&gt;(string), except that yDefault replaces default(T) in
        /// every fallback case.
        /// </summary>
        public T ValueAs<T>(string yName, T yDefault)
        {
            if (HTValues.ContainsKey(yName))
            {
                if (HTValues[yName] == null)
                    return yDefault;

                try
                {
                    T result = (T)HTValues[yName];
                    if (result != null)
                        return result;
                    else
                        return yDefault;
                }
                catch
                { }
            }

            return yDefault;
        }

        public Guid ValueAsID(string yName)
        {
            // The "is" test fails for a missing key and for a null value, so Guid.Empty is
            // returned then.
            if (HTValues.ContainsKey(yName) && HTValues[yName] is Guid)
                return (Guid)HTValues[yName];
            else
                return Guid.Empty;
        }

        public string ValueAsString(string yName)
        {
            if (HTValues.ContainsKey(yName) && HTValues[yName] is string)
                return (string)HTValues[yName];
            else
                return string.Empty;
        }

        public int ValueAsInt(string yName)
        {
            // Only a boxed int matches; a stored long or a numeric string returns 0.
            if (HTValues.ContainsKey(yName) && HTValues[yName] is int)
                return (int)HTValues[yName];
            else
                return 0;
        }

        public DateTime ValueAsDate(string yName)
        {
            if (HTValues.ContainsKey(yName) && HTValues[yName] is DateTime)
                return (DateTime)HTValues[yName];
            else
                return DateTime.MinValue;
        }

        public bool ValueAsBool(string yName)
        {
            // True only when the key exists and holds a boxed true; missing, null and non-bool
            // values all give false.
            return (HTValues.ContainsKey(yName) && HTValues[yName] is bool && (bool)HTValues[yName]);
        }
    }
}
