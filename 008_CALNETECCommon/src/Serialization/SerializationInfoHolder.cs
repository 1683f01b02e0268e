using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace CALNETEC.Common.Serialization
{
	/// <summary>
	/// Hält die Serialisierungsdaten (Typname und Werte aus GetObjectData) eines ISerializable-Objekts, so dass
	/// sie ohne den Typ gespeichert und übertragen werden können; GetObject baut das Objekt daraus wieder auf.
	/// Ein leerer Halter liefert null.
	/// </summary>
	[Serializable]
	public class SerializationInfoHolder : ISerializable
	{
		private string _typeName = string.Empty;
		private List<string> _names = new List<string>();
		private List<object> _values = new List<object>();

		public SerializationInfoHolder()
		{
		}

		public SerializationInfoHolder(ISerializable yObject)
		{
			if (yObject == null)
				return;
			SerializationInfo info = new SerializationInfo(yObject.GetType(), new FormatterConverter());
			yObject.GetObjectData(info, new StreamingContext(StreamingContextStates.All));
			_typeName = info.FullTypeName + ", " + info.AssemblyName;
			foreach (SerializationEntry entry in info)
			{
				_names.Add(entry.Name);
				_values.Add(entry.Value);
			}
		}

		protected SerializationInfoHolder(SerializationInfo yInfo, StreamingContext yContext)
		{
			_typeName = yInfo.GetString("TypeName");
			int count = yInfo.GetInt32("Anzahl");
			for (int i = 0; i < count; i++)
			{
				_names.Add(yInfo.GetString("Name" + i));
				_values.Add(yInfo.GetValue("Value" + i, typeof(object)));
			}
		}

		public void GetObjectData(SerializationInfo yInfo, StreamingContext yContext)
		{
			yInfo.AddValue("TypeName", _typeName);
			yInfo.AddValue("Anzahl", _names.Count);
			for (int i = 0; i < _names.Count; i++)
			{
				yInfo.AddValue("Name" + i, _names[i]);
				yInfo.AddValue("Value" + i, _values[i], typeof(object));
			}
		}

		/// <summary>
		/// Baut das gehaltene Objekt über seinen Serialisierungs-Konstruktor wieder auf; null bei einem leeren Halter.
		/// </summary>
		public object GetObject()
		{
			if (_typeName == string.Empty)
				return null;
			Type type = Type.GetType(_typeName, true);
			SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
			for (int i = 0; i < _names.Count; i++)
				info.AddValue(_names[i], _values[i]);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new Type[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
			object result = FormatterServices.GetUninitializedObject(type);
			ctor.Invoke(result, new object[] { info, new StreamingContext(StreamingContextStates.All) });
			IDeserializationCallback callback = result as IDeserializationCallback;
			if (callback != null)
				callback.OnDeserialization(this);
			return result;
		}
	}
}
