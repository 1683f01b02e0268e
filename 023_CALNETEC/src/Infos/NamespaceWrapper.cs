/*
 * Wraps one IInfoNamespace and implements the interface by forwarding each GetInfo, SetInfo, node
 * lookup and delete call unchanged to the wrapped instance, returning its result as is. These
 * forwarding members are implemented explicitly, so they are reachable only through an
 * IInfoNamespace reference, not through a NamespaceWrapper variable. The wrapped namespace may be
 * null: HasNamespace and CheckConnection test for that, while the forwarding members do not.
 * Calling one of them on a wrapper around null ends in a NullReferenceException. Wrappers may wrap
 * other wrappers, and HasNamespace follows such chains to the innermost target.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Infos.Store.Remoting;
using System.Runtime.Serialization;

namespace CALNETEC.Infos {

    [Serializable]
    public class NamespaceWrapper : IInfoNamespace {

        /// <summary>
        /// Set only by the constructor; null is accepted and marks a wrapper with no target.
        /// </summary>
        private IInfoNamespace _namespace;

        public NamespaceWrapper(IInfoNamespace yNamespace) {
            _namespace = yNamespace;
        }

        #region Interface IInfoNamespace

        /// <summary>
        /// Recurses through nested wrappers. Example: for an outer wrapper around an inner wrapper
        /// around null, the outer sees a NamespaceWrapper and asks the inner one, which returns
        /// false. So the outer returns false even though its own field is not null. A non-wrapper
        /// target yields true.
        /// </summary>
        public bool HasNamespace {
            get {
                if (_namespace is NamespaceWrapper)
                    return ((NamespaceWrapper)_namespace).HasNamespace;
                return (_namespace != null);
            }
        }

        /// <summary>
        /// This and the following GetInfo overloads differ only in the type of the default; each
        /// returns exactly what the wrapped namespace returns, including how it treats yDefault and
        /// yListener.
        /// </summary>
        string IInfoNamespace.GetInfo(string yRelpath, string yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        int IInfoNamespace.GetInfo(string yRelpath, int yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        Guid IInfoNamespace.GetInfo(string yRelpath, Guid yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.GetInfo(string yRelpath, bool yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        double IInfoNamespace.GetInfo(string yRelpath, double yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        decimal IInfoNamespace.GetInfo(string yRelpath, decimal yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        ISerializable IInfoNamespace.GetInfo(string yRelpath, ISerializable yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        byte[] IInfoNamespace.GetInfo(string yRelpath, byte[] yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        InfoSettingsCollection IInfoNamespace.GetInfo(string yRelpath, InfoSettingsCollection yDefault, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yDefault, yListener);
        }

        InfoNodeContent IInfoNamespace.GetInfo(string yRelpath, ExceptionListener yListener) {
            return _namespace.GetInfo(yRelpath, yListener);
        }


        /// <summary>
        /// Each SetInfo overload passes the session id, path, its yDefault argument and the
        /// listener on unchanged and returns the wrapped namespace's bool.
        /// </summary>
        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, string yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, int yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, Guid yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, bool yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, double yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, decimal yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, ISerializable yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, byte[] yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.SetInfo(Guid ySessionId, string yRelpath, InfoSettingsCollection yDefault, ExceptionListener yListener) {
            return _namespace.SetInfo(ySessionId, yRelpath, yDefault, yListener);
        }

        bool IInfoNamespace.DeleteInfoContentAndPath(InfoNodePath yRelPath, ExceptionListener yListener) {
            return _namespace.DeleteInfoContentAndPath(yRelPath, yListener);
        }

        InfoNode IInfoNamespace.GetInfoNode(InfoNodePath yRelPath, ExceptionListener yListener) {
            return _namespace.GetInfoNode(yRelPath, yListener);
        }

        InfoNodeInfo[] IInfoNamespace.GetSubNodesFromInfoNode(InfoNodePath yRelPath, ExceptionListener yListener) {
            return _namespace.GetSubNodesFromInfoNode(yRelPath, yListener);
        }

        bool IInfoNamespace.DeleteInfoContentAndPath(Guid yNodeId, ExceptionListener yListener) {
            return _namespace.DeleteInfoContentAndPath(yNodeId, yListener);
        }

        bool IInfoNamespace.SetInfoNodes(Guid ySessionID, InfoNodePath yRelRootPath, InfoNode[] yNodesToSet, ExceptionListener yListener) {
            return _namespace.SetInfoNodes(ySessionID, yRelRootPath, yNodesToSet, yListener);
        }

        /// <summary>
        /// Unlike the forwarding members, this guards against a missing target, so a wrapper around
        /// null reports false instead of throwing. It does not walk nested wrappers itself, but an
        /// inner wrapper's own CheckConnection applies the same null test.
        /// </summary>
        bool IInfoNamespace.CheckConnection()
        {
            return (_namespace != null && _namespace.CheckConnection());
        }

        #endregion Interface IInfoNamespace
    }
}
