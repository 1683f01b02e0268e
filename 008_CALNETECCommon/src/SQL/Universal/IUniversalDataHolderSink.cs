//-------------------------------------------------------------------------------
using System;

#pragma warning disable 1591
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-- ACHTUNG: Leerzeichenblockierung immer in VierergruppenLeerzeichen ---
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
//-------------------------------------------------------------------------------
namespace CALNETEC.Common.SQL.Universal
{
    #region Schnittstellen
    //---------------------------------------------------------------------------
    /// <summary>
    /// Sink, der eine SList empfängt. Lese- UND SchreibInteraktionsfähig
    /// </summary>
    public interface IUniversalDataHolderSink
    {
        /// <summary>
        /// Zeigt Senden an
        /// </summary>
        void BeginSend();
        //-----------------------------------------------
        /// <summary>
        /// Empfängt die gesendete SList
        /// </summary>
        /// <param name="yDataHolder">Liste zur Erhaltener Objektan maximal yPackageSize
        /// (Änderbar)</param>
        void SendDataHolder(Object[] yDataHolder);
        //-----------------------------------------------
        /// <summary>
        /// Zeigt Ende des Sendens an
        /// </summary>
        void EndSend();
        //-----------------------------------------------
        /// <summary>
        /// Paketgröße mit reinrassig 1/MultipackageSizeFactor Feldchunk-Begrenzung
        /// </summary>
        Int32 PackageSize
        {
            // This is the maximum number of objects in one SendDataHolder array. For example, 1000
            // records with a PackageSize of 250 arrive in 4 calls between BeginSend and EndSend.
            // The setter lets the size change between transfers.
            get; set;
        }
        //-----------------------------------------------
        /// <summary>
        /// Prüft, ob vom Sink ein Abbruch dieses Datentransfers gewünscht wird
        /// </summary>
        /// <returns></returns>
        Boolean GetAbortRequested();
        //-----------------------------------------------
        /// <summary>
        /// Clippinggröße in Byte
        /// </summary>
        Int32 ClippingSize
        {
            // This is a byte count, get-only, so the sink alone decides the limit. SetClipped
            // tells the sink that this limit was applied to the transfer.
            get;
        }
        //-----------------------------------------------
        /// <summary>
        /// Zeigt Clipper-Conclusion an
        /// </summary>
        void SetClipped();
        //-----------------------------------------------
        /// <summary>
        /// Holt DataOK-Reset-Event aus der Parallelitätsbehandlungsreihe
        /// </summary>
        /// <param name="yTimeOut"></param>
        /// <returns></returns>
        bool WaitForReadyDelivered(System.TimeSpan yTimeOut);
        //-----------------------------------------------
    }
    //---------------------------------------------------------------------------
    /// <summary>
    /// Interface für ServerSide-TransportTable, damit es bei Date-And-Time-Conversion keine DLL-Circulation gibt
    /// </summary>
    public interface ITransportTable
    {
        /// <summary>
        /// Füllt Daten-Zeile
        /// </summary>
        void AddData(Object[] yData);
    }
    //---------------------------------------------------------------------------
    #endregion
}
#pragma warning restore 1591
