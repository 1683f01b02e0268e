/*
 * Holds one untyped tag and reads it back as a requested type, returning a fallback whenever the
 * stored value is not of that type. The static helpers do the type test so the same rules apply to
 * any tag. The instance members just pass Tag to those helpers on every read.
 */
using System;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public class PELMETRATaggedObject :
        IE2KTaggedObject
    {
        #region Static

        /// <summary>
        /// Uses an is test, so a null tag or a boxed value of another type yields the fallback: a
        /// tag holding a boxed long 5, read as int, gives the fallback rather than 5.
        /// </summary>
        public static T GetTagAs<T>(object yTag, T yDefault)
        {
            if (yTag is T)
            {
                return (T)yTag;
            }
            return yDefault;
        }

        public static Guid GetTagAsID(object yTag)
        {
            if (yTag is Guid)
            {
                return (Guid)yTag;
            }
            return Guid.Empty;
        }

        public static string GetTagAsString(object yTag)
        {
            if (yTag is string)
            {
                return (string)yTag;
            }
            return string.Empty;
        }

        public static int GetTagAsInt(object yTag)
        {
            if (yTag is int)
            {
                return (int)yTag;
            }
            return 0;
        }

        #endregion Static


        #region Tag Members
        private Object _tag;

        #endregion Tag Members

        #region Properties

        public Object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public Guid TagAsID
        {
            get { return GetTagAsID(Tag); }
        }

        public string TagAsString
        {
            get { return GetTagAsString(Tag); }
        }

        public int TagAsInt
        {
            get { return GetTagAsInt(Tag); }
        }

        public T GetTagAs<T>()
        {
            // Falls back to default(T), which is null for reference types and zero for numeric
            // types, so a missing tag and a stored default look the same.
            return GetTagAs<T>(Tag, default(T));
        }

        public T GetTagAs<T>(T yDefault)
        {
            return GetTagAs<T>(Tag, yDefault);
        }

        #endregion Properties
    }
}
