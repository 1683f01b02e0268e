using System;
using System.Windows.Forms;
using System.Drawing.Design;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Basis for Property handling stack
    /// </summary>
    [Serializable()]
    public abstract class PELMETRAPropertyStackBase
    {
        /// <summary>
        /// Call OnPush and increment Counter
        /// </summary>
        public void Push()
        {
            lock (_syncRoot)
            {
                // OnPush runs on every push, not only the first; the count tracks nesting.
                OnPush();
                ++_count;
            }
        }
        /// <summary>
        /// Call OnPop and decrement Counter
        /// </summary>
        public void Pop()
        {
            lock (_syncRoot)
            {
                // Extra pops never take the count below zero.
                if (_count > 0)
                {
                    --_count;
                }
                // Restore runs only at the outermost level, and also again on each surplus pop at
                // zero.
                if (_count == 0)
                {
                    OnPop();
                }
            }
        }
        /// <summary>
        /// Run Push and create a new Stack
        /// </summary>
        /// <returns></returns>
        public IDisposable PushPopSection()
        {
            // Pushes now; disposing the returned object pops once, for example in a using block.
            return new PELMETRAStackPushPopSection(this);
        }
        /// <summary>
        /// Call this method by OnPush
        /// </summary>
        protected abstract void OnPush();
        /// <summary>
        /// Call this method by OnPop
        /// </summary>
        protected abstract void OnPop();

        private int _count = 0;
        private object _tag = null;
        private object _syncRoot = new object();
        private Control _control;
        /// <summary>
        /// Property Stack
        /// </summary>
        /// <param name="yControl"></param>
        public PELMETRAPropertyStackBase(Control yControl)
        {
            _control = yControl;
        }
        /// <summary>
        /// Get Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                lock (_syncRoot)
                {
                    // Enabled means nothing is pushed; one push and one pop bring it back to true.
                    return (_count == 0);
                }
            }
        }

        public Control Control
        {
            get
            {
                return _control;
            }
        }

        protected object Tag
        {
            get
            {
                return _tag;
            }
        }

        protected object TagAs<T>()
        {
            return _tag != null ? ((T)_tag) : default(T);
        }

        protected void SetTag(object value)
        {
            _tag = value;
        }
        /// <summary>
        /// Helper Klasse für Stack Sektion
        /// </summary>
        class PELMETRAStackPushPopSection : IDisposable
        {
            PELMETRAPropertyStackBase _stack;
            bool _popped;
            private object _disposeLockObject = new object();

            public PELMETRAStackPushPopSection(PELMETRAPropertyStackBase yStack)
            {
                _stack = yStack;
                _stack.Push();
            }

            /// <summary>
            /// A section never disposed keeps its push; the finalizer thread must not touch the control.
            /// </summary>
            ~PELMETRAStackPushPopSection()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool yInDispose)
            {
                lock (_disposeLockObject)
                {
                    // The flag makes a second Dispose a no-op; the finalizer does not pop.
                    if (yInDispose && !_popped)
                    {
                        _stack.Pop();
                        _popped = true;
                    }
                }
            }
            #region IDisposable Member

            public void Dispose()
            {
                Dispose(true);
            }

            #endregion
        }
    }
}
