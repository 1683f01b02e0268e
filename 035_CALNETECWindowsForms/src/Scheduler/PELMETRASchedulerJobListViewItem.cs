/*
 * Shows one scheduler job as a list row whose columns are keyed by the CH_ constants.
 * ApplyColumnHeaders declares the columns, and OnRefreshEffectiveFromTag fills the row in the same
 * order from the job held in Tag. Job type, run state and last result appear as images, and
 * inactive jobs are drawn in gray. OnPELMETRACompareTo sorts rows by a chosen column using the
 * job's own values instead of the displayed text.
 */
namespace CALNETEC.Windows.Forms.Scheduler
{
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.ListControls;
    using CALNETEC.Windows.Forms.ListViews;
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// The row keeps no job reference of its own; JOB is Tag cast to PELMETRASchedulerJob, so it is
    /// null when Tag holds something else.
    /// </summary>
    [Serializable]
    public class PELMETRASchedulerJobListViewItem : PELMETRAListViewItem
    {
        //Schlüssel------------------------------------------------------------
        public const string CH_TYP = "TYP";
        /// <summary>
        /// Column keys shared with the list control and the monitor form, which reads the NAME and
        /// CLASSNAME columns to fill its filter combos.
        /// </summary>
        public const string CH_NAME = "NAME";
        public const string CH_CLASSNAME = "CLASSNAME";
        public const string CH_COUNT = "COUNT";
        public const string CH_ERRORS = "ERRORS";
        public const string CH_STATUS = "STATUS";
        public const string CH_STARTINITIAL= "STARTINITIAL";
        public const string CH_INTERVAL = "INTERVAL";
        public const string CH_LASTRESULT = "LASTRESULT";
        public const string CH_LASTSTART = "LASTSTART";
        public const string CH_LASTEND = "LASTEND";
        public const string CH_NEXTSTART = "NEXTSTART";
        public const string CH_NEXTSTARTIN = "NEXTSTARTIN";

        //Properties-----------------------------------------------------------
        public PELMETRASchedulerJob JOB => Tag as PELMETRASchedulerJob;

        //Init-----------------------------------------------------------------
        public PELMETRASchedulerJobListViewItem(PELMETRASchedulerJob yFetchResult)
        {
            // A null job is allowed; the list control creates a row this way only to read its
            // column headers.
            Tag = yFetchResult;
        }

        //PELMETRAListViewItem-------------------------------------------------

