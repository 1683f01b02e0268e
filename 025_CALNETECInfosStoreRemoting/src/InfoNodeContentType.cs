/*
 * Wraps an integer content-type code and gives it value semantics. Equals, GetHashCode and the ==
 * and != operators all compare the code, so two separately created instances with the same code
 * are equal. The code round-trips through a ContentType attribute.
 */
using System;
using System.Xml;

using CALNETEC.Common;
namespace CALNETEC.Infos.Store.Remoting
{
	[Serializable]
	public class InfoNodeContentType : System.Object, IXmlNodeSaveable
	{
		#region "Constructor"

		private int type = 9999;

		public InfoNodeContentType(int yType)
		{
			type = yType;
		}

		#endregion //Constructor

		#region "Public"

		public override int GetHashCode()
		{
			return this.type.GetHashCode();
		}

		public override bool Equals(object b)
		{
			// Only an object of exactly this class can be equal; a derived class instance never
			// is, even with the same code.
			if ((b != null) && (b.GetType() == typeof(InfoNodeContentType))) {
				if (((InfoNodeContentType)b).Type == this.Type) {
					return true;
				} else {
					return false;
				}
			} else {
				return false;
			}
		}

		public static bool operator ==(InfoNodeContentType a, InfoNodeContentType b)
		{
			// Two nulls are equal and a single null is unequal, so a comparison with null never
			// calls Equals on a null reference.
			if (ReferenceEquals(a, null) && ReferenceEquals(b, null)) {
				return true;
			}

			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return false;
			}

			return a.Equals(b);
		}

		public static bool operator !=(InfoNodeContentType a, InfoNodeContentType b)
		{
			if (ReferenceEquals(a, null) && ReferenceEquals(b, null)) {
				return false;
			}

			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return true;
			}

			return !a.Equals(b);
		}

		public int Type {
			get { return type; }
		}
		#endregion //Public

		#region IXmlNodeSaveable Members

		public void ReadFromXmlNode(System.Xml.XmlNode yNode)
		{
            // A missing attribute reads with the fallback 9999, the UndefinedContent code.
            type = XmlHelper.GetAttributeValue("ContentType", 9999, yNode);
		}

		public void WriteToXmlNode(System.Xml.XmlNode yNode, XmlDocument yDocument)
		{
            XmlHelper.SetAttributeValue("ContentType", type, yNode, yDocument);
		}

		#endregion //IXmlNodeSaveable Members

    }
}
