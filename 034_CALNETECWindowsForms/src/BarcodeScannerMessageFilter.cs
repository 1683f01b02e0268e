/*
 * Watches the application's message loop for character messages and extracts barcode input framed
 * by a prefix and a suffix character code. While Enabled, PreFilterMessage keeps state across
 * messages: the prefix starts a new buffer, following characters are appended, and the suffix
 * raises BarcodeScanned with the buffer. All of these messages are consumed so no control receives
 * them, while other characters pass through. Dispose turns the filter off and disposes the handler
 * list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    public class BarcodeScannerMessageFilter : IMessageFilter, IDisposable
    {
        #region Win32 Consts
        private const int WM_CHAR = 0x0102;
        #endregion

        #region Member Variables
        private bool _enabled;
        /// <summary>
        /// True between a prefix and its suffix; one state covers every window whose messages pass
        /// the filter.
        /// </summary>
        private bool _isBarcodeInput = false;
        /// <summary>
        /// Character codes compared with WParam of each character message; defaults are 12 and 13.
        /// </summary>
        private int _barcodePrefix = 12;
        private int _barcodeSuffix = 13;
        private string _barcodeString = string.Empty;
        private object _eventKeyBarcodeScanned = new object();
        #endregion

        #region Public Methods

        #region BarcodeScanned (Event)
        public event BarcodeScannedHandler BarcodeScanned
        {
            add{Events.AddHandler(_eventKeyBarcodeScanned,value);}
            remove{Events.RemoveHandler(_eventKeyBarcodeScanned,value);}
        }
        /// <summary>
        /// True when at least one BarcodeScanned handler is registered.
        /// </summary>
        protected bool IsHookedBarcodeScanned()
        {
            return Events [_eventKeyBarcodeScanned] != null;
        }
        #endregion
        #endregion

        #region Constructors
        public BarcodeScannerMessageFilter()
        {

        }
        #endregion

        #region Public Properties
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                // Acting only on a change keeps the filter from being added twice; exceptions from
                // adding or removing are ignored and leave _enabled at the new value.
                if(value != this._enabled)
                {
                    _enabled = value;
                    
                    if(_enabled)
                    {
                        try
                        {
                            Application.AddMessageFilter(this);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            Application.RemoveMessageFilter(this);
                        }
                        catch
                        {	
                        }
                    }
                }
            }
        }

        public int BarcodePrefix
        {
            get {return _barcodePrefix;}
            set
            {
                _barcodePrefix = value;
            }
        }

        public int BarcodeSuffix
        {
            get {return _barcodeSuffix;}
            set
            {
                _barcodeSuffix = value;
            }
        }
        #endregion

        #region IMessageFilter Interface
        public bool PreFilterMessage(ref Message m)
        {
            try
            {
                // Returning true removes the message; false lets it reach its window.
                if(m.Msg == WM_CHAR)
                {
                    int iChar = (int)m.WParam;
				
                    // The prefix is checked first, so a second prefix mid-scan drops the partial
                    // buffer and restarts, and a code equal to both prefix and suffix always
                    // starts a scan. Example: 12, 'A', 'B', 13 raises BarcodeScanned with "AB" and
                    // swallows all four messages.
                    if(iChar == _barcodePrefix)
                    {
                        _isBarcodeInput = true;
                        _barcodeString = string.Empty;
                        return true;
                    }
                    else if(_isBarcodeInput && iChar == _barcodeSuffix)
                    {
                        // Raised before the state is reset; if a handler throws, the catch below
                        // resets it instead. A suffix outside a scan falls through and is
                        // delivered normally.
                        RaiseBarcodeScanned(_barcodeString);
				
                        _isBarcodeInput = false;
                        _barcodeString = string.Empty;
                        return true;
                    }
                    else if(_isBarcodeInput)
                    {
                        _barcodeString += ((char)iChar).ToString();			
                        return true;
                    }
                }						
            }
            catch
            {
                // Any failure ends the current scan and lets the message through.
                _isBarcodeInput = false;
                _barcodeString = string.Empty;
            }

            return false;
        }
        #endregion

        #region Protected Methods
        #region BarcodeScanned
        // Event delegate
        public delegate void BarcodeScannedHandler(string yScannedBarcode);
        protected virtual void RaiseBarcodeScanned(string yScannedBarcode)
        {
            BarcodeScannedHandler eh = Events[_eventKeyBarcodeScanned] as BarcodeScannedHandler;
            if(eh != null)
            {
                eh(yScannedBarcode);	
            }
        }

        #endregion
        #endregion

        #region Private Members
        /// <summary>
        /// The class is not a Component, so it keeps its own handler list, which Dispose releases.
        /// </summary>
        protected EventHandlerList Events
        {
            get{return _events;}
        }
        EventHandlerList _events = new EventHandlerList();
        #endregion

        #region IDisposable Interface
        /// <summary>
        /// Setting Enabled to false also removes the filter from the application.
        /// </summary>
        public void Dispose()
        {
            Enabled = false;
            Events.Dispose();
        }
        #endregion
    }
}
