using CALNETEC.Common;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ProgressBars {
    /// <summary>
    /// Progress data: when Marquee is false, Count out of MaxCount gives the progress, e.g. 25 of
    /// 200 is 12 percent.
    /// </summary>
    public interface IE2KProgress {

        string Caption { get; }

        string Message { get; }

        bool Marquee { get; }

        int MaxCount { get; set; }

        int Count { get; set; }
    }

    /// <summary>
    /// Adds text and progress calls on top of the base sink.
    /// </summary>
    public interface IE2KProgressBarSink : IE2KProgressSink {

        void SetCaption( string yCaption );

        void SetMessage( string yMessage );

        void SetCaptionMessage( string yCaption , string yMessage );

        void ShowMarquee( string yMessage );

        /// <summary>
        /// Takes a percentage directly; the overload below takes a count and a maximum, e.g. 3 of
        /// 12 is 25 percent.
        /// </summary>
        void ShowProgress( string yMessage , int yPercent );

        void ShowProgress( string yMessage , int yCount , int yMaxCount );

        void ResetProgress( string yMessage );

        void EndProgress( string yMessage );

    }// IE2KProgressBarSink

    /// <summary>
    /// extended by panel-specific control option
    /// and safed settings 
    /// both IProgressPanelParameters and IProgressPanelSettings are only inherited by the panel controls
    /// finally there is no need for applications to access or use this elements
    /// </summary>
    public interface IE2KProgressPanelParameters {

        PELMETRAInvokeStyle InvokeStyle { get; }

        bool UseRefresh { get; }

        bool CaptionVisible { get; }

        bool CountVisible { get; }

        bool TimeVisible { get; }

        bool ShowProgressAlive { get; }

    }// IE2KProgressPanelParameters

    /// <summary>
    /// interface for control that are embedded into panels
    /// </summary>
    public interface IE2KProgressSink {

        bool IsActive { get; }

        bool SignalCancel { get; }

        /// <summary>
        /// Interval between refreshes; the unit is not set by this contract.
        /// </summary>
        int RefreshIntervall { get; }

        void ShowProgress( IE2KProgress yProgress );
    }

}
