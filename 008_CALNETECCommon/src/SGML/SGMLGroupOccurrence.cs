//------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;

//------------------------------------------------------------
//------------------------------------------------------------
//-------- ACHTUNG: Alle Leerzeichen immer in Blöcke der Länge 4 gruppieren ---
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
namespace CALNETEC.Common.SGML
{
    #region Enumerationen
    //--------------------------------------------------------
    /// <summary>
    /// Gruppenvorkommen	
    /// </summary>
    [Serializable()]
    public enum SGMLGroupOccurrence
    {
        /// <summary>
        /// Required is 0, so a group whose occurrence was never set counts as Required.
        /// </summary>
        Required = 0,
        /// <summary>
        /// The values run 0 to 3 with no gaps. Casting an integer outside that range still compiles
        /// and gives a value with no name.
        /// </summary>
        Optional = 1,
        ZeroOrMore = 2,
        OneOrMore = 3
    }
    #endregion
}
