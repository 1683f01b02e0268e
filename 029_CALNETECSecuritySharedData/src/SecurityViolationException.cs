/*
 * Carries a numeric security-violation code, an optional extra text and a captured stack trace. It
 * turns the code into a message and round-trips all three values through the Hashtable-based
 * serialization contract of its EngineException base.
 */
using System;
using System.Collections;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Security.Shared.Data
{
	[Serializable]
	public class SecurityViolationException : EngineException
	{
		private uint _exceptionCode;
		private string _extendedText		="";
		private string _furtherStackTrace	="";

		public SecurityViolationException() : base()
		{
			// With no code given, uint.MaxValue is used and no stack trace is captured.
			_exceptionCode		= uint.MaxValue;
			_furtherStackTrace	= "";
		}


		public SecurityViolationException(uint yExceptionCode)
		{
			_exceptionCode		= yExceptionCode;
			// Captures the environment stack at construction time, which can differ from the trace
			// recorded when the exception is later thrown.
			_furtherStackTrace	= Environment.StackTrace;
		}

		public SecurityViolationException(uint yExceptionCode, string yExtendedText) : this(yExceptionCode)
		{
			_extendedText		= yExtendedText;
		}

		public override bool ShouldCountAsCatched
		{
			get
			{
				return true;
			}
		}

		public override string Message
		{
			get
			{
				string lMessage = SecurityViolationExceptionCodes.GetMessageForCode(_exceptionCode);
				// The extra text is appended only when it is not empty; e.g. code text "X" with
				// extra text "user 7" yields "X Informationen: user 7".
				if(_extendedText != string.Empty)
				{
					lMessage = lMessage + " Informationen: " + _extendedText;
				}
				return lMessage;
			}
		}

		public uint ExceptionCode
		{
			get
			{
				return _exceptionCode;
			}
		}

		public string FurtherStackTrace
		{
			get
			{
				return _furtherStackTrace;
			}
		}

		public string ExtendedText
		{
			get
			{
				return _extendedText;
			}
		}

		public override bool ShouldSerialize { get {return true;}}

		public override void GetSerializedContent (Hashtable yInfo)
		{
			yInfo["ExceptionCode"]			= _exceptionCode;
			yInfo["ExtendedText"]			= _extendedText;
			yInfo["FurtherStackTrace"]		= _furtherStackTrace;
			base.GetSerializedContent (yInfo);
		}

		public override void FillFromSerializedContent (Hashtable yInfo)
		{
			base.FillFromSerializedContent (yInfo);
			object lExceptionCodeObj		= yInfo["ExceptionCode"];
			// The code is taken only when the stored value is a uint; otherwise the field keeps
			// the value it already held.
			if(lExceptionCodeObj is uint)
			{
				_exceptionCode						= (uint) lExceptionCodeObj;
			}
			_extendedText					= yInfo["ExtendedText"]			as string;
			_furtherStackTrace				= yInfo["FurtherStackTrace"]	as string;
		}
	}
}
