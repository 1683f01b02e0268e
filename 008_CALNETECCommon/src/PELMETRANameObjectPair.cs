/*
 * Holds a single name with an untyped value and its own PELMETRAHashTableContext, and gives typed,
 * binary and hex views of that value. GetClone and Import copy through
 * DeepCloner.CloneWithSerialize, so the value and the context must be serialisable. Name and Value
 * are read-only properties, and SetName and SetValue are the only way to change them after
 * construction. The typed accessors only cast or type-test the stored object; they never convert
 * it from one type to another.
 */
using System;
using System.Web;


namespace CALNETEC.Common
{
    [System.Serializable()]
    public class PELMETRANameObjectPair
    {
        public PELMETRANameObjectPair GetClone()
        {
            return DeepCloner.CloneWithSerialize(this);
        }

        /// <summary>
        /// Overwrites this pair's state with the state of yAnother. The name string is copied as
        /// is, while Value and HTXContext each go through CloneWithSerialize, so no object
        /// references are shared with yAnother afterwards.
        /// </summary>
        public void Import(PELMETRANameObjectPair yAnother)
        {
            _name = yAnother.Name;
            _value = DeepCloner.CloneWithSerialize(yAnother.Value);
            _htxContext = DeepCloner.CloneWithSerialize(yAnother.HTXContext);
        }

        private string _name = "";
        private object _value;
        /// <summary>
        /// Starts as a fresh empty context, so a newly constructed pair never has a null
        /// HTXContext.
        /// </summary>
        private PELMETRAHashTableContext _htxContext = new PELMETRAHashTableContext();

        public PELMETRANameObjectPair(string yName, object yValue)
        {
            _name = yName;
            _value = yValue;
        }

        public void SetName(string yName)
        {
            _name = yName;
        }

        public void SetValue(object yValue)
        {
            _value = yValue;
        }

        /// <summary>
        /// A direct cast, not a conversion. A Value of another type throws InvalidCastException,
        /// for example a boxed int read as long. A null Value with a value-type T also throws while
        /// unboxing, so callers must be sure of the stored type.
        /// </summary>
        public T ValueAs<T>()
        {
            T tval = (T)this.Value;
            if (tval != null)
                return tval;

            return default(T);
        }

        /// <summary>
        /// A type test rather than a cast, so null or any non-Guid value yields Guid.Empty instead
        /// of throwing.
        /// </summary>
        public Guid ValueAsID
        {
            get
            {
                if (this.Value is Guid)
                    return (Guid)this.Value;

                return Guid.Empty;
            }
        }

        public string ValueAsString
        {
            get
            {
                if (this.Value is string)
                    return (string)this.Value;

                return string.Empty;
            }
        }

        /// <summary>
        /// Two nulls are equal and one null is unequal. Otherwise the values are compared by their
        /// ToString text, so int 5 and string "5" count as equal.
        /// </summary>
        public static bool ValueEquals(object o1, object o2)
        {
            if (o1 == null && o2 == null)
                return true;

            if (o1 == null && o2 != null)
                return false;

            if (o1 != null && o2 == null)
                return false;

            return o1.ToString() == o2.ToString();
        }

        public bool ValueEquals(object other)
        {
            if (this.Value == null && other == null)
                return true;

            if (this.Value == null && other != null)
                return false;

            if (this.Value != null && other == null)
                return false;

            return this.Value.ToString() == other.ToString();
        }

        /// <summary>
        /// Signed values are reinterpreted as unsigned bits of the same width, so Int16 -1 is
        /// formatted as 0xFFFF, which is sixteen 1s. A yMaxLen of zero or less selects the type's
        /// natural width. Any other type, including null, gives "".
        /// </summary>
        public string ToBinaryString(int yMaxLen = 0)
        {
            if (this.Value is UInt16)
                return PELMETRAFormatHelpers.FormatBinary(((UInt16)this.Value), yMaxLen <= 0 ? 16 : yMaxLen);
            if (this.Value is UInt32)
                return PELMETRAFormatHelpers.FormatBinary(((UInt32)this.Value), yMaxLen <= 0 ? 32 : yMaxLen);
            if (this.Value is Int16)
                return PELMETRAFormatHelpers.FormatBinary(((UInt16)(Int16)this.Value), yMaxLen <= 0 ? 16 : yMaxLen);
            if (this.Value is Int32)
                return PELMETRAFormatHelpers.FormatBinary(((UInt32)(Int32)this.Value), yMaxLen <= 0 ? 32 : yMaxLen);
            // The Int64 branch passes all 64 bits to the formatter
            // and 64 is the default width.
            if (this.Value is Int64)
                return PELMETRAFormatHelpers.FormatBinary(((Int64)this.Value), yMaxLen <= 0 ? 64 : yMaxLen);
            return "";
        }

        /// <summary>
        /// X04, X08 and X016 set a minimum width with zero padding. For example, UInt16 255 gives
        /// "0x00FF". Negative signed values print as their two's complement, so Int16 -1 gives
        /// "0xFFFF". Unsupported types give "".
        /// </summary>
        public string ToHexString(string yPrefix = "0x")
        {
            if (this.Value is UInt16)
                return string.Format(yPrefix + "{0:X04}", this.Value);
            if (this.Value is UInt32)
                return string.Format(yPrefix + "{0:X08}", this.Value);
            if (this.Value is Int16)
                return string.Format(yPrefix + "{0:X04}", this.Value);
            if (this.Value is Int32)
                return string.Format(yPrefix + "{0:X08}", this.Value);
            if (this.Value is Int64)
                return string.Format(yPrefix + "{0:X016}", this.Value);
            return "";
        }

        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }

        public PELMETRAHashTableContext HTXContext
        {
            get { return _htxContext; }
        }

    }

}