        #region PELMETRAApplyColumnHeaders();

        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            // The declared order must match the order of the values added in
            // OnRefreshEffectiveFromTag: the main text sits under TYP, then status, name, class
            // name, count, errors, initial start, interval, result, last start, last end, next
            // start and next-start-in follow as sub-items.
            yLCB.PELMETRAAddColumnHeader(CH_TYP, "", 40, System.Windows.Forms.HorizontalAlignment.Right, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Typ", "");

            // STATUS and LASTRESULT are image-key columns, so the AddImage values for them are
            // shown as images instead of text.
            yLCB.PELMETRAAddColumnHeader(CH_STATUS, "S", 30, System.Windows.Forms.HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Status", "").ColumnTyp = PELMETRAListViewColumnType.ImageKeyPath;

            yLCB.PELMETRAAddColumnHeader(CH_NAME, "Name", 100, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None,
                "Name", "");
            
            yLCB.PELMETRAAddColumnHeader(CH_CLASSNAME, "Classname", 150, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
               "Class-Name", "");

            yLCB.PELMETRAAddColumnHeader(CH_COUNT, "#", 40, System.Windows.Forms.HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Anzahl der Aufrufe", "");

            yLCB.PELMETRAAddColumnHeader(CH_ERRORS, "!", 40, System.Windows.Forms.HorizontalAlignment.Center, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Anzahl der Fehler", "");

            

            yLCB.PELMETRAAddColumnHeader(CH_STARTINITIAL, "Initial", 120, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "erstmalig starten um", "");

            yLCB.PELMETRAAddColumnHeader(CH_INTERVAL, "Interval", 80, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Intervall", "");


            yLCB.PELMETRAAddColumnHeader(CH_LASTRESULT, "R", 30, System.Windows.Forms.HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
               "Ergebnis", "").ColumnTyp = PELMETRAListViewColumnType.ImageKeyPath;

            
            yLCB.PELMETRAAddColumnHeader(CH_LASTSTART, "Laststart", 150, System.Windows.Forms.HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Start Ausführung", "");

            yLCB.PELMETRAAddColumnHeader(CH_LASTEND, "Lastend", 150, System.Windows.Forms.HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "Ende Ausführung", "");

            yLCB.PELMETRAAddColumnHeader(CH_NEXTSTART, "Nextstart", 150, System.Windows.Forms.HorizontalAlignment.Left, false, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "NextStart", "");

            yLCB.PELMETRAAddColumnHeader(CH_NEXTSTARTIN, "NextstartIn", 150, System.Windows.Forms.HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None,
                "NextStartIn", "");
        }
        #endregion PELMETRAApplyColumnHeaders

        #region PELMETRARefreshEffectiveFromTag();

        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            // The first column shows only the type image set below, so its text is emptied.
            Text = "";
            // The check box reflects JOB.Active; the list control writes user changes back through
            // SetJobActive.
            ItemChecked = JOB.Active;

            // A job type not listed keeps whatever ImageKeyPath the row already had.
            switch (JOB.Typ)
            {
                case PELMETRASchedulerJobType.SingleExecution:
                    ImageKeyPath = PELMETRAImageNames.JOBS.Single;
                    break;

                case PELMETRASchedulerJobType.RepeatedExecution:
                    // RepeatOnSuccessOnly is tested first, so a job with both repeat flags gets
                    // the SeriesCommit image.
                    if( JOB.Flags.HasFlag(PELMETRASchedulerJobFlags.RepeatOnSuccessOnly))
                    {
                        ImageKeyPath = PELMETRAImageNames.JOBS.SeriesCommit;
                    }
                    else if( JOB.Flags.HasFlag(PELMETRASchedulerJobFlags.RepeatOnCompletion))
                    {
                        ImageKeyPath = PELMETRAImageNames.JOBS.SeriesComplete;
                    }
                    else
                    {
                        ImageKeyPath = PELMETRAImageNames.JOBS.Series;
                    }
                    break;

                default:
                    break;

            }

            // Any state not listed falls into the Idle branch and shows the clock image.
            switch (JOB.State)
            {

                case PELMETRASchedulerJobState.Idle:
                default:
                    AddImage(PELMETRAImageNames.COMMON.Time);
                    break;

                case PELMETRASchedulerJobState.Queued:
                    AddImage(PELMETRAImageNames.COMMON.ElipsisSmall);
                    break;

                case PELMETRASchedulerJobState.Running:
                    AddImage(PELMETRAImageNames.STATES.ProcessSmall);
                    break;

                case PELMETRASchedulerJobState.Completed:
                    AddImage(PELMETRAImageNames.COMMON.OKSmall);
                    break;
            }

            // These adds fill NAME through INTERVAL in column order; skipping or reordering one
            // would shift every later value into the wrong column.
            Add(JOB.Name);
            Add(JOB.ClassName);
            AddIntegerZ(JOB.ExecutionCount, "-");
            AddIntegerZ(JOB.ExecutionErrors, "-");
            AddDateTimeZ(JOB.StartInitial, "");
            AddTime(JOB.Interval, true);

            // The result image fills the LASTRESULT column; an unlisted result is shown like
            // Undefined.
            switch (JOB.Result)
            {
                case PELMETRASchedulerJobResult.Undefined:
                default:
                    AddImage(PELMETRAImageNames.STATES.SmallUnknown);
                    break;

                case PELMETRASchedulerJobResult.Skipped:
                    AddImage(PELMETRAImageNames.COMMON.Clear);
                    break;

                case PELMETRASchedulerJobResult.Completed:
                    AddImage(PELMETRAImageNames.COMMON.OKSmall);
                    break;

                case PELMETRASchedulerJobResult.Success:
                    AddImage(PELMETRAImageNames.STATES.SmallCommit);
                    break;

                case PELMETRASchedulerJobResult.Error:
                    AddImage(PELMETRAImageNames.RESULTS.SmallError);
                    break;
            }
            Add(PELMETRAFormatHelpers.DateTimeFormatted(JOB.LastExecution, true, true));
            Add(PELMETRAFormatHelpers.DateTimeFormatted(JOB.LastCompletion, true, true));
            Add(PELMETRAFormatHelpers.DateTimeFormatted(JOB.NextExecution, true, true));
            Add(PELMETRAFormatHelpers.TimeFormatted(JOB.NextExecutionIn, true, true));

            // Inactive jobs stay visible but are grayed out.
            if (!JOB.Active)
            {
                this.SetForeColor(Color.DimGray);
            }

            yClearInternalSubItemsAfterwards = true;
            return true;
        }

        #endregion

        #region PELMETRASortTo();

        ////Abstrakte Methode von PELMETRAListViewItem-------------------------
        public override int OnPELMETRACompareTo(PELMETRAListViewItem yItem, SortOrder ySortOrder, string yColumnName)
        {
            var ret = 0;
            // With SortOrder.None the method returns 0 at once and never reads the jobs.
            if (ySortOrder != SortOrder.None) // ... nur dann sortieren ...
            {
                PELMETRASchedulerJob jbThis = this.JOB;
                PELMETRASchedulerJob jbThat = ((PELMETRASchedulerJobListViewItem)yItem).JOB;
                // Rows without a job sort before rows that have one; two rows without jobs are
                // equal.
                if (jbThis == null && jbThat == null)
                {
                    return 0;
                }
                else if (jbThis == null && jbThat != null)
                {
                    return -1;
                }
                else if (jbThis != null && jbThat == null)
                {
                    return 1;
                }
                else
                {
                    // Compares the job's raw values, so count 3 against 7 gives -1 no matter how
                    // the numbers are displayed. The same value is returned for ascending and
                    // descending order.
                    switch (yColumnName)
                    {
                        case CH_NAME:
                            ret = jbThis.Name.CompareTo(jbThat.Name);
                            break;

                        case CH_CLASSNAME:
                            ret = jbThis.ClassName.CompareTo(jbThat.ClassName);
                            break;

                        case CH_COUNT:
                            ret = jbThis.ExecutionCount.CompareTo(jbThat.ExecutionCount);
                            break;

                        case CH_ERRORS:
                            ret = jbThis.ExecutionErrors.CompareTo(jbThat.ExecutionErrors);
                            break;

                        case CH_INTERVAL:
                            ret = jbThis.Interval.CompareTo(jbThat.Interval);
                            break;

                        case CH_STARTINITIAL:
                            ret = jbThis.StartInitial.CompareTo(jbThat.StartInitial);
                            break;

                        case CH_LASTSTART:
                            ret = jbThis.LastExecution.CompareTo(jbThat.LastExecution);
                            break;

                        case CH_NEXTSTART:
                            ret = jbThis.NextExecution.CompareTo(jbThat.NextExecution);
                            break;

                        // Columns without a case here (TYP, STATUS, LASTRESULT, LASTEND,
                        // NEXTSTARTIN) compare as equal, leaving ret at 0.
                        default:
                            break;
                    }

                }
            }
            return ret;
        }
        #endregion PELMETRASortTo
    }
}
