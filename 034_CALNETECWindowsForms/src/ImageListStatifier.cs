/*
 * Keeps one process-wide list of image stores and resolves key paths against it. As a design-time
 * extender it also gives an ImageStorePath property to components that have an
 * ImageList/ImageIndex pair or a Bitmap-compatible Image property. Static lookups walk the
 * registered stores in the order they were added and take the first one that yields an image
 * index, so stores must be registered before any path can resolve. Setting the extended property
 * records the path per component in a hashtable and, when stores exist, pushes the resolved list
 * and index into the component through reflection. Disposal undoes those assignments and empties
 * the table.
 */
#region using

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Design;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

#endregion

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// ProvideProperty together with IExtenderProvider makes the designer offer ImageStorePath on
    /// every object CanExtend accepts, read and written through GetImageStorePath,
    /// SetImageStorePath, ShouldSerializeImageStorePath and ResetImageStorePath.
    /// </summary>
    [ToolboxBitmap(typeof(ImageListStatifier), "TBIStatifier.ico")]
    [ProvideProperty("ImageStorePath", typeof(object))]
    public class ImageListStatifier : Component, IExtenderProvider
    {
        #region Statik 

        #region ImageListStores

        /// <summary>
        /// Static, so every instance and every static lookup share one registry; the order of
        /// addition decides which store wins when several can resolve the same path.
        /// </summary>
        private static List<ImageListStore> _registeredImageListStores = new List<ImageListStore>();

        public static IEnumerable<ImageListStore> RegisteredImageListStores
        {
            get { return _registeredImageListStores; }
        }

        public static bool HasRegisteredImageListStores
        {
            get { return _registeredImageListStores.Count > 0; }
        }

        /// <summary>
        /// Null and already-registered stores are ignored, so registering the same store repeatedly
        /// leaves a single entry.
        /// </summary>
        public static void AddRegisteredImageListStore(ImageListStore yStore)
        {
            if (yStore == null) return;

            if (!_registeredImageListStores.Contains(yStore)) _registeredImageListStores.Add(yStore);
        }

        #endregion

        #region GetEnsureImageIndex, GetNativeImageList

        /// <summary>
        /// These overloads only turn their input into an ImageListStoreKeyPath (parsed, or built
        /// from partition and key) and all end in the overload that takes a key path and an out
        /// list.
        /// </summary>
        public static int GetEnsuredImageIndex(string yImageKeyPath)
        {
            ImageList nativeList;
            return GetEnsuredImageIndex(yImageKeyPath, out nativeList);
        }

        public static int GetEnsuredImageIndex(string yImageKeyPath, out ImageList yNativeImageList)
        {
            return GetEnsuredImageIndex(ImageListStoreKeyPath.Parse(yImageKeyPath), out yNativeImageList);
        }

        public static int GetEnsuredImageIndex(string yPartition, string yKey)
        {
            ImageList nativeList;
            return GetEnsuredImageIndex(yPartition, yKey, out nativeList);
        }

        public static int GetEnsuredImageIndex(string yPartition, string yKey, out ImageList yNativeImageList)
        {
            return GetEnsuredImageIndex(new ImageListStoreKeyPath(yPartition, yKey), out yNativeImageList);
        }

        public static int GetEnsuredImageIndex(ImageListStoreKeyPath yImageKeyPath)
        {
            ImageList nativeList;
            return GetEnsuredImageIndex(yImageKeyPath, out nativeList);
        }

        /// <summary>
        /// Returns -1 when no registered store resolves the path, including when none are
        /// registered; the out list is then null.
        /// </summary>
        public static int GetEnsuredImageIndex(ImageListStoreKeyPath yImageKeyPath, out ImageList yNativeImageList)
        {
            int imageIndex;
            if (GetImageListStoreAndEnsureImage(yImageKeyPath, out imageIndex, out yNativeImageList) != null) return imageIndex;
            else return -1;
        }

        /// <summary>
        /// Asks each registered store in order, and the first store that reports an index of 0 or
        /// more supplies the index and its NativeImageList and is returned. Example: with stores A
        /// then B, if A answers -1 and B answers 3, the result is B with index 3 and B's list. If
        /// every store answers negative, the out values stay -1 and null.
        /// </summary>
        public static ImageListStore GetImageListStoreAndEnsureImage(ImageListStoreKeyPath yImageKeyPath, out int yImageIndex, out ImageList yNativeImageList)
        {
            yImageIndex = -1;
            yNativeImageList = null;

            foreach (ImageListStore store in _registeredImageListStores)
            {
                int ii = store.GetEnsuredImageIndex(yImageKeyPath);

                if (ii >= 0) // Ergebnis(Image) gefunden !
                {
                    yNativeImageList = store.NativeImageList;
                    yImageIndex = ii;
                    return store;
                }
            }

            return null;
        }

        public static Image GetEnsuredImage(string yStoreKeyPath)
        {
            return GetEnsuredImage(ImageListStoreKeyPath.Parse(yStoreKeyPath));
        }

        public static Image GetEnsuredImage(string yPartition, string yKey)
        {
            return GetEnsuredImage(new ImageListStoreKeyPath(yPartition, yKey));
        }

        /// <summary>
        /// Same first-match walk as above, but asking each store for an Image; null when no store
        /// has one.
        /// </summary>
        public static Image GetEnsuredImage(ImageListStoreKeyPath yKeyPath)
        {
            foreach (ImageListStore store in _registeredImageListStores)
            {
                Image image = store.GetEnsuredImage(yKeyPath);
                if (image != null) return image;
            }

            return null;
        }

        /// <summary>
        /// The index is discarded; only the list of the store that resolved the path is returned,
        /// or null.
        /// </summary>
        public static ImageList GetNativeImageList(string yImageKeyPath)
        {
            ImageList nativeList;
            GetEnsuredImageIndex(yImageKeyPath, out nativeList);

            return nativeList;
        }

        public static ImageList GetNativeImageList(ImageListStoreKeyPath yImageKeyPath)
        {
            ImageList nativeList;
            GetEnsuredImageIndex(yImageKeyPath, out nativeList);

            return nativeList;
        }

        public static Icon GetEnsuredIcon(string yStoreKeyPath)
        {
            return GetEnsuredIcon(ImageListStoreKeyPath.Parse(yStoreKeyPath));
        }

        public static Icon GetEnsuredIcon(string yPartition, string yKey)
        {
            return GetEnsuredIcon(new ImageListStoreKeyPath(yPartition, yKey));
        }

        /// <summary>
        /// The icon is built from the shared store list at the resolved index; on a miss the path
        /// is logged and null is returned.
        /// </summary>
        public static Icon GetEnsuredIcon(ImageListStoreKeyPath yKeyPath)
        {
            ImageList nativeImageList;
            int ii = GetEnsuredImageIndex(yKeyPath, out nativeImageList);

            if (ii >= 0)
            {
                // Der gecachte NativeImageList BLEIBT allerdings im Besitz.
                return ControlHelpers.GetIconFromImageListAndDoNotForgetToDispose(nativeImageList, ii);
            }
            else
            {
                DebugLog.WriteLine("Das Image mit dem Path {0} konnte nicht gefunden werden.", yKeyPath.FullPath);
            }

            return null;
        }

        #endregion

        #endregion

        #region Instanz

        #region Ctor, Dispose

        public ImageListStatifier()
        {
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this component along with its
        /// other components.
        /// </summary>
        public ImageListStatifier(IContainer yContainer)
            : this()
        {
            yContainer.Add(this);
        }

        /// <summary>
        /// Before the table is cleared, the image assignment on each component that received a path
        /// is undone. Index 0 passes the negative-index guard in SetImageListParameters, so
        /// list/index targets get a null list and index 0, and Image targets get a null image. A
        /// failure on one object is swallowed so the rest are still processed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _htImageKeyPathsByReceivingObject != null)
            {
                foreach (object o in _htImageKeyPathsByReceivingObject.Keys)
                {
                    try
                    {
                        this.SetImageListParameters(o, null, 0);
                    }
                    catch
                    {
                        // Hier soll keine Exception Handling stattfinden, das lösche aller Objekt eine Applikationssicht wenig interessant (und kann sehr schief gehen)
                    }
                }

                _htImageKeyPathsByReceivingObject.Clear();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from designer serialization, so a value set here is not written into generated
        /// code.
        /// </summary>
        [Localizable(false)]
        [TypeConverter(typeof(ImageListStoreKeyPathConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageListStoreKeyPath Lookup
        {
            get { return _lookup; }
            set { _lookup = value; }
        }

        private ImageListStoreKeyPath _lookup = new ImageListStoreKeyPath();

        #endregion

        #region SetImageListParameters

        /// <summary>
        /// Looks the name up case-insensitively among public and non-public instance members and
        /// returns the first one that is a property with both a getter and a setter. No match, or a
        /// reflection error (shown in a message box), gives null.
        /// </summary>
        private PropertyInfo GetPropertyInfo(Type yType, string yPropertyName)
        {
            try
            {
                foreach (MemberInfo mi in yType.GetMember(yPropertyName, MemberTypes.All, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.NonPublic))
                {
                    if (mi is PropertyInfo)
                    {
                        PropertyInfo pi = mi as PropertyInfo;
                        if (pi.CanRead && pi.CanWrite) return pi;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Chooses how to apply the image from the writable properties the object's type offers. A
        /// negative index returns at once and leaves the object untouched, which is what happens
        /// when a path did not resolve.
        /// </summary>
        private void SetImageListParameters(object yObject, ImageList yImageList, int yImageIndex)
        {
            if (yObject == null) return;

            if (yImageIndex < 0) return;

            Type type = yObject.GetType();
            try
            {
                bool hasImageList = false;
                bool hasImageIndex = false;
                bool hasImage = false;

                PropertyInfo piImageList = this.GetPropertyInfo(type, "ImageList");
                if (piImageList != null) hasImageList = true;

                PropertyInfo piImageIndex = this.GetPropertyInfo(type, "ImageIndex");
                if (piImageIndex != null) hasImageIndex = true;

                PropertyInfo piImage = this.GetPropertyInfo(type, "Image");
                // Only an Image property whose type can hold a Bitmap (such as Image, Bitmap or
                // object) counts.
                if (piImage != null && piImage.PropertyType != null && piImage.PropertyType.IsAssignableFrom(typeof(Bitmap))) hasImage = true;

                // When a type offers both mechanisms, the ImageList/ImageIndex pair wins and Image
                // is left alone. Example: a type with ImageList, ImageIndex and Image gets the
                // list and index, while a type with only Image gets the list entry at the index.
                if (hasImage && hasImageList && hasImageIndex) hasImage = false;

                if (!hasImage)
                {
                    if (hasImageList)
                    {
                        // Clearing first makes the final assignment a change from null even when
                        // the same list is set again.
                        piImageList.SetValue(yObject, null, new object[] { });
                        piImageList.SetValue(yObject, yImageList, new object[] { });
                    }

                    if (hasImageIndex)
                    {
                        // Likewise the index passes through -1 before the real value, so
                        // reassigning the same index is still a change.
                        piImageIndex.SetValue(yObject, -1, new object[] { });
                        piImageIndex.SetValue(yObject, yImageIndex, new object[] { });
                    }
                }

                if (hasImage)
                {
                    Image image = null;
                    // With no list, as during Dispose, the Image property is set to null.
                    if (yImageList != null) image = yImageList.Images[yImageIndex];
                    piImage.SetValue(yObject, image, new object[] { });
                }
            }
            catch (Exception ex)
            {
                // Man mus im Design-Mode damit rechnen, dass bestimmte Controls / ComboBoxen nur nach dem Datenbankmetadatenschema supporten und deshalb
                // ein ImageLookup niemals gesetzt werden darf!

                if (this.Site != null && this.Site.DesignMode) MessageBox.Show("Fehler: " + ex.ToString());
                else DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// True only for a property found by GetPropertyInfo that can be both read and written.
        /// </summary>
        private bool HasProperty(Type yType, string yPropertyName)
        {
            PropertyInfo pi = this.GetPropertyInfo(yType, yPropertyName);
            if (pi != null && pi.CanWrite && pi.CanRead) return true;
            return false;
        }

        #endregion

        #region GetXXX, SetXXX, ShouldSerializeXXX, ResetXXX, CanExtend

        /// <summary>
        /// Maps each extended component to its path. A missing key yields null from the Hashtable
        /// indexer, which the getter and ShouldSerialize rely on.
        /// </summary>
        private Hashtable _htImageKeyPathsByReceivingObject = new Hashtable();

        /// <summary>
        /// A non-empty path is stored and, if any store is registered, applied at once. Without
        /// registered stores the path is still remembered but nothing is applied. A null or empty
        /// path only drops the component's entry and leaves images already set on it in place.
        /// </summary>
        [Editor(typeof(ImageListStoreKeyPathEditor), typeof(UITypeEditor))]
        [Localizable(false)]
        public void SetImageStorePath(object yComponent, ImageListStoreKeyPath yImageStorePath)
        {
            try
            {
                if (yImageStorePath != null && !yImageStorePath.IsEmpty())
                {
                    _htImageKeyPathsByReceivingObject[yComponent] = yImageStorePath;

                    if (HasRegisteredImageListStores && yImageStorePath != null)
                    {
                        ImageList iList;
                        // The index may be -1 here, and SetImageListParameters then leaves the
                        // component unchanged.
                        int index = GetEnsuredImageIndex(yImageStorePath, out iList);

                        // Wenn HasRegisteredImageListStores == false ist, werden die Images nie verfügbar sein, damit die Controle ohne ImageAss.-Objekt Controle erscheinen 
                        SetImageListParameters(yComponent, iList, index);
                    }
                }
                else
                {
                    if (_htImageKeyPathsByReceivingObject.ContainsKey(yComponent)) _htImageKeyPathsByReceivingObject.Remove(yComponent);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// A missing entry is replaced by a new empty path that is stored, so the designer always
        /// gets an object to edit; null comes back only after an exception. Such empty entries are
        /// never serialized, because ShouldSerializeImageStorePath requires a non-empty path.
        /// </summary>
        [Editor(typeof(ImageListStoreKeyPathEditor), typeof(UITypeEditor))]
        [Localizable(false)]
        public ImageListStoreKeyPath GetImageStorePath(object yComponent)
        {
            try
            {
                ImageListStoreKeyPath path = _htImageKeyPathsByReceivingObject[yComponent] as ImageListStoreKeyPath;

                if (path == null)
                {
                    path = new ImageListStoreKeyPath();
                    _htImageKeyPathsByReceivingObject[yComponent] = path;
                }

                return path;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return null;
        }

        public bool ShouldSerializeImageStorePath(object yComponent)
        {
            try
            {
                ImageListStoreKeyPath path = _htImageKeyPathsByReceivingObject[yComponent] as ImageListStoreKeyPath;

                if (path != null && !path.IsEmpty()) return true;

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Removes the entry only; properties already set on the component keep their values.
        /// </summary>
        public void ResetImageStorePath(object yComponent)
        {
            try
            {
                if (_htImageKeyPathsByReceivingObject.ContainsKey(yComponent)) _htImageKeyPathsByReceivingObject.Remove(yComponent);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Applies the same property tests as SetImageListParameters: a readable and writable
        /// ImageList/ImageIndex pair, or a readable and writable Image property that can take a
        /// Bitmap.
        /// </summary>
        public bool CanExtend(object extendee)
        {
            if (extendee == null) return false;

            Type type = extendee.GetType();

            if (HasProperty(type, "ImageList") && HasProperty(type, "ImageIndex")) return true;

            PropertyInfo piImage = this.GetPropertyInfo(type, "Image");
            if (piImage != null && piImage.CanRead && piImage.CanWrite && piImage.PropertyType != null && piImage.PropertyType.IsAssignableFrom(typeof(Bitmap))) return true;

            return false;
        }

        #endregion

        #region Ensure direct methods

        /// <summary>
        /// Instance wrappers over the static lookups, resolving against the same shared registry.
        /// </summary>
        public Image EnsureImage(string yStoreKeyPath)
        {
            return GetEnsuredImage(yStoreKeyPath);
        }

        public Image EnsureImage(string yPartition, string yKey)
        {
            return GetEnsuredImage(yPartition, yKey);
        }

        public Image EnsureImage(ImageListStoreKeyPath yKeyPath)
        {
            return GetEnsuredImage(yKeyPath);
        }

        public Icon EnsureIcon(string yStoreKeyPath)
        {
            return GetEnsuredIcon(yStoreKeyPath);
        }

        public Icon EnsureIcon(string yPartition, string yKey)
        {
            return GetEnsuredIcon(yPartition, yKey);
        }

        public Icon EnsureIcon(ImageListStoreKeyPath yKeyPath)
        {
            return GetEnsuredIcon(yKeyPath);
        }

        #endregion

        #endregion
    }
}
