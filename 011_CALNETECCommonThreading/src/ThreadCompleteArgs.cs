/*
 * Read-only pair handed to a completion callback: the thread that ran the work and the parameter
 * array it ended with. Only code inside this assembly can create it.
 */
using System.Threading;

namespace CALNETEC.Common.Threading
{
    public class ThreadCompleteArgs
    {
        #region Klassenfelder

        private object[] _parameters;
        private Thread _thread;

        #endregion

        #region Konstruktoren

        internal ThreadCompleteArgs(Thread yThread, object[] yParameters) {
            _parameters = yParameters;
            _thread = yThread;
        }

        #endregion

        #region Properties

        public object[] Parameters {
            get { return _parameters; }
        }

        public Thread Thread {
            get { return _thread; }
        }

        #endregion
    }
}
