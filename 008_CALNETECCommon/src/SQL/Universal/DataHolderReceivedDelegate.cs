//-------------------------------------------------------------------------------
using System;
using CALNETEC.Common.Exceptions;	
using CALNETEC.Common.Parallelism;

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
    #region Enumerationen
    #region Events
    //---------------------------------------------------------------------------
    /// <summary>
    /// Event löst den Event aus, der den Übertragungsdatenholer verarbeitet
    /// </summary>
    [Serializable()]
    public delegate void DataHolderReceivedDelegate(UniversalDataHolderSink ySender, Object[] yReceivedDataHolders);
    //---------------------------------------------------------------------------
    /// <summary>
    /// UniversalDataHolder muss eine Möglichkeit haben, dem Sink zu
    /// signalisieren, dasz der Server nicht weitermacht, NEIN: Kommunikation
    /// des Aborted-Status von Client-Seite muszte gelöst bleiben von QueryOnline
    /// </summary>
    [Serializable()]
    public delegate void DataHolderSinkAbortedDelegate(UniversalDataHolderSink ySender, Boolean yAborted);
    //---------------------------------------------------------------------------
    /// <summary>
    /// Sinkevent hat keine Zusatzattribute (primär Client-Server-Interaktion)
    /// </summary>
    [Serializable()]
    public delegate void DataHolderSinkDelegate(UniversalDataHolderSink ySender);
    //---------------------------------------------------------------------------
    #endregion
    #endregion
}
#pragma warning restore 1591
//-------------------------------------------------------------------------------
