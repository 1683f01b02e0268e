/*
 * Reads the first constructor argument of a named attribute on a public property, for example the
 * text of a Description attribute.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAReflectionHelpers
    {
        public static string GetPropertyAttribute(object yClass, string yPropertyName, string yAttributeName = "Description")
        {
            string res = "";

            Type t = yClass.GetType();
            PropertyInfo pi = t.GetProperty(yPropertyName);

            if (pi != null)
            {
                foreach (var attr in pi.CustomAttributes)
                {
                    // Matching uses the attribute type's short name plus "Attribute", so any
                    // namespace matches; a missing property or attribute gives an empty string.
                    if (attr.AttributeType.Name == yAttributeName + "Attribute")
                    {
                        res = attr.ConstructorArguments[0].Value.ToString();
                        break;
                    }
                }
            }

            return res;
        }
    }
}
