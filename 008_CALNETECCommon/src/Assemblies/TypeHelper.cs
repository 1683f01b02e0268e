using System;
using System.Reflection;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
	/// <summary>
	/// Instanzen über Assembly- und Typnamen erzeugen sowie Felder (auch private) per Reflection lesen und setzen.
	/// </summary>
	public static class TypeHelper
	{
		private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Lädt die Assembly yAssemblyName und erzeugt yTypeName mit dem parameterlosen Konstruktor.
		/// </summary>
		public static object CreateInstance(string yAssemblyName, string yTypeName)
		{
			return Activator.CreateInstance(yAssemblyName, yTypeName).Unwrap();
		}

		/// <summary>
		/// Wie CreateInstance, Fehler kommen jedoch in yListener und das Ergebnis ist dann null.
		/// </summary>
		public static object CreateInstance(string yAssemblyName, string yTypeName, ExceptionListener yListener)
		{
			try
			{
				return CreateInstance(yAssemblyName, yTypeName);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				return null;
			}
		}

		/// <summary>
		/// Liest das Feld yFieldName von yType aus yInstance; gibt es das Feld nicht, wird yDefault geliefert.
		/// </summary>
		public static object GetFieldValue(string yFieldName, Type yType, object yInstance, object yDefault)
		{
			FieldInfo field = yType.GetField(yFieldName, FIELD_FLAGS);
			if (field == null)
			{
				return yDefault;
			}
			return field.GetValue(yInstance);
		}

		/// <summary>
		/// Setzt das Feld yFieldName von yType in yInstance; gibt es das Feld nicht, geschieht nichts.
		/// </summary>
		public static void SetFieldValue(string yFieldName, Type yType, object yInstance, object yValue)
		{
			FieldInfo field = yType.GetField(yFieldName, FIELD_FLAGS);
			if (field != null)
			{
				field.SetValue(yInstance, yValue);
			}
		}
	}
}
