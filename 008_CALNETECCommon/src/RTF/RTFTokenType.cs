//-------------------------------------------------------------
using System;

using CALNETEC.Common.Exceptions;
//-------------------------------------------------------------
namespace CALNETEC.Common.RTF
{
    //--------------------------

    //--------------------------
    //--------------------------
    #region Enumerations
    //--------------------------
    //--------------------------
    //------- ACHTUNG: Leerzeichen in Gruppen von jeweils 4 !!! --
    //--------------------------
    /// <summary>
    /// Enum Die Tokentypen
    /// </summary>
    public enum RTFTokenType
    {
        /// <summary>
        /// The values are implicit, 0 for NONE through 6 for GROUP_END, so inserting a member
        /// renumbers every member after it.
        /// </summary>
        NONE,
        KEYWORD,
        CONTROL,
        TEXT,
        EOF,
        /// <summary>
        /// GROUP_START (5) and GROUP_END (6) are separate tokens that mark the two ends of a group.
        /// </summary>
        GROUP_START,
        GROUP_END
    }
    //--------------------------
    /// <summary>
    /// Definiert die wichtigsten Knotenarten im RTFContainer
    /// </summary>
    public enum RTFNodeType
    {
        /// <summary>
        /// Here Root is 0 and None is last, at 5. So a default RTFNodeType is Root, unlike
        /// RTFTokenType, where NONE is the default.
        /// </summary>
        Root,
        Keyword,
        Control,
        Text,
        Group,
        None
    }
    //--------------------------
    #endregion
    //--------------------------
}
//-------------------------------------------------------------
