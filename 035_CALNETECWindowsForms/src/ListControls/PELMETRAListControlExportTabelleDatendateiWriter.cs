/*
 * Provides three plain-text export formats for list-control tables, which share one writing
 * routine in the text writer base class and differ only in the arguments they pass to it:
 * fixed-width columns, text split by a caller-chosen separator, and CSV with typed values. Each
 * WriteToFile catches any exception thrown while writing, records it on a local listener, and in
 * the finally block hands it to the caller's listener, so failures are reported instead of thrown.
 */
using System;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.ListControls
{
    internal class PELMETRAListControlExportTabelleFixedTextWriter : PELMETRAListControlExportTabelleTextWriterBase
    {
        /// <summary>
        /// Registering a writer replaces any writer with the same internal name, so this key must
        /// differ from the other writers' names.
        /// </summary>
        public override string InternalName => "TEXTFILE_FIXED";
        public override string FileTypeName => "Text in Spalten (fixe Spaltenbreite)";
        public override string FileTypeExtensionNonDotted => "txt";

        /// <summary>
        /// Rows go straight into yFS, and the stream is closed once the shared text routine
        /// finishes.
        /// </summary>
        public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
        {
            ExceptionListener localListener = new ExceptionListener("WriteToFile");
            try
            {
                // A single space separates the columns, and the true flag pads each field to the
                // width of its column's widest value.
                InternWriteExportedDataTextFile(yTabelle, yFS, " ", yParameters.WriteColumnNames, true, false, yParameters.Progress);
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
    }

    internal class PELMETRAListControlExportTabelleDelimitedTextWriter : PELMETRAListControlExportTabelleTextWriterBase
    {
        public override string InternalName => "TEXTFILE_DELIMITED";
        public override string FileTypeName => "Text in Spalten (getrennt)";
        public override string FileTypeExtensionNonDotted => "txt";

        public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
        {
            ExceptionListener localListener = new ExceptionListener("WriteToFile");
            try
            {
                // Uses the separator from the parameters, with no padding and no conversion or
                // quoting of values.
                InternWriteExportedDataTextFile(yTabelle, yFS, yParameters.Separator, yParameters.WriteColumnNames, false, false, yParameters.Progress);
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
    }

    internal class PELMETRAListControlExportTabelleCSVTextWriter : PELMETRAListControlExportTabelleTextWriterBase
    {
        public override string InternalName => "TEXTFILE_CSV";
        public override string FileTypeName => "CSV-Datei";
        public override string FileTypeExtensionNonDotted => "csv";

        public override void WriteToFile(PELMETRAListControlExportTabelle yTabelle, FileStream yFS, PELMETRAListControlExportTabelleWriteParameters yParameters, ExceptionListener yListener)
        {
            ExceptionListener localListener = new ExceptionListener("WriteToFile");
            try
            {
                // The separator is always a semicolon, whatever yParameters.Separator holds, and
                // the CSV flag turns on typed value conversion and quoting.
                InternWriteExportedDataTextFile(yTabelle, yFS, ";", yParameters.WriteColumnNames, false, true, yParameters.Progress);
            }
            catch (Exception ex)
            {
                localListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                localListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }
    }
}
