namespace CALNETEC.Common
{
	/// <summary>
	/// Zusammenfassung für IJITDeserializedFieldParent.
	/// </summary>
	public interface IJITDeserializedFieldParent<T> where T : class
	{
		/// <summary>
		/// The field calls this once its value has been deserialized.
		/// </summary>
		void HandleDeserialized(JITDeserializedField<T> yField);
	}
}
