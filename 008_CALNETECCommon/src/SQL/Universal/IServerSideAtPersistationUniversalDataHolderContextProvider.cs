//-------------------------------------------------------------------------------
using System;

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
    /// Interface kennzeichnet eine Klasse, die zur Behandlung eines Feldinhalts
    /// des Kontenxtobjekts des UniversalDataHolder am SERVER aktiv ist. Es handelt sich
    /// ARGH (!!!!) insbesondere
    /// um Dinge, die am Server im Prozeßraum besser aufgehoben sind. Die Projekt werden auch noch
    /// mehr Features zur Verfügung stellen, weil sonst der Code-Generator zusätzliche Klassen in
    /// den Prozeßraum informieren muß.
    /// </summary>
    public interface IServerSideAtPersistationUniversalDataHolderContextProvider
    {
        /// <summary>
        /// Nur Code: Code zur Behandlung eines Kontextfelds am Server
        /// </summary>
        /// <param name="yDataHolder"></param>
        /// <param name="yContext"></param>
        /// <param name="yFieldNamesToFill">
        /// Zu Behandelnde Feld: Wenn leeres Array, dann interessieren wir uns für alle Felder
        /// </param>
        void FillContextFields
        (
         UniversalDataHolderBase yDataHolder,
         UniversalDataHolderContext yContext,
         String[] yFieldNamesToFill
        );
        //---------------------------------------
        /// <summary>
        /// Property legt expliziten nächsten DataHolderContextProvider fest.
        /// Das erlaubt die Sichtbarkeit, welcher der nächste Provider ist
        /// </summary>
        IServerSideAtPersistationUniversalDataHolderContextProvider NextProvider
        {
            // Server-side providers form a singly linked chain. Each one fills context fields of
            // yDataHolder, and null marks the last provider. The setter is public, so any holder
            // of a provider can relink the chain. A link pointing back to an earlier provider
            // forms a cycle.
            get; set;
        }
    }
    //---------------------------------------------------------------------------
}
#pragma warning restore 1591
