/*
 * Groups yes-or-no tests over an ExceptionInfo by exception family. Each checker keeps the
 * snapshot it was created for and combines the family flag (WasSqlException, WasWebException or
 * WasCOMException) with the stored number, HResult or web status. The constructors are internal,
 * so only code in this assembly creates checkers.
 */
using System;
using System.Net;

namespace CALNETEC.Common.Exceptions
{
    /// <summary>
    /// Holds the snapshot that every derived checker reads; it is Serializable, so serializing a
    /// checker also serializes the snapshot.
    /// </summary>
    [Serializable]
    public abstract class ExceptionInfoCheckerBase
    {
        private ExceptionInfo _info;
        protected ExceptionInfoCheckerBase(ExceptionInfo yInfo)
        {
            _info = yInfo;
        }

        protected ExceptionInfo Info
        {
            get { return _info; }
        }
    }

    [Serializable]
    public class ExceptionInfoSqlExceptionChecker : ExceptionInfoCheckerBase
    {
        internal ExceptionInfoSqlExceptionChecker(ExceptionInfo yInfo)
            : base(yInfo)
        {
        }

        /// <summary>
        /// True only for a SQL-classified snapshot whose Number is in the list. Testing the flag
        /// first keeps other exceptions that happen to carry a Number property from matching.
        /// </summary>
        public bool DeadLockException
        {
            get
            {
                bool ret = false;

                long[] numbers = new long[] { 1205, 8901, 601 };
                if (Info.WasSqlException && Array.IndexOf<long>(numbers, Info.Number) >= 0)
                {
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// Same pattern with its own list of numbers.
        /// </summary>
        public bool DatenbankKannNichtGeoeffnetWerdenException
        {
            get
            {
                bool ret = false;

                long[] numbers = new long[] { 4060, 4061, 4062, 4063, 4064 };
                if (Info.WasSqlException && Array.IndexOf<long>(numbers, Info.Number) >= 0)
                {
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// Same pattern; the list holds a negative value too, compared as a signed long.
        /// </summary>
        public bool TimeoutException
        {
            get
            {
                bool ret = false;

                long[] numbers = new long[] { 8628, 8645, -2 };
                if (Info.WasSqlException && Array.IndexOf<long>(numbers, Info.Number) >= 0)
                {
                    ret = true;
                }
                return ret;
            }
        }

        public bool Exception
        {
            get
            {
                return Info.WasSqlException;
            }
        }

        /// <summary>
        /// Same pattern with a single number.
        /// </summary>
        public bool ServerInstanceNotFoundOrNetworkError
        {
            get
            {
                bool ret = false;

                long[] numbers = new long[] { 53 };
                if (Info.WasSqlException && Array.IndexOf<long>(numbers, Info.Number) >= 0)
                {
                    ret = true;
                }
                return ret;
            }
        }
    }

    [Serializable]
    public class ExceptionInfoWebExceptionChecker : ExceptionInfoCheckerBase
    {
        internal ExceptionInfoWebExceptionChecker(ExceptionInfo yInfo)
            : base(yInfo)
        {
        }

        public bool Exception
        {
            get
            {
                return Info.WasWebException;
            }
        }

        /// <summary>
        /// Counts as an HTTP error only when a response status other than 0 was captured.
        /// </summary>
        public bool HttpException
        {
            get
            {
                return Info.WasWebException && Info.WebExceptionHttpStatusCode != 0;
            }
        }

        /// <summary>
        /// Success when the snapshot is not web-classified, the same value used when no int status
        /// is stored.
        /// </summary>
        public WebExceptionStatus ExceptionAndGetStatusCode
        {
            get
            {
                if (Info.WasWebException)
                {
                    return Info.WebExceptionStatusCode;
                }
                return WebExceptionStatus.Success;
            }
        }

        /// <summary>
        /// default(HttpStatusCode) is 0, the same value stored when a web error had no HTTP
        /// response.
        /// </summary>
        public HttpStatusCode ExceptionAndGetHttpStatusCode
        {
            get
            {
                if (Info.WasWebException)
                {
                    return Info.WebExceptionHttpStatusCode;
                }
                else
                {
                    return default(HttpStatusCode);
                }
            }
        }

        public bool Http404Exception
        {
            get
            {
                return Info.WasWebException && ExceptionAndGetHttpStatusCode == HttpStatusCode.NotFound;
            }
        }
    }

    [Serializable]
    public class ExceptionInfoCOMExceptionChecker : ExceptionInfoCheckerBase
    {
        internal ExceptionInfoCOMExceptionChecker(ExceptionInfo yInfo)
            : base(yInfo)
        {
        }

        /// <summary>
        /// Compares the HResult entry, read through ExceptionInfo.HResult as a long, with the
        /// listed value, and only for COM-classified snapshots.
        /// </summary>
        public bool RPC_E_CALL_REJECTED_Exception
        {
            get
            {
                bool ret = false;
                long[] numbers = new long[] { 0x80010001 };
                if (Info.WasCOMException && Array.IndexOf<long>(numbers, Info.HResult) >= 0)
                {
                    ret = true;
                }
                return ret;
            }
        }

        public bool Exception
        {
            get
            {
                return Info.WasCOMException;
            }
        }
    }
}
