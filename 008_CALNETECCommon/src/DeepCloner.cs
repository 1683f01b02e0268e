using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CALNETEC.Common
{
	/// <summary>
	/// Tiefe Kopien über die binäre Serialisierung; die Objekte müssen serialisierbar sein.
	/// </summary>
	public static class DeepCloner
	{
		/// <summary>
		/// Eine tiefe Kopie von yObject; null ergibt null.
		/// </summary>
		public static T CloneWithSerialize<T>(T yObject)
		{
			if (yObject == null)
				return default(T);
			using (MemoryStream ms = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(ms, yObject);
				ms.Position = 0;
				return (T)formatter.Deserialize(ms);
			}
		}

		/// <summary>
		/// Wie CloneWithSerialize, für ein untypisiertes Objekt.
		/// </summary>
		public static object Clone(object yObject)
		{
			return CloneWithSerialize(yObject);
		}
	}
}
