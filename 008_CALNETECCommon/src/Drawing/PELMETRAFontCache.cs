using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CALNETEC.Common.Drawing
{
    /// <summary>
    /// Hält Schriftarten pro Thread bereit.
    /// 
    /// Empfohlenes Vorgehen:
    /// PELMETRAFontCache.RegisterControlAndDoNotForgetToDispose(... yControl) aufrufen
    /// und den gelieferten Consumer nach Gebrauch entsorgen.
    /// </summary>
    public static class PELMETRAFontCache
    {
        /// <summary>
        /// Vereinbarung, wie Schriftarten ohne Angabe des GDI Zeichensatzes bezeichnet werden sollen.
        /// </summary>
        internal static byte DEFAULT_CHARSET = 1;

        #region CreateFontKeys
        /// <summary>
        /// Schnittstelle, um den Cachekey für eine Schriftart zu erstellen
        /// </summary>
        public static string GetFontKey(Font yFont)
        {
            // Uses DEFAULT_CHARSET, not the font's own GdiCharSet, so a font with another charset
            // still gets the default key.
            return GetFontKey(yFont, DEFAULT_CHARSET);
        }
        /// <summary>
        /// Schnittstelle, um den Cachekey für eine Schriftart zu erstellen
        /// </summary>
        public static string GetFontKey(Font yFont, byte yGDICharSet)
        {
            string FontFamily;
            // The family name comes from FontFamily first, then the system font name, then
            // Font.Name.
            if (yFont.FontFamily != null)
            {
                FontFamily = yFont.FontFamily.Name;
            }
            else if (yFont.IsSystemFont)
            {
                FontFamily = yFont.SystemFontName;
            }
            else
            {
                FontFamily = yFont.Name;
            }
            // The key uses SizeInPoints, so the same face given in pixels or in points produces
            // one key.
            return GetFontKey(FontFamily, yFont.Style, yFont.SizeInPoints, yGDICharSet);
        }

        /// <summary>
        /// Schnittstelle, um den Cachekey aus diversen Paramterlisten zu erstellen
        /// </summary>
        public static string GetFontKey(Font yPrototype, FontStyle yFontStyle, float yFontSizeInPoints = -1f)
        {
            return GetFontKey(yPrototype, yFontStyle, DEFAULT_CHARSET, yFontSizeInPoints);
        }

        /// <summary>
        /// Schnittstelle, um den Cachekey aus diversen Paramterlisten zu erstellen
        /// </summary>
        public static string GetFontKey(Font yPrototype, FontStyle yFontStyle, byte yGDICharSet, float yFontSizeInPoints = -1f)
        {
            string FontFamily;
            if (yPrototype.FontFamily != null)
            {
                FontFamily = yPrototype.FontFamily.Name;
            }
            else if (yPrototype.IsSystemFont)
            {
                FontFamily = yPrototype.SystemFontName;
            }
            else
            {
                FontFamily = yPrototype.Name;
            }
            // A negative size, including the default of -1, takes the prototype's size in points.
            float SizeInPoints = yFontSizeInPoints;
            if (SizeInPoints < 0f)
            {
                SizeInPoints = yPrototype.SizeInPoints;
            }
            return GetFontKey(FontFamily, yFontStyle, SizeInPoints, yGDICharSet);
        }


        /// <summary>
        /// Schnittstelle, um den Cachekey aus diversen Paramterlisten zu erstellen
        /// </summary>
        public static string GetFontKey(
            string yFontFamily,
            FontStyle yFontStyle,
            float yFontSizeInUnits,
            GraphicsUnit yUnit,
            byte yGDICharSet,
            Graphics yGraphics = null)
        {
            // Sizes are converted to points so keys match whatever unit is given. Document units
            // are 1/300 inch, so 300 units give 72 pt. Pixel and Display use the Graphics object's
            // DpiY, or the screen's DpiY without one; at 96 dpi 12 px gives 9 pt. World is treated as millimetres,
            // so 25.4 mm gives 72 pt. Point and any other unit pass through unchanged.
            float sizeInPt;
            switch (yUnit)
            {
                case GraphicsUnit.Document:
                    sizeInPt = yFontSizeInUnits * 72f / 300f; break;
                case GraphicsUnit.Inch:
                    sizeInPt = yFontSizeInUnits * 72f; break;
                case GraphicsUnit.Display:
                case GraphicsUnit.Pixel:
                    if (yGraphics != null)
                    {
                        sizeInPt = yFontSizeInUnits * 72f / yGraphics.DpiY;
                    }
                    else
                    {
                        using (Graphics screenGraphics = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            sizeInPt = yFontSizeInUnits * 72f / screenGraphics.DpiY;
                        }
                    }
                    break;
                case GraphicsUnit.World:
                case GraphicsUnit.Millimeter:
                    sizeInPt = yFontSizeInUnits * 72f / 25.4f;
                    break;
                default:
                    sizeInPt = yFontSizeInUnits;
                    break;
            }
            return GetFontKey(yFontFamily, yFontStyle, sizeInPt, yGDICharSet);
        }


        /// <summary>
        /// Schnittstelle, um den Cachekey aus diversen Paramterlisten zu erstellen
        /// </summary>
        public static string GetFontKey(string yFontFamily, FontStyle yFontStyle, float yFontSizeInPoints, byte yGDICharSet)
        {
            // The size is rounded to two decimals, so sizes closer than that share a key. For
            // example, bold at 9 pt gives "Fm:<family>|St:1|Sz:9.00|Cs:1". string.Format uses the
            // current culture, so the decimal separator can differ between threads.
            string ret = string.Format("Fm:{0}|St:{1}|Sz:{2:0.00}|Cs:{3}", yFontFamily, (int)yFontStyle, yFontSizeInPoints, yGDICharSet);
            return ret;
        }
        #endregion

        /// <summary>
        /// One lock guards all thread caches, their fonts and their consumer lists. Monitor locks
        /// are reentrant, so the nested locks taken by called methods on the same thread do not
        /// block.
        /// </summary>
        internal static object _lockObject = new object();

        /// <summary>
        /// Liefert einen an den Fontcache des aktuellen Threads gebundenen Consumer für das Control.
        /// </summary>
        public static PELMETRAThreadFontCacheConsumer RegisterControlAndDoNotForgetToDispose(Control yControl)
        {
            // The lock is held across lookup and Register, so the cache cannot be unregistered
            // between being found and gaining this consumer.
            lock (_lockObject)
            {
                return new PELMETRAThreadFontCacheConsumer(EnsureCurrentThreadFontCache(), yControl);
            }
        }


        internal static PELMETRAThreadFontCache EnsureCurrentThreadFontCache()
        {
            lock (_lockObject)
            {
                // There is at most one stored cache per managed thread ID.
                PELMETRAThreadFontCache retval = _htexFontCachesByManagedThreadID[Thread.CurrentThread.ManagedThreadId];
                if (retval == null)
                {
                    // The constructor registers the new cache itself, so no explicit store is
                    // needed here.
                    retval = new PELMETRAThreadFontCache(Thread.CurrentThread.ManagedThreadId);
                }
                return retval;
            }
        }

        /// <summary>
        /// Registriert eine neu erstellte E2KTHreadFontCache im PELMETRAFontCache
        /// </summary>
        internal static void RegisterPELMETRAThreadFontCache(PELMETRAThreadFontCache yCache)
        {
            if (yCache != null)
            {
                lock (_lockObject)
                {
                    // Replaces any cache already stored for that thread ID.
                    _htexFontCachesByManagedThreadID[yCache.ManagedThreadID] = yCache;
                }
            }
        }

        /// <summary>
        /// Entfernt eine E2KTHreadFontCache aus dem PELMETRAFontCache und entsorgt sie
        /// </summary>
        internal static void UnregisterPELMETRAThreadFontCache(PELMETRAThreadFontCache yCache)
        {
            if (yCache != null)
            {
                lock (_lockObject)
                {
                    // The entry is removed before Dispose. When the cache's Dispose calls back
                    // into this method, it finds no entry and is not disposed a second time.
                    if (_htexFontCachesByManagedThreadID.ContainsKey(yCache.ManagedThreadID))
                    {
                        _htexFontCachesByManagedThreadID.Remove(yCache.ManagedThreadID);
                        yCache.Dispose();
                    }
                }
            }
        }

        private static HashtableEx<int, PELMETRAThreadFontCache> _htexFontCachesByManagedThreadID = new HashtableEx<int, PELMETRAThreadFontCache>();

    }

    /// <summary>
    /// Eine pro thread erstellte Fontcache - Instanz, die alle vom Thread erstellten Schriftarten hält und auf Anfrage bereitstellt.
    /// </summary>
    [Serializable]
    class PELMETRAThreadFontCache : MarshalByRefWithLifetimeManagement
    {

        private int _managedThreadID;
        private bool _disposed = false;

        /// <summary>
        /// Hält alle Consumer zu dieser Instanz
        /// </summary>
        private List<PELMETRAThreadFontCacheConsumer> _consumers = new List<PELMETRAThreadFontCacheConsumer>();
        private HashtableEx<string, Font> _htexFontsByFontKey = new HashtableEx<string, Font>();


        /// <summary>
        /// Fonts are disposed only when this runs on the owning thread; from any other thread they
        /// stay in the table. Consumers are disposed either way.
        /// </summary>
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if (Thread.CurrentThread.ManagedThreadId == _managedThreadID)
            {
                lock (PELMETRAFontCache._lockObject)
                {
                    foreach (Font font in _htexFontsByFontKey.ValuesToArray())
                    {
                        font.Dispose();
                    }
                    _htexFontsByFontKey.Clear();
                }
            }
            lock (PELMETRAFontCache._lockObject)
            {
                // Iterates a copy, because each consumer's Dispose calls UnRegister, which removes
                // it from _consumers.
                foreach (PELMETRAThreadFontCacheConsumer consumer in _consumers.ToArray())
                {
                    consumer.Dispose();
                }
                _consumers.Clear();
            }

            // Unregisters only on the first pass. The fonts and consumers above are handled on
            // every call.
            if (!_disposed)
            {
                PELMETRAFontCache.UnregisterPELMETRAThreadFontCache(this);
            }

            _disposed = true;
        }

        internal PELMETRAThreadFontCache(int yManagedThreadID)
        {
            _managedThreadID = yManagedThreadID;
            // Registering here means every constructed cache can be found by its thread ID.
            PELMETRAFontCache.RegisterPELMETRAThreadFontCache(this);
        }

        /// <summary>
        /// Liefert die MAnagedThreadID dieser PELMETRAThreadFontCache
        /// </summary>
        public int ManagedThreadID
        {
            get
            {
                return _managedThreadID;
            }
        }

        public void Register(PELMETRAThreadFontCacheConsumer yConsumer)
        {
            lock (PELMETRAFontCache._lockObject)
            {
                // A consumer is listed at most once.
                if (_consumers.IndexOf(yConsumer) < 0)
                {
                    _consumers.Add(yConsumer);
                }
            }
        }

        public void UnRegister(PELMETRAThreadFontCacheConsumer yConsumer)
        {
            lock (PELMETRAFontCache._lockObject)
            {
                int idx = _consumers.IndexOf(yConsumer);
                if (idx >= 0)
                {
                    _consumers.RemoveAt(idx);
                }
                // When the last consumer leaves, the cache is unregistered and disposed along with
                // its fonts, and the next registration on this thread builds a new one. This also
                // happens when the consumer was never listed and the list is empty.
                if (_consumers.Count <= 0)
                {
                    PELMETRAFontCache.UnregisterPELMETRAThreadFontCache(this);
                }
            }
        }

        public Font LookupByKey(string yFontKey)
        {
            lock (PELMETRAFontCache._lockObject)
            {
                // A miss yields null, and GetCachedOrNewFont then creates the font.
                return _htexFontsByFontKey[yFontKey];
            }
        }

        /// <summary>
        /// Legt einen Font im Cache ab
        /// </summary>
        public void AddToCache(Font yFont)
        {
            lock (PELMETRAFontCache._lockObject)
            {
                // The key uses the font's own GdiCharSet, not the charset that was requested.
                string fontKey = PELMETRAFontCache.GetFontKey(yFont, yFont.GdiCharSet);
                _htexFontsByFontKey[fontKey] = yFont;
            }
        }
    }

    /// <summary>
    /// erhält zu einer bestimmten Instanz ein Control
    /// </summary>
    [Serializable]
    public class PELMETRAThreadFontCacheConsumer : MarshalByRefWithLifetimeManagement
    {

        private PELMETRAThreadFontCache _cache;
        private Control _control;
        internal PELMETRAThreadFontCacheConsumer(PELMETRAThreadFontCache yCache, Control yControl)
        {
            _control = yControl;
            _cache = yCache;
            // Binds this consumer to the cache until Dispose. The cache stays registered while it
            // has at least one consumer.
            _cache.Register(this);
        }
        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            // _cache is cleared below, so a second Dispose does not unregister again.
            if (_cache != null)
            {
                _cache.UnRegister(this);
            }
            _cache = null;
            _control = null;
        }

        /// <summary>
        /// Der Fontcache des Threads, an den diese Instanz gebunden ist
        /// </summary>
        internal PELMETRAThreadFontCache Cache
        {
            get
            {
                return _cache;
            }
        }
        /// <summary>
        /// Liefert die EInstanz, an die PELMETRAThreadFontCacheConsuimer gebunden ist
        /// </summary>
        public Control Control
        {
            get
            {
                return _control;
            }
        }

        /// <summary>Liefert einen verknüpften neuen Font, Style wird übernommen</summary>
        /// <param name="yPrototype"></param>
        /// <param name="yFontStyle"></param>
        /// <returns></returns>
        public Font NewFont(Font yPrototype, FontStyle yFontStyle)
        {
            // Takes the prototype's size in its own unit. Its GdiCharSet is not carried over;
            // DEFAULT_CHARSET is used instead.
            return GetCachedOrNewFont(yPrototype.FontFamily.Name, yPrototype.Size, yFontStyle, yPrototype.Unit,PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font</summary>
        /// <param name="yFamily"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yFontStyle"></param>
        /// <param name="yUnit"></param>
        /// <returns></returns>
        public Font NewFont(FontFamily yFamily, float ySizeInUnits, FontStyle yFontStyle, GraphicsUnit yUnit)
        {
            return GetCachedOrNewFont(yFamily.Name, ySizeInUnits, yFontStyle, yUnit, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font</summary>
        /// <param name="yFamily"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yFontStyle"></param>
        /// <param name="yUnit"></param>
        /// <param name="yGDICharSet"></param>
        /// <returns></returns>
        public Font NewFont(FontFamily yFamily, float ySizeInUnits, FontStyle yFontStyle, GraphicsUnit yUnit, byte yGDICharSet)
        {
            return GetCachedOrNewFont(yFamily.Name, ySizeInUnits, yFontStyle, yUnit, yGDICharSet);
        }
        /// <summary>Liefert einen verknüpften neuen Font</summary>
        /// <param name="yFamilyName"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yFontStyle"></param>
        /// <param name="yUnit"></param>
        /// <param name="yGDICharSet"></param>
        /// <returns></returns>
        public Font NewFont(string yFamilyName, float ySizeInUnits, FontStyle yFontStyle, GraphicsUnit yUnit, byte yGDICharSet)
        {
            return GetCachedOrNewFont(yFamilyName, ySizeInUnits, yFontStyle, yUnit, yGDICharSet);
        }
        /// <summary>Liefert einen verknüpften neuen Font, Unit = Point</summary>
        /// <param name="yFamily"></param>
        /// <param name="ySizeInPoints"></param>
        /// <param name="yFontStyle"></param>
        /// <returns></returns>
        public Font NewFont(FontFamily yFamily, float ySizeInPoints, FontStyle yFontStyle)
        {
            return GetCachedOrNewFont(yFamily.Name, ySizeInPoints, yFontStyle, GraphicsUnit.Point, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font, Style = Regular</summary>
        /// <param name="yFamily"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yUnit"></param>
        /// <returns></returns>
        public Font NewFont(FontFamily yFamily, float ySizeInUnits, GraphicsUnit yUnit)
        {
            return GetCachedOrNewFont(yFamily.Name, ySizeInUnits, FontStyle.Regular, yUnit, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font, GraphicsUnit = Point, Style = Regular</summary>
        /// <param name="yFamily"></param>
        /// <param name="ySizeInPoints"></param>
        /// <returns></returns>
        public Font NewFont(FontFamily yFamily, float ySizeInPoints)
        {
            return GetCachedOrNewFont(yFamily.Name, ySizeInPoints, FontStyle.Regular, GraphicsUnit.Point, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font</summary>
        /// <param name="yFamilyName"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yFontStyle"></param>
        /// <param name="yUnit"></param>
        /// <returns></returns>
        public Font NewFont(string yFamilyName, float ySizeInUnits, FontStyle yFontStyle, GraphicsUnit yUnit)
        {
            return GetCachedOrNewFont(yFamilyName, ySizeInUnits, yFontStyle, yUnit, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font, Unit = Point</summary>
        /// <param name="yFamilyName"></param>
        /// <param name="ySizeInPoints"></param>
        /// <param name="yFontStyle"></param>
        /// <returns></returns>
        public Font NewFont(string yFamilyName, float ySizeInPoints, FontStyle yFontStyle)
        {
            return GetCachedOrNewFont(yFamilyName, ySizeInPoints, yFontStyle, GraphicsUnit.Point, PELMETRAFontCache.DEFAULT_CHARSET);
        }
        /// <summary>Liefert einen verknüpften neuen Font</summary>
        /// <param name="yFamilyName"></param>
        /// <param name="ySizeInUnits"></param>
        /// <param name="yUnit"></param>
        /// <returns></returns>
        public Font NewFont(string yFamilyName, float ySizeInUnits, GraphicsUnit yUnit)
        {
            return GetCachedOrNewFont(yFamilyName, ySizeInUnits, FontStyle.Regular, yUnit, PELMETRAFontCache.DEFAULT_CHARSET);
        }

        private Font GetCachedOrNewFont(string yFamilyName, float ySizeInUnits, FontStyle yFontStyle, GraphicsUnit yUnit, byte yGDICharSet)
        {
            var fontKey = PELMETRAFontCache.GetFontKey(yFamilyName, yFontStyle, ySizeInUnits, yUnit,yGDICharSet);
            // If the request matches the control's own font, that font is returned rather than a
            // cached one. It is not in the cache, and the cache never disposes it. The control's
            // font is keyed with DEFAULT_CHARSET.
            if (PELMETRAFontCache.GetFontKey(_control.Font) == fontKey)
            {
                //Ich verwende immer erst das erste Control.Font !
                return _control.Font;
            }
            // Disposing the cache disposes its consumers under this same lock, so the check and
            // the lookup see one consistent state.
            lock (PELMETRAFontCache._lockObject)
            {
                //Sind wir bereits unwiederruflich disposed ?
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("Dieser PELMETRAThreadFontCacheConsumer wurde bereits disposed!");
                }
                Font ret = _cache.LookupByKey(fontKey);
                if (ret == null)
                {
                    // Fonts created here belong to the thread's cache and are shared by all of its
                    // consumers. The cache disposes them, so callers must not dispose them or use
                    // them after the last consumer is gone.
                    ret = new Font(yFamilyName, ySizeInUnits, yFontStyle, yUnit, yGDICharSet);
                    _cache.AddToCache(ret);
                }
                return ret;
            }
        }
    }
}
