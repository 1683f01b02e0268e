//-------------------------------------------------------------------------------
using System;

//-------------------------------------------------------------------------------
namespace CALNETEC.Common.SQL.Universal
{
    /// <summary>
    /// Schnittstelle muss von Partnern (Anwendern) angehängt werden, um
    /// zu überwachen, ob Daten überhaupt ausgeliefert wurden
    /// </summary>
    public interface IDataHolderSinkServerSideWrapperMonitor
    {
        /// <summary>
        /// Code löst auf dem Sink das Wrapper-wirksame Event aus
        /// </summary>
        /// <param name="yWrapper"></param>
        void HandleBeginSend
        (
         UniversalDataHolderSinkServerSideWrapper yWrapper
        );
        //---------------------------------------
        /// <summary>
        /// Code löst auf dem Sink das Wrapper-wirksame Event aus
        /// </summary>
        /// <param name="yWrapper"></param>
        /// <param name="yGoodSend"></param>
        /// <param name="yRecordCountSent"></param>
        void HandleEndSend
        (
         UniversalDataHolderSinkServerSideWrapper yWrapper,
         Boolean yGoodSend,
         Int64 yRecordCountSent
        );
        //---------------------------------------
    }
}
