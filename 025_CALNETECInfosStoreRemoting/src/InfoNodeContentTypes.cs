/*
 * Names the fixed content-type codes as static properties. Each getter creates a new
 * InfoNodeContentType instead of handing out one shared instance. Callers must therefore compare
 * with == or Equals, which compare the integer code, and never by reference. These integers are
 * what gets written to XML, so data stored under an old value would no longer match if a value
 * changed.
 */
using System;
namespace CALNETEC.Infos.Store.Remoting
{
	public class InfoNodeContentTypes : MarshalByRefObject
	{
		#region "Constructor"

		private static InfoNodeContentType lastContentType = new InfoNodeContentType(0);
		#endregion //Constructor

		#region "Public"

		public static InfoNodeContentType ByteArrayContent {
			get {
				lastContentType = new InfoNodeContentType(0);
				return lastContentType;
			}
		}
		public static InfoNodeContentType BoolContent {
			get {
				lastContentType = new InfoNodeContentType(1);
				return lastContentType;
			}
		}

		public static InfoNodeContentType Int32Content {
			get {
				lastContentType = new InfoNodeContentType(2);
				return lastContentType;
			}
		}

		public static InfoNodeContentType DoubleContent {
			get {
				lastContentType = new InfoNodeContentType(3);
				return lastContentType;
			}
		}
		public static InfoNodeContentType StringContent {
			get {
				lastContentType = new InfoNodeContentType(4);
				return lastContentType;
			}
		}
		public static InfoNodeContentType DecimalContent {
			get {
				lastContentType = new InfoNodeContentType(5);
				return lastContentType;
			}
		}
		public static InfoNodeContentType GuidContent {
			get {
				lastContentType = new InfoNodeContentType(6);
				return lastContentType;
			}
		}

		public static InfoNodeContentType SettingsCollection {
			get {
				lastContentType = new InfoNodeContentType(1001);
				return lastContentType;
			}
		}

		public static InfoNodeContentType ISerializableObject {
			get {
				lastContentType = new InfoNodeContentType(1501);
				return lastContentType;
			}
		}

		/// <summary>
		/// 9999 is also the starting code of InfoNodeContentType and its fallback when reading XML,
		/// so a missing or unset code compares equal to UndefinedContent.
		/// </summary>
		public static InfoNodeContentType UndefinedContent {
			get {
				lastContentType = new InfoNodeContentType(9999);
				return lastContentType;
			}
		}

		public static InfoNodeContentType NoContent {
			get {
				lastContentType = new InfoNodeContentType(9998);
				return lastContentType;
			}
		}

		#endregion //Public
	}
}
