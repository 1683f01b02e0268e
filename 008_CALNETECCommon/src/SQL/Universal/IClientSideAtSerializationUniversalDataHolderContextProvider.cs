//-------------------------------------------------------------------------------

using CALNETEC.Common.Exceptions;
#pragma warning disable 1591
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-- ACHTUNG: Leerzeichenblockierung immer in GRUPPEN à 4 ---
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
namespace CALNETEC.Common.SQL.Universal
{
    //---------------------------------------------------------------------------
    /// <summary>
    /// Interface kennzeichnet eine Klasse, die zur Behandlung eines Attributs
    /// des Kontenxtobjekts des UniversalDataHolder am CLIENT aktiv ist, also
    /// zur Holung/Ermittlung des Wertes. Es handelt sich ARGH (!!!!) insbesondere
    /// um Dinge, die am Client im Application-Space besser aufgehoben sind
    /// </summary>
    public interface IClientSideAtSerializationUniversalDataHolderContextProvider
    {
        /// <summary>
        /// Code zur Behandlung eines Kontextattributs am Client
        /// </summary>
        /// <param name="yContextToFill"></param>
        void FillContext
        (
         UniversalDataHolderContext yContextToFill	
        );
        //---------------------------------------
        /// <summary>
        /// Property legt expliziten nächsten DataHolderContextProvider fest.
        /// Das erlaubt die Sichtbarkeit, welcher der nächste Provider ist
        /// </summary>
        IClientSideAtSerializationUniversalDataHolderContextProvider NextProvider
        {
            // Providers form a singly linked chain in which each fills yContextToFill on the
            // client. A provider whose NextProvider is null is the last one. The chain holds only
            // what each link sets, so a link pointing back to an earlier provider forms a cycle.
            get; set;
        }
    }
    //---------------------------------------------------------------------------
}
#pragma warning restore 1591
