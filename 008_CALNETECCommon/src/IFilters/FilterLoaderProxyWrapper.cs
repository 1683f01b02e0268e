using System;

namespace CALNETEC.Common.IFilters
{
    /// <summary>
    /// Führt das IFiltern einer Datei in einer eigenen AppDomain aus, damit ein (großer) Filter-Auftrag
    /// den Speicher und die COM-Objekte der aufrufenden AppDomain nicht belastet.
    /// </summary>
    internal class FilterLoaderProxyWrapper : MarshalByRefObject
    {
        /// <summary>
        /// Filtert die Datei in yAppDomain; ist diese null, wird für diesen Auftrag eine Child-AppDomain
        /// angelegt und danach wieder entladen. Das Ergebnis ist eine Kopie in der aufrufenden AppDomain.
        /// </summary>
        public static FilterReaderResult GetFileIFilterResult(string yFilePath, AppDomain yAppDomain)
        {
            AppDomain domain = yAppDomain;
            if (domain == null)
            {
                domain = AppDomain.CreateDomain("IFilter " + System.IO.Path.GetFileName(yFilePath), null, AppDomain.CurrentDomain.SetupInformation);
            }
            try
            {
                FilterLoaderProxyWrapper wrapper = (FilterLoaderProxyWrapper)domain.CreateInstanceAndUnwrap(
                    typeof(FilterLoaderProxyWrapper).Assembly.FullName, typeof(FilterLoaderProxyWrapper).FullName);

                using (FilterReaderResult remoteResult = wrapper.InternGetFileIFilterResult(yFilePath))
                {
                    FilterDllInformation dllInfos = null;
                    if (remoteResult.DllInfos != null)
                    {
                        dllInfos = new FilterDllInformation(remoteResult.DllInfos);
                    }
                    return FilterReaderResult.CreateFilledResult(remoteResult.HasNoIFilter, dllInfos, remoteResult.Text);
                }
            }
            finally
            {
                if (yAppDomain == null)
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        /// <summary>
        /// Läuft in der Child-AppDomain: filtert und gibt danach die COM-Objekte dieser AppDomain frei.
        /// </summary>
        public FilterReaderResult InternGetFileIFilterResult(string yFilePath)
        {
            try
            {
                return FilterReader.InternGetFileIFilterText(yFilePath);
            }
            finally
            {
                FilterReader.ShutdownIFilterEngine();
            }
        }
    }
}
