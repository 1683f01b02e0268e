/*
 * Writes an ImageListStoreKeyPath into designer-generated code as a constructor call that takes
 * its FullPath string. Deserialization, and any value of another type, is handed to the
 * CodeDomSerializer registered for ImageListStoreKeyPath's base type.
 */
using CALNETEC.Windows.Forms;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace CALNETEC.Windows.Forms.Design
{
    internal class ImageListStoreKeyPathCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return ((CodeDomSerializer)manager.GetSerializer(typeof(ImageListStoreKeyPath).BaseType, typeof(CodeDomSerializer))).Deserialize(manager, codeObject);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (value is ImageListStoreKeyPath)
            {
                var aValue = value as ImageListStoreKeyPath;
                // The object is rebuilt from FullPath alone, so no other state of the instance is
                // written. The type name is emitted fully qualified.
                return new CodeObjectCreateExpression(
                    new CodeTypeReference(typeof(ImageListStoreKeyPath).FullName),
                    new CodePrimitiveExpression(aValue.FullPath));
            }
            return ((CodeDomSerializer)manager.GetSerializer(typeof(ImageListStoreKeyPath).BaseType, typeof(CodeDomSerializer))).Serialize(manager, value);
        }
    }
}
