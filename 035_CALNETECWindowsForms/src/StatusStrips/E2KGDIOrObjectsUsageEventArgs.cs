/*
 * Carries a snapshot of GDI handle and user object usage. For each resource it holds an over-limit
 * flag, a maximum, a limit and a current count, all set once by the constructor and then exposed
 * read-only. Two derived properties turn the current count into a percentage of the limit. The
 * status strip builds one each time an over-limit state flips and passes it to its usage-changed
 * handlers.
 */
using System;

namespace CALNETEC.Windows.Forms.StatusStrips
{
    public class E2KGDIOrObjectsUsageEventArgs : EventArgs
    {
        private bool _gdiHandlesOverLimit;
        private int _gdiHandlesMaximum;
        private int _gdiHandlesLimit;
        private int _gdiHandlesCurrent;
        private bool _userObjectsOverLimit;
        private int _userObjectsMaximum;
        private int _userObjectsLimit;
        private int _userObjectCurrent;

        /// <summary>
        /// Stores every argument as given, with no checks, so nothing here makes the flags agree
        /// with the counts.
        /// </summary>
        public E2KGDIOrObjectsUsageEventArgs(bool yGDIHandlesOverLimit, int yGDIHandlesMaximum, int yGDIHandlesLimit, int yGDIHandlesCurrent, bool yUserObjectsOverLimit, int yUserObjectsMaximum, int yUserObjectsLimit, int yUserObjectCurrent)
        {
            _gdiHandlesOverLimit = yGDIHandlesOverLimit;
            _gdiHandlesMaximum = yGDIHandlesMaximum;
            _gdiHandlesLimit = yGDIHandlesLimit;
            _gdiHandlesCurrent = yGDIHandlesCurrent;
            _userObjectsOverLimit = yUserObjectsOverLimit;
            _userObjectsMaximum = yUserObjectsMaximum;
            _userObjectsLimit = yUserObjectsLimit;
            _userObjectCurrent = yUserObjectCurrent;
        }

        public double GDIHandlesUsageInPercent
        {
            get
            {
                // A limit of zero or less returns 0.0 instead of dividing by it. The result is
                // measured against the limit, not the maximum, so a count of 1500 with a limit of
                // 1000 gives 150.
                if (_gdiHandlesLimit > 0)
                {
                    // The value is current / limit * 100. For example, 500 handles with a limit of
                    // 1000 give 0.5 * 100 = 50.
                    return (_gdiHandlesCurrent * 1.0 / _gdiHandlesLimit) * 100.0;
                }
                return 0.0;
            }
        }

        public double UserObjectsUsageInPercent
        {
            get
            {
                // Same guard as for GDI handles: a limit of zero or less gives 0.0.
                if (_userObjectsLimit > 0)
                {
                    // The same formula as for GDI handles applies: 250 user objects with a limit
                    // of 1000 give 25.
                    return (_userObjectCurrent * 1.0 / _userObjectsLimit) * 100.0;
                }
                return 0.0;
            }
        }

        /// <summary>
        /// The strip sets this when the free headroom (maximum minus current) drops below the
        /// limit, so the flag does not mean current exceeds limit.
        /// </summary>
        public bool GdiHandlesOverLimit
        {
            get { return _gdiHandlesOverLimit; }
        }

        public int GdiHandlesMaximum
        {
            get { return _gdiHandlesMaximum; }
        }

        public int GdiHandlesLimit
        {
            get { return _gdiHandlesLimit; }
        }

        public int GdiHandlesCurrent
        {
            get { return _gdiHandlesCurrent; }
        }

        public bool UserObjectsOverLimit
        {
            get { return _userObjectsOverLimit; }
        }

        public int UserObjectsMaximum
        {
            get { return _userObjectsMaximum; }
        }

        public int UserObjectsLimit
        {
            get { return _userObjectsLimit; }
        }

        public int UserObjectCurrent
        {
            get { return _userObjectCurrent; }
        }
    }
}
