/*
 * Event arguments for deciding whether to accept a drop of external files. A wrapper around the
 * native data object is built lazily to list the dropped files. From it come file paths and
 * distinct extensions, and the helpers set AcceptedEffects either to Copy masked by the allowed
 * effects or to None. There are two lazy paths. EnsureExternalObjects keeps the wrapper and
 * collects paths and extensions of persisted files with a non-empty path. EnsureExternalExtensions
 * uses a throwaway wrapper and collects extensions of every file with a non-empty name, but only
 * while the extension list is empty. Which one runs first therefore decides what Extensions holds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.DragDrop
{
    [Serializable]
    public class PELMETRADragDropExternalItemsAcceptedDropEventArgs : PELMETRADragDropDataObjectEventArgs
    {
        List<String> _filePaths = new List<string>();
        List<String> _extensions = new List<string>();
        /// <summary>
        /// Null until ExternalObjects or FilePaths is first read; after that the same wrapper is
        /// reused.
        /// </summary>
        NativeDragDropDataObjectWrapper _externalObjects;
        DragDropEffects _allowedEffects;
        DragDropEffects _acceptedEffects;

        public DragDropEffects AllowedEffects
        {
            get
            {
                return _allowedEffects;
            }
        }
        public DragDropEffects AcceptedEffects
        {
            get
            {
                return _acceptedEffects;
            }
            set
            {
                _acceptedEffects = value;
            }
        }
        public NativeDragDropDataObjectWrapper ExternalObjects
        {
            get
            {
                EnsureExternalObjects();
                return _externalObjects;
            }
        }

        private void EnsureExternalObjects()
        {
            if (_externalObjects == null)
            {
                _externalObjects = new NativeDragDropDataObjectWrapper(NativeDataObject);

                foreach (NativeDragDroppedFile myDroppedFile in _externalObjects.DragDroppedFiles)
                {
                    // Files that are not persisted or have an empty path add neither a path nor an
                    // extension here.
                    if (myDroppedFile.Persisted && myDroppedFile.FilePath != "")
                    {
                        _filePaths.Add(myDroppedFile.FilePath);
                        String myExtension = myDroppedFile.Extension;
                        // List.Contains compares strings case-sensitively, so extensions that
                        // differ only in case are both kept.
                        if (!_extensions.Contains(myExtension))
                        {
                            _extensions.Add(myExtension);
                        }
                    }
                }
            }
        }
        private void EnsureExternalExtensions()
        {
            // Runs again on every read while no extension was found, rebuilding the wrapper each
            // time.
            if (_extensions.Count == 0)
            {
                NativeDragDropDataObjectWrapper myExternalObjects = new NativeDragDropDataObjectWrapper(NativeDataObject);

                foreach (NativeDragDroppedFile myDroppedFile in myExternalObjects.DragDroppedFiles)
                {
                    if (myDroppedFile.FileName != "")
                    {
                        String myExtension = myDroppedFile.Extension;
                        if (!_extensions.Contains(myExtension))
                        {
                            _extensions.Add(myExtension);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allowed effects are fixed here; AcceptedEffects starts as None, the zero value, until a
        /// handler or a SetEffects method sets it.
        /// </summary>
        public PELMETRADragDropExternalItemsAcceptedDropEventArgs(DragDropEffects yAllowedEffects, IDataObject yNativeDataObject, bool yIsClipboard) : base(yNativeDataObject, yIsClipboard)
        {
            _allowedEffects = yAllowedEffects;
        }

        public List<String> FilePaths
        {
            get
            {
                EnsureExternalObjects();
                return _filePaths;
            }
        }
        public List<String> Extensions
        {
            get
            {
                EnsureExternalExtensions();
                return _extensions;
            }
        }

        /// <summary>
        /// True as soon as one argument is among the drop's extensions; an empty argument list
        /// gives false.
        /// </summary>
        public Boolean ContainsAnyExtensions(params String[] yExtensions)
        {
            List<string> myExtensions = Extensions;
            foreach (String myExtension in yExtensions)
            {
                if (myExtensions.Contains(myExtension))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Every extension of the drop must be among the arguments. Example: a drop with extensions
        /// x and y fails against (x) but passes against (x, y, z).
        /// </summary>
        public Boolean ContainsOnlyExtensions(params String[] yExtensions)
        {
            List<string> myExtensions = Extensions;
            foreach (String myExtension in myExtensions)
            {
                if (Array.IndexOf(yExtensions, myExtension) < 0)
                {
                    return false;
                }
            }
            // A drop without files contains none of the extensions, as before.
            return myExtensions.Count > 0;
        }
        public void SetEffectsByAnyExtensions(params String[] yExtensions)
        {
            if (ContainsAnyExtensions(yExtensions))
            {
                // Masking with the allowed effects means a match still yields None when Copy is
                // not allowed. Example: allowed Copy|Move gives Copy; allowed Move gives None.
                _acceptedEffects = this._allowedEffects & DragDropEffects.Copy;
            }
            else
            {
                _acceptedEffects = DragDropEffects.None;
            }
        }
        public void SetEffectsByOnlyExtensions(params String[] yExtensions)
        {
            if (ContainsOnlyExtensions(yExtensions))
            {
                _acceptedEffects = this._allowedEffects & DragDropEffects.Copy;
            }
            else
            {
                _acceptedEffects = DragDropEffects.None;
            }
        }
    }
}
