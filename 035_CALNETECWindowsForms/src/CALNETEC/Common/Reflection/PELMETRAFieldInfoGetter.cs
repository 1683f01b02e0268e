/*
 * Copies an object's instance fields, public and non-public, into a HashtableEx keyed by
 * FieldInfo, holding each field's value at the time of the call; a null object gives an empty
 * table.
 */
using System.Reflection;

namespace CALNETEC.Common.Reflection
{
    public static class PELMETRAFieldInfoGetter
    {
        public static HashtableEx<FieldInfo, object> GetFieldsInfo(object yObject)
        {
            var result = new HashtableEx<FieldInfo, object>();

            if (yObject != null)
            {
                // If reading a field throws, the exception is dropped and the table keeps only the
                // fields read before it.
                try
                {
                    var fieldInfos =
                        yObject.GetType().GetFields(BindingFlags.NonPublic |
                                                    BindingFlags.Instance |
                                                    BindingFlags.Public |
                                                    BindingFlags.FlattenHierarchy);

                    foreach (var fi in fieldInfos)
                    {
                        result[fi] = fi.GetValue(yObject);
                    }
                }
#pragma warning disable 0168
                catch
                {
                }
#pragma warning restore 0168
            }

            return result;
        }
    }
}
