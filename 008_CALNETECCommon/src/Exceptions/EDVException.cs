using System;
using System.DirectoryServices;
using System.Web.Services.Protocols;
using CALNETEC.Common;
using System.Windows.Forms;

using System.Windows.Forms.Design;
using System.Runtime.Remoting;
using System.ServiceModel;

namespace CALNETEC.Common.Exceptions
{
	/// <summary>
	/// Subklasse von <see cref="ExceptionInfoCheckerBase"/> für SecurityExceptions. Genauer Aufbau siehe dort.
	/// </summary>
	[Serializable]
	public class ExceptionInfoSecurityExceptionChecker: ExceptionInfoCheckerBase
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yInfo"></param>
		internal ExceptionInfoSecurityExceptionChecker(ExceptionInfo yInfo) : base(yInfo)
		{
		}

		/// <summary>
		/// Falls <see cref="System.Security.SecurityException"/> vorliegt: true
        /// If there is a <see cref="System.Security.SecurityException"/>: true
		/// </summary>
		public bool Exception
		{
			// Only reads the flag already computed on the shared ExceptionInfo; nothing is
			// inspected here, so the result is as current as that object.
			get{return Info.WasSecurityException;}
		}
	}

	/// <summary>
	/// Subklasse von <see cref="ExceptionInfoCheckerBase"/> für verschiedene Exceptions (Sql, Web, COM und Security). Genauer Aufbau siehe <see cref="ExceptionInfoCheckerBase"/>.
    /// Subclass of <see cref="ExceptionInfoCheckerBase"/> for various exceptions (Sql, Web, COM and Security). For more information refer to <see cref="ExceptionInfoCheckerBase"/>.
	/// </summary>
	/// <remarks>
	/// 1. Dient natürlich der Auswertung der aufgetretenenen Exceptions
	/// 2. Zum integrierten <see cref="ExceptionInfoSecurityExceptionChecker"/> siehe dort
    /// 3. The integrated <see cref="ExceptionInfoSecurityExceptionChecker"/>
	/// </remarks>
	[Serializable]
	public class ExceptionInfoChecker : ExceptionInfoCheckerBase
	{
		private ExceptionInfoSqlExceptionChecker _sql;
		private ExceptionInfoWebExceptionChecker _web;
		private ExceptionInfoCOMExceptionChecker _com;
		private ExceptionInfoSecurityExceptionChecker _security;

		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="yInfo"></param>
		internal ExceptionInfoChecker(ExceptionInfo yInfo) : base(yInfo)
		{
			// All four sub-checkers are created eagerly and share the same ExceptionInfo, so Sql,
			// Web, COM and Security never return null and always report on the same caught error.
			_sql = new ExceptionInfoSqlExceptionChecker(yInfo);
			_web = new ExceptionInfoWebExceptionChecker(yInfo);
			_com = new ExceptionInfoCOMExceptionChecker(yInfo);
			_security = new ExceptionInfoSecurityExceptionChecker(yInfo);
		}

		/// <summary>
		/// Sql-Exceptions 
		/// </summary>
		public ExceptionInfoSqlExceptionChecker Sql
		{
			get{return _sql;}
		}

		/// <summary>
        ///  Web-Exceptions
		/// </summary>
		public ExceptionInfoWebExceptionChecker Web
		{
			get{return _web;}
		}

		/// <summary>
        /// Security-Exceptions 
		/// </summary>
		public ExceptionInfoSecurityExceptionChecker Security
		{
			get{return _security;}
		}

		/// <summary>
        /// COM-Exceptions
		/// </summary>
		public ExceptionInfoCOMExceptionChecker COM
		{
			get{return _com;}
		}
	}


	/// <summary>
	/// EventArgs für alle Exceptions, konkret für den <see cref="ExceptionListener"/>
	/// </summary>
	[Serializable]
	public class ExceptionInfoHandledEventArgs : EventArgs
	{
		/// <summary>
		/// The class is marked Serializable, so the listener and every ExceptionInfo must also be
		/// serializable when these args cross a remoting boundary.
		/// </summary>
		private ExceptionListener _exListener;
		/// <summary>
		/// The empty-array default is always replaced by the constructor, so ExInfos can still be
		/// null if a caller passes null; listeners should not assume a non-empty or non-null array.
		/// </summary>
		private ExceptionInfo[] _exInfos = new ExceptionInfo[0];

		public ExceptionInfoHandledEventArgs(ExceptionListener yListener, ExceptionInfo[] yExInfos)
		{
			// The caller's array is stored as is, not copied, so later changes by the caller or a
			// listener are seen by every handler of this event.
			_exInfos = yExInfos;
			_exListener = yListener;
		}

		/// <summary>
		/// <see cref="ExceptionInfo"/>
		/// </summary>
		public ExceptionInfo[] ExInfos
		{
			get{return _exInfos;}
		}

		/// <summary>
		/// <see cref="ExceptionListener"/>
		/// </summary>
		public ExceptionListener ExListener
		{
			get{return _exListener;}
		}
	}
}
