/*
 * Declares the handler delegate for search-and-replace events, which takes
 * SearchAndReplaceEventArgs.
 */
using System;

namespace CALNETEC.Windows.Forms.Suche
{
    [Serializable]
    public delegate void SearchAndReplaceEventHandler(object sender, SearchAndReplaceEventArgs yArgs);    
}
