/*
 * Attribute allowed on any target that carries one image key path string, kept in a private field.
 */
using System;

namespace CALNETEC.Windows.Forms
{
    [AttributeUsage(AttributeTargets.All)]
    public class ImageKeyPathAttribute : System.Attribute
    {
        string ImageKeyPath;

        public ImageKeyPathAttribute(string imageKeyPath)
        {
            ImageKeyPath = imageKeyPath;
        }
    }
}
