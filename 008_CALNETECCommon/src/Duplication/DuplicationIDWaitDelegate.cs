using System;

namespace CALNETEC.Common.Duplication
{
    /// <summary>
    /// Wird gerufen, wenn die alte ID bekannt geworden ist und ihre neue ID feststeht.
    /// </summary>
    public delegate void DuplicationIDWaitDelegate(Guid yOldID, Guid yNewID);

    /// <summary>
    /// Wie DuplicationIDWaitDelegate, liefert zusätzlich das neue Objekt (kann null sein).
    /// </summary>
    public delegate void DuplicationIDWaitExDelegate(Guid yOldID, Guid yNewID, Object yNewObject);
}
