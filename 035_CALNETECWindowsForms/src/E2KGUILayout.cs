/*
 * Keeps the application-wide GUI look as three static choices (layout style, brightness and
 * significant color) together with the layout set built from them, and notifies subscribers when
 * these change. SetCurrentLayoutSet is the one writer. It builds an E2KGUILayoutO2013 for Office
 * and a plain E2KGUILayoutSet for any other style, stores the three choices and then raises
 * LayoutChanged. CurrentSet and Current build the set lazily from the stored choices, so the first
 * read of either also raises LayoutChanged. CurrentSetName turns the current choices into a dotted
 * text key used for logging.
 */
using System;

namespace CALNETEC.Windows.Forms
{
    public static class E2KGUILayout
    {
        /// <summary>
        /// RaiseEventLayoutChanged raises this with a null sender and empty args after every
        /// SetCurrentLayoutSet call.
        /// </summary>
        public static event EventHandler LayoutChanged = null;

		public enum GUIBrightnessStyle
        {
            White,
            LightGray,
            DarkGray,
            Black,
            Colorful
        }

		[Serializable]
		public enum GUISignificantColorStyle
        {
            None,
            Blue,
            DarkBlue,
            Green,
            Red,
            Orange,
            Magenta
        }

        /// <summary>
        /// Until SetCurrentLayoutSet runs, the look is Office with White brightness and Blue color.
        /// </summary>
        private static GUILayoutStyle _layoutStyle = GUILayoutStyle.Office;
        private static GUIBrightnessStyle _brightnessStyle = GUIBrightnessStyle.White;
        private static GUISignificantColorStyle _significantColorStyle = GUISignificantColorStyle.Blue;
        /// <summary>
        /// Stays null until the first SetCurrentLayoutSet call or CurrentSet/Current read, and each
        /// set call replaces it with a new instance.
        /// </summary>
        private static E2KGUILayoutSet _layoutSet = null;

        public static CALNETEC.Common.PELMETRAListDataSource GetGUILayoutStyles()
        {
            return CALNETEC.Common.PELMETRAListDataSource.FromEnum<GUILayoutStyle>(GUILayoutStyle.None);
        }

        public static CALNETEC.Common.PELMETRAListDataSource GetGUIO2013Styles()
        {
            // Lists the brightness values, which only the Office layout passes on to
            // E2KGUILayoutO2013.
            return CALNETEC.Common.PELMETRAListDataSource.FromEnum<GUIBrightnessStyle>();
        }

        public static bool IsActive
        {
            get
            {
                // True for Office and Userdefined, and false only for None.
                return (_layoutStyle != GUILayoutStyle.None);
            }
        }

        public static GUILayoutStyle LayoutStyle
        {
            get
            {
                return _layoutStyle;
            }
        }

        public static GUIBrightnessStyle BrightnessStyle
        {
            get
            {
                return _brightnessStyle;
            }
        }

        public static GUISignificantColorStyle SignificantColorStyle
        {
            get
            {
                return _significantColorStyle;
            }
        }

        public static E2KGUILayoutSet CurrentSet
        {
            get
            {
                if (_layoutSet == null)
                {
                    // The lazy build fires LayoutChanged. _layoutSet is assigned before the event,
                    // so a handler that reads CurrentSet gets the new set and does not rebuild it.
                    SetCurrentLayoutSet(LayoutStyle, BrightnessStyle, SignificantColorStyle);
                }

                return _layoutSet;
            }
        }

        [Obsolete("10.03.2022/ABC E2KGUILayoutSetAware")]
        public static E2KGUILayoutSet Current
        {
            get
            {
                if (_layoutSet == null)
                {
                    SetCurrentLayoutSet(LayoutStyle, BrightnessStyle, SignificantColorStyle);
                }

                return _layoutSet;
            }
        }

        public static string CurrentSetName
        {
            get
            {
                string Result = _layoutStyle.ToString();

                // Only Office adds color and brightness. The defaults give "Office.Blue.White",
                // while None gives just "None".
                if (_layoutStyle == GUILayoutStyle.Office)
                {
                    Result = Result + '.' + SignificantColorStyle.ToString() + '.' + BrightnessStyle.ToString();
                }

                return Result;
            }
        }

        /// <summary>
        /// Changes only the layout style and keeps the stored brightness and color.
        /// </summary>
        public static void SetCurrentLayoutSet(GUILayoutStyle yLayoutStyle)
        {
            SetCurrentLayoutSet(yLayoutStyle, BrightnessStyle, SignificantColorStyle);
        }

        public static void SetCurrentLayoutSet(GUILayoutStyle yLayoutStyle,
                                               GUIBrightnessStyle yBrightnessStyle, 
                                               GUISignificantColorStyle ySignificantColorStyle
                                               )
        {
            // Userdefined takes the same branch as None and gets a plain E2KGUILayoutSet.
            if (yLayoutStyle == GUILayoutStyle.Office)
            {
                _layoutSet = new E2KGUILayoutO2013(yBrightnessStyle, ySignificantColorStyle);
            }
            else
            {
                _layoutSet = new E2KGUILayoutSet();
            }

            // The choices are stored after the set is built but before the event, so handlers see
            // the set and the choices in agreement.
            _layoutStyle = yLayoutStyle;
            _brightnessStyle = yBrightnessStyle;
            _significantColorStyle = ySignificantColorStyle;

            RaiseEventLayoutChanged();
        }

        public static void RaiseEventLayoutChanged()
        {
            // With no subscribers nothing is raised and nothing is logged.
            if (LayoutChanged != null)
            {
                LayoutChanged(null, EventArgs.Empty);
                E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "RaiseGUILayoutChanged: {0}", CurrentSetName);
            }
        }

        [Serializable]
        public enum GUILayoutStyle
        {
            /// <summary>
            /// am originalen Layout wird nichts geändert
            /// </summary>
            None,

            /// <summary>
            /// Angelehnt im Layout an Microsoft Office 2010 bzw. 2013 
            /// </summary>
            Office
            ,Userdefined
        };
	}
}
