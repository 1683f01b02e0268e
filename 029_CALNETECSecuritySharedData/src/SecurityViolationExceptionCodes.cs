/*
 * Defines numeric security violation codes as UInt32 constants and maps each one to a German
 * message through GetMessageForCode. Codes it does not list go to the static
 * ExceptionCodeResolveNeeded event, so other code can supply their messages. With no handler
 * subscribed, unlisted codes fall back to the message for UnknownSecurityException.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
	[Serializable]
	public class SecurityViolationExceptionCodes
	{
		public SecurityViolationExceptionCodes() { }

		public const UInt32 UnknownSecurityException		= 0xffffffff;
		public const UInt32 AssignmentMismatch				= 0xfffffffe;

		/// <summary>
		/// Each code is a group base plus a small index; for example, UserOrGroupRead is 0x1 +
		/// 0xF0000100 = 0xF0000101. The values must stay distinct, because each one is a case label
		/// below and C# rejects duplicate labels.
		/// </summary>
		public const UInt32 SecurityAssignmentChange		= 0x1 + 0xF0000000;
		public const UInt32 SecurityAssignmentDeletion		= 0x2 + 0xF0000000;
		public const UInt32 SecurityAssignmentRead			= 0x3 + 0xF0000000;

		public const UInt32 FunctionRightPermission			= 0x7 + 0xF0000000;

		public const UInt32 SessionUnknown					= 0x4 + 0xF0000000;

		public const UInt32 UserOrGroupRead					= 0x1 + 0xF0000100;
		public const UInt32 UserOrGroupWrite				= 0x2 + 0xF0000100;
		public const UInt32 UserOrGroupNew					= 0x3 + 0xF0000100;
		public const UInt32 UserOrGroupDelete				= 0x4 + 0xF0000100;
		public const UInt32 UserOrGroupNotUnique			= 0x5 + 0xF0000100;


		public const UInt32 DataRead						= 0x1 + 0xF0000500;
		public const UInt32 DataWrite						= 0x2 + 0xF0000500;
		public const UInt32 DataNew							= 0x3 + 0xF0000500;
		public const UInt32 DataDelete						= 0x4 + 0xF0000500;
		public const UInt32 DataEnumeration					= 0x5 + 0xF0000500;

		public const UInt32 NeededSecurityLevel				= 0x1 + 0xF0009000;
		public const UInt32 NeededPermissionsLevel			= 0x2 + 0xF0009000;
		public const UInt32 PasswordComplexity				= 0x3 + 0xF0009000;


		/// <summary>
		/// Static, so a subscribed handler applies to every caller of GetMessageForCode until it is
		/// removed. The handler receives the unlisted code, and its return value becomes the
		/// message.
		/// </summary>
		public static event SecurityViolationExceptionCodeResolveDelegate ExceptionCodeResolveNeeded;

		/// <summary>
		/// Code 0 is handled apart from the constants and gets its own message.
		/// </summary>
		public static string GetMessageForCode(UInt32 yExceptionCode)
		{
			switch(yExceptionCode)
			{
				case 0:
					return "Keine Sicherheitsverletzung";
				case SecurityAssignmentRead:
					return "Sicherheitsverletzung beim Lesen von Berechtigungsinformationen";
				case SecurityAssignmentChange:
					return "Sicherheitsverletzung beim Ändern von Berechtigungsinformationen";
				case SecurityAssignmentDeletion:
					return "Sicherheitsverletzung beim Löschen von Berechtigungsinformationen";
				case FunctionRightPermission:
					return "Sicherheitsverletzung beim Ausführen einer geschützten Funktionalität";
				case UnknownSecurityException:
					return "Unbekannter Ausnahmezustand durch Sicherheitsverletzung";
				case AssignmentMismatch:
					return "Mindestens ein übergebenes SecurityAssignment hat einen falschen Inhalt";
				case SessionUnknown:
					return "Die Benutzersitzung ist abgelaufen oder unbekannt";

					// feinere Abstufutngen...
				case UserOrGroupRead:
					return "Das Lesen eines Benutzers oder einer Gruppe wurde verweigert.";
				case UserOrGroupWrite:
					return "Das Schreiben oder Verändern eines Benutzers oder einer Gruppe wurde verweigert";
				case UserOrGroupDelete:
					return "Das Löschen einer Gruppe oder eines Benutzers wurde verweigert.";
				case UserOrGroupNew:
					return "Das Neuanlegen eines Benutzers oder einer Gruppe wurde verweigert.";
				case UserOrGroupNotUnique:
					return "Das Neuanlegen/Speichern eines Benutzers oder einer Gruppe konnte nicht durchgeführt werden, da ein gleicher Name existiert.";

				case DataRead:
					return "Das Lesen eines Datenelements wurde verweigert.";
				case DataWrite:
					return "Das Schreiben oder Verändern eines Datenelements wurde verweigert.";
				case DataNew:
					return "Das Neuanlegen eines Datenelements wurde verweigert.";
				case DataDelete:
					return "Das Löschen eines Datenelements wurde verweigert.";
				case DataEnumeration:
					return "Das Auflisten der Datenelemente wurde verweigert.";
				case NeededPermissionsLevel:
					return "Nicht ausreichende Berechtigungsstufe.";
				case NeededSecurityLevel:
					return "Nicht ausreichende Sicherheitsstufe.";
				case PasswordComplexity:
					return "Benötigte Passwortkomplexität nicht erreicht.";

				default:
					// If several handlers are subscribed, the multicast invocation returns only
					// the last handler's string.
					if(ExceptionCodeResolveNeeded != null)
						return ExceptionCodeResolveNeeded(yExceptionCode);

					// The recursion ends after one step, because UnknownSecurityException is a
					// listed case.
					return GetMessageForCode(UnknownSecurityException);
			}
		}
	}
}
