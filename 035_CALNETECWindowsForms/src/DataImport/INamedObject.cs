namespace CALNETEC.Common
{
    /// <summary>
    /// Objekt mit einem Namen, über den es in einer <see cref="INamedObjectList{T}"/> gefunden wird.
    /// </summary>
    public interface INamedObject
    {
        string Name { get; }
    }
}
