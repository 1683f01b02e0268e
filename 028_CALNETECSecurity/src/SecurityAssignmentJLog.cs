/*
 * Builds German-language journal texts for security-assignment operations: removing, saving,
 * cloning and replacing assignments. Each of the nine operation kinds has a Success, a Fail and a
 * Rejected method, and all three of them use the same private text builder and the same action
 * code. Each builder uses AppendAssignmentsListText to render one line per assignment. The text
 * reaches the inherited WriteSuccessEntry and WriteFailEntry as a delegate, and the remove
 * operations take their assignment lists as getters, so the lists are fetched and formatted only
 * when that delegate is invoked. A single shared instance is exposed through Line, and the static
 * _grease handler, when set, replaces raw Guid strings with looked-up names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CALNETEC.Common;
using CALNETEC.Common.JLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data;
using CALNETEC.FRD.Data;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security
{
// Erstellen und Schreiben von JLogs für Rechtezuweisungen
   internal class SecurityAssignmentJLog : SecRelevantJLogLine
   {    
      /// <summary>
      /// Action codes, one per operation kind. Each code serves as the entry key for the success,
      /// fail and rejected entries of that operation, and also as the name of the ExceptionListener
      /// built by the Rejected methods.
      /// </summary>
      private const string SECASM_DELETE       = "SECASM_DEL_GEN";

      private const string SECASM_SET          = "SECASM_SET";

      private const string SECASM_DELETE_IDENTITIES= "SECASM_DEL_IDENTITIES";

      private const string SECASM_DELETE_IDENTITY_AND_CLASS = "SECASM_DEL_ID_N_CLASS";

      private const string SECASM_DELETE_ITEMS = "SECASM_DEL_ITEMS";

      private const string SECASM_DELETE_CLASSES = "SECASM_DEL_CLS";
      
      private const string SECASM_CREATE_CLONE = "SECASM_CLONE";

      private const string SECASM_REPLACE = "SECASM_REPLACE";

      private const string SECASM_REPLACE_ID_CLS = "SECASM_REPLACE_ID_CLS";
      /// <summary>
      /// Optional static lookup handler, null by default. When it is set, every identity, tenant
      /// and function-right Guid is passed to it together with its "D"-formatted string, and the
      /// returned string is printed instead. When it is null, the raw Guid text is printed.
      /// </summary>
      internal static ISecurityAssignmentJLogGreaseUpHandler _grease = null;

      /// <summary>
      /// Shared instance created when the type is initialised. Callers reach it through Line
      /// instead of constructing their own.
      /// </summary>
      private static SecurityAssignmentJLog _line = new SecurityAssignmentJLog();
      public static SecurityAssignmentJLog Line { 
         get { return SecurityAssignmentJLog._line; } 
      }
      
      /// <summary>
      /// Passes the fixed name "SecAssignments" to the base class for every entry this type writes.
      /// </summary>
      public SecurityAssignmentJLog() : base("SecAssignments")
      {
      }

      /// <summary>
      /// Writes a rejected entry for a general removal that failed a security check. The
      /// assignments are supplied as a getter, so they are fetched only when the text delegate
      /// runs.
      /// </summary>
      internal void LogGeneralRemoveAssignmentsRejected(
         SecurityViolationException ySVE, 
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         // Returns early when entries are disabled. This skips building the ExceptionListener and
         // never calls the getter.
         if (!this.ShouldWriteEntries)
            return;

         // The listener is named with the same action code as the entry. The exception is attached
         // only when one is given, so a null ySVE yields a listener without exception info.
         ExceptionListener exceptionListener = new ExceptionListener(SECASM_DELETE);
         if (ySVE != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVE));

         // Uses the fail-entry overload with Rejected success state and SecurityViolation
         // severity. This is what separates a rejected entry from a plain failure under the same
         // action code.
         WriteFailEntry(SECASM_DELETE, 
            () =>
            {
               return this.RemoveAssignmentsCreateActionText(yAssignmentsGetter);
            }, 
            exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }

	  /// <summary>
	  /// Builds the removal text. It calls the getter once and returns an empty string when the
	  /// getter yields null or an empty array. Otherwise it writes a singular or plural header
	  /// followed by the assignment lines.
	  /// </summary>
	  private string RemoveAssignmentsCreateActionText(Func<SecurityAssignment[]> yAssignmentsGetter)
      {
         // The getter is invoked here rather than by the caller, so a costly lookup runs only when
         // the text is actually requested.
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (assignments != null && assignments.Length > 0)
         {
            StringBuilder SB = new StringBuilder();
            // Chooses the header by count. With one assignment the singular "Rechtezuweisung" is
            // used, with two or more the plural "Rechtezuweisungen".
            if (assignments.Length > 1)
               SB.Append("Entfernen folgender Rechtezuweisungen:\r\n");
            else
               SB.Append("Entfernen folgender Rechtezuweisung:\r\n");
            this.AppendAssignmentsListText(SB, assignments);
            return SB.ToString();
         }
         else
            return String.Empty;
      }

      /// <summary>
      /// Appends one line per assignment in this form: assignment ID, identity, target description,
      /// granted rights, denied rights. Every line ends with AppendLine, so the caller's header
      /// must already end in a line break. A null array would throw in the foreach, which is why
      /// every caller checks for null first.
      /// </summary>
      private void AppendAssignmentsListText(
         StringBuilder ySB,
         SecurityAssignment[] yAssignments
         )
      {
         foreach (var assignment in yAssignments)
         {
            // The identity is printed as a hyphenated 36-character Guid unless _grease supplies a
            // display name for it.
            String identityIDStr = assignment.IdentityID.ToString("D");
            if (_grease != null)
               identityIDStr = _grease.LookupIdentityDisplayNameAndType(assignment.IdentityID, identityIDStr);
            ySB.Append(string.Format("Rechtezuweisung {0:D} für Identität {1} für ", assignment.ID, identityIDStr));
            String classNameStr = "<none>";
            if (assignment.ClassID != Guid.Empty)
            {
               SecurityObjectClass soc = SecurityObjectClasses.FindByID(assignment.ClassID);
               if (soc != null)
               {
                  classNameStr = soc.Name;
                  if (soc.IsOutstanding)
                     classNameStr += "[OS]";
               }
               else
                  classNameStr = "<specific>";
            }
            // The branch order matters. The two specific function rights must be tested before the
            // general Functions branch, or they would print as ordinary function rights. Example:
            // ClassID equal to Functions.ID and ItemID equal to SupervisorRight.ID prints
            // "Supervisorrechte:". Any other ItemID of that class prints "Funktionsrecht
            // \"name\":".
            if (assignment.ClassID == SecurityObjectClasses.Mandanten.ID)
            {
               String itemIDStr = assignment.ItemID.ToString("D");
               if (_grease != null)
                  itemIDStr = _grease.LookupMandantName(assignment.ItemID, itemIDStr);
               ySB.Append("Anmelderechte auf Mandant \"" + itemIDStr + "\":");
            }
            else if (assignment.ClassID == SecurityObjectClasses.Functions.ID
               && assignment.ItemID == FunctionRightDefinition.SupervisorRight.ID
               )
               ySB.Append("Supervisorrechte:");
            else if (assignment.ClassID == SecurityObjectClasses.Functions.ID
               && assignment.ItemID == FunctionRightDefinition.SystemmandantRight.ID
               )
               ySB.Append("Anmelderechte für Systemmandant:");
            else if (assignment.ClassID == SecurityObjectClasses.Functions.ID)
            {
               String itemIDStr = assignment.ItemID.ToString("D");
               if (_grease != null)
                  itemIDStr = _grease.LookupFunctionRightName(assignment.ItemID, itemIDStr);
               ySB.Append("Funktionsrecht \"" + itemIDStr + "\":");
            }
            else if (assignment.ItemID != Guid.Empty)
               ySB.Append(String.Format("Objekt {0:D} der Klasse \"{1}\" ID {2:D}:", assignment.ItemID, classNameStr, assignment.ClassID));
            else
               ySB.Append(String.Format("Klasse \"{0}\" ID {1:D}:", classNameStr, assignment.ClassID));

            // A grant equal to RightsType.Nothing is printed as an explicit "<Keine Gewährung>"
            // marker instead of the value's default string form.
            if (assignment.GrantedRights != RightsType.Nothing)
               ySB.Append(String.Format(" Gewährt: {0}", assignment.GrantedRights));
            else
               ySB.Append(" <Keine Gewährung>");

            if (assignment.DeniedRights != RightsType.Nothing)
               ySB.Append(String.Format(" Verweigerung: {0}", assignment.DeniedRights));
            else
               ySB.Append(" <keine Verweigerung>");

            // Ends the assignment's line, so each assignment appears on its own line in the
            // journal text.
            ySB.AppendLine();
         }
      }

      /// <summary>
      /// Writes a success entry for a general removal. The getter is passed through unchanged, so
      /// it runs only if the base class invokes the text delegate.
      /// </summary>
      internal void LogGeneralRemoveAssignmentsSuccess(Func<SecurityAssignment[]> yAssignmentsGetter)
      {
         WriteSuccessEntry(SECASM_DELETE,
            () =>
            {
               return this.RemoveAssignmentsCreateActionText(yAssignmentsGetter);
            }
         );
      }

	  /// <summary>
	  /// Writes a plain failure entry for a general removal, with no exception info and no
	  /// severity. It uses the same text as the success entry.
	  /// </summary>
	  internal void LogGeneralRemoveAssignmentsFail(Func<SecurityAssignment[]> yAssignmentsGetter)
      {
         WriteFailEntry(SECASM_DELETE,
            () =>
            {
               return this.RemoveAssignmentsCreateActionText(yAssignmentsGetter);
            }
         );
      }

      /// <summary>
      /// The saved assignments arrive as an array. They are wrapped in a lambda only so that the
      /// getter-shaped text builder can be reused.
      /// </summary>
      internal void LogGeneralSetAssignmentsSuccess(SecurityAssignment[] yAssignments)
      {
         WriteSuccessEntry(SECASM_SET,
            () =>
            {
               return this.SetAssignmentsCreateActionText(() => { return yAssignments; });
            }
         );
      }

      /// <summary>
      /// Builds the same text as RemoveAssignmentsCreateActionText, but with "Speichern" headers. A
      /// null or empty array yields an empty string.
      /// </summary>
      private string SetAssignmentsCreateActionText(Func<SecurityAssignment[]> yAssignmentsGetter)
      {
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (assignments != null && assignments.Length > 0)
         {
            StringBuilder SB = new StringBuilder();
            if (assignments.Length > 1)
               SB.Append("Speichern folgender Rechtezuweisungen:\r\n");
            else
               SB.Append("Speichern folgender Rechtezuweisung:\r\n");
            this.AppendAssignmentsListText(SB, assignments);
            return SB.ToString();
         }
         else
            return String.Empty;
      }
      
	  /// <summary>
	  /// Writes a failure entry for saving assignments, with the same text as the success case and
	  /// no exception attached.
	  /// </summary>
	  internal void LogGeneralSetAssignmentsFail(SecurityAssignment[] yAssignments)
      {
         WriteFailEntry(SECASM_SET,
            () =>
            {
               return this.SetAssignmentsCreateActionText(() => { return yAssignments; });
            }
         );
      }

      /// <summary>
      /// Writes a rejected entry for saving assignments. It returns early when entries are
      /// disabled, and otherwise attaches ySVEx when it is non-null.
      /// </summary>
      internal void LogGeneralSetAssignmentsRejected(
         SecurityViolationException ySVEx,
         SecurityAssignment[] yAssignments
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_SET);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_SET,
            () =>
            {
               return this.SetAssignmentsCreateActionText(() => { return yAssignments; } );
            },
            exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }


      /// <summary>
      /// Writes a success entry for removing all assignments of the given identities. The inner
      /// lambda only forwards to yAssignmentsGetter.
      /// </summary>
      internal void LogRemoveAssignmentsByIdentityIDsSuccess(
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteSuccessEntry(SECASM_DELETE_IDENTITIES,
            () =>
            {
               return this.RemoveAssignmentsByIdentityIDsActionText(
                  yIdentityIDs,
                  () =>
                  {
                     return yAssignmentsGetter.Invoke();
                  });
            }
         );
      }

      /// <summary>
      /// Builds the identity-removal text. Returns an empty string when yIdentityIDs is null or
      /// empty. Otherwise it lists the identity names, comma-separated, and then the affected
      /// assignments.
      /// </summary>
      private string RemoveAssignmentsByIdentityIDsActionText(
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
      )
      {
         // The getter runs before the ID check. It is therefore called even when the result is
         // discarded because no identity IDs were given.
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (yIdentityIDs != null && yIdentityIDs.Length > 0)
         {
            StringBuilder SB = new StringBuilder();

            List<string> identityNameList = new List<string>();

            // Each identity becomes its "D" Guid string, or the _grease display name when a
            // handler is set. Names are kept in input order, and duplicates are not removed.
            foreach (Guid id in yIdentityIDs)
            {
               string identityName = id.ToString("D");
               if (_grease != null)
                  identityName = _grease.LookupIdentityDisplayNameAndType(id, identityName);
               identityNameList.Add(identityName);
            }

            // The header word is completed with an extension-method suffix based on the number of
            // names.
            SB.Append("Entfernen aller Rechtezuweisungen für folgende Identität" + identityNameList.Count.PELMETRAMehrzahl_en() + ":\r\n");
            SB.Append(identityNameList.PELMETRACommaSpaceSeparated());
            SB.AppendLine();
            // Three outcomes for the assignment list. A non-empty array lists the assignments, an
            // empty array adds the "none affected" sentence, and null adds nothing below the
            // identity list.
            if (assignments != null && assignments.Length > 0)
            {
               SB.AppendLine("Folgende Rechtezuweisungen sind betroffen:");
               this.AppendAssignmentsListText(SB, assignments);
            }
            if (assignments != null && assignments.Length == 0)
               SB.AppendLine("Es sind keine Rechtezuweisungen betroffen.");

            return SB.ToString();
         }
         else
            return String.Empty;
      }

      /// <summary>
      /// Writes a plain failure entry for the identity-based removal, using the same text builder
      /// as the success case.
      /// </summary>
      internal void LogRemoveAssignmentsByIdentityIDsFail(
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteFailEntry(SECASM_DELETE_IDENTITIES,
            () =>
            {
               return this.RemoveAssignmentsByIdentityIDsActionText(
                  yIdentityIDs,
                  () =>
                  {
                     return yAssignmentsGetter.Invoke();
                  } );
            }
         );
      }

      /// <summary>
      /// Writes a rejected entry for the identity-based removal. Nothing is built when entries are
      /// disabled, and a null ySVEx leaves the listener without exception info.
      /// </summary>
      internal void LogRemoveAssignmentsByIdentityIDsRejected(
         SecurityViolationException ySVEx,
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_DELETE_IDENTITIES);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_DELETE_IDENTITIES, 
            () =>
            {
               return this.RemoveAssignmentsByIdentityIDsActionText(
                  yIdentityIDs,
                  () =>
                  {
                     return yAssignmentsGetter.Invoke();
                  }
                  );
            }
            , exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }


      /// <summary>
      /// Writes a success entry for removing all assignments of the given objects.
      /// </summary>
      internal void LogRemoveAssignmentsByItemIDsSuccess(
         Guid[] yItemIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteSuccessEntry(SECASM_DELETE_ITEMS, 
            () =>
            {
               return this.RemoveAssignmentsByItemIDsActionText(yItemIDs, () => { return yAssignmentsGetter.Invoke(); });
            }
         );
      }

      /// <summary>
      /// Builds the object-removal text. Returns an empty string when yItemIDs is null or empty,
      /// and otherwise lists the object IDs and the affected assignments. As with identities, the
      /// getter runs before the ID check.
      /// </summary>
      private string RemoveAssignmentsByItemIDsActionText(
            Guid[] yItemIDs,
            Func<SecurityAssignment[]> yAssignmentsGetter
        )
      {
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (yItemIDs != null && yItemIDs.Length > 0)
         {
            StringBuilder SB = new StringBuilder();
            // The count of the raw item IDs drives two extension-method suffixes in the header.
            int cnt = yItemIDs.Length;
            SB.Append("Entfernen aller Rechtezuweisungen für folgende" + cnt.PELMETRAEinzahl_s() + " Objekt" + cnt.PELMETRAMehrzahl_e() + ":\r\n");
            // Object IDs are printed as raw Guid strings, with no _grease lookup, unlike
            // identities.
            SB.Append(yItemIDs.Select(g => g.ToString("D")).PELMETRACommaSpaceSeparated());
            SB.AppendLine();
            if (assignments != null && assignments.Length > 0)
            {
               SB.AppendLine("Folgende Rechtezuweisungen sind betroffen:");
               this.AppendAssignmentsListText(SB, assignments);
            }
            if (assignments != null && assignments.Length == 0)
               SB.AppendLine("Es sind keine Rechtezuweisungen betroffen.");

            return SB.ToString();
         }
         else
            return String.Empty;
      }

      /// <summary>
      /// Writes a plain failure entry for the object-based removal.
      /// </summary>
      internal void LogRemoveAssignmentsByItemIDsFail(
         Guid[] yItemIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteFailEntry(SECASM_DELETE_ITEMS,
            () =>
            {
               return this.RemoveAssignmentsByItemIDsActionText(yItemIDs, () => { return yAssignmentsGetter.Invoke(); });
            }
         );
      }

      /// <summary>
      /// Writes a rejected entry for the object-based removal, with the violation attached when one
      /// is given.
      /// </summary>
      internal void LogRemoveAssignmentsByItemIDsRejected(
         SecurityViolationException ySVEx,
         Guid[] yItemIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_DELETE_ITEMS);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_DELETE_ITEMS,
            () =>
            {
               return this.RemoveAssignmentsByItemIDsActionText(yItemIDs, () => { return yAssignmentsGetter.Invoke(); });
            }
            , exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }

      /// <summary>
      /// Writes a success entry after assignments were copied from one object to a new one. Only
      /// the newly created assignments are listed, and the old ones are passed as null.
      /// </summary>
      internal void LogCreateAssignmentsForNewItemOfClassSuccess(
         Guid yOldItemID,
         Guid yNewItemID,
         SecurityAssignment[] yNewlyCreatedEntries
         )
      {
         WriteSuccessEntry(SECASM_CREATE_CLONE,
            () =>
            {
               return this.CreateAssignmentsForNewItemOfClassActionText(yOldItemID, yNewItemID, null, yNewlyCreatedEntries);
            });
      }

      /// <summary>
      /// Builds the clone text. The header naming the new and old object is always written, so this
      /// builder never returns an empty string. The created list and the old list are each appended
      /// only when non-empty.
      /// </summary>
      private string CreateAssignmentsForNewItemOfClassActionText(
         Guid yOldItemID,
         Guid yNewItemID,
         SecurityAssignment[] yOldAssignments,
         SecurityAssignment[] yCreatedAssignments)
      {
         StringBuilder SB = new StringBuilder();

         // The header starts without a line break. Each list block first calls AppendLine so that
         // it begins on a new line below the header.
         SB.Append(String.Format("Erstellen neuer Rechtezuweisungen für Objekt {0:D} anhand der für Objekt {1:D} vorhandenen Rechtezuweisungen.", yNewItemID, yOldItemID));
         if (yCreatedAssignments != null && yCreatedAssignments.Length > 0)
         {
            SB.AppendLine();
            SB.AppendLine("Folgende Rechtezuweisungen wurden erzeugt:");
            this.AppendAssignmentsListText(SB, yCreatedAssignments);
         }
         // Reached with a non-empty array only from the Fail and Rejected methods. They pass the
         // old assignments, which are then labelled as those that should have been taken over.
         if (yOldAssignments != null && yOldAssignments.Length > 0)
         {
            SB.AppendLine();
            SB.AppendLine("Folgende Rechtezuweisungen hätten übernommen werden sollen:");
            this.AppendAssignmentsListText(SB, yOldAssignments);
         }
         return SB.ToString();
      }

      /// <summary>
      /// Writes a failure entry for cloning. The old assignments are listed as those that should
      /// have been copied, and no created assignments are listed.
      /// </summary>
      internal void LogCreateAssignmentsForNewItemOfClassFail(
         Guid yOldItemID,
         Guid yNewItemID,
         SecurityAssignment[] yOldEntries
         )
      {
         WriteFailEntry(SECASM_CREATE_CLONE,
            () =>
            {
               return this.CreateAssignmentsForNewItemOfClassActionText(yOldItemID, yNewItemID, yOldEntries, null);
            });
      }

      /// <summary>
      /// Writes a rejected entry for cloning with the same text as the failure entry, plus the
      /// attached violation.
      /// </summary>
      internal void LogCreateAssignmentsForNewItemOfClassRejected(
         SecurityViolationException ySVEx,
         Guid yOldItemID,
         Guid yNewItemID,
         SecurityAssignment[] yOldEntries)
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_CREATE_CLONE);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_CREATE_CLONE,
            () =>
            {
               return this.CreateAssignmentsForNewItemOfClassActionText(yOldItemID, yNewItemID, yOldEntries, null);
            }
            , exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }

      /// <summary>
      /// Writes a success entry for removing all assignments of the given object classes.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesSuccess(
         Guid[] yClassIds,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteSuccessEntry(SECASM_DELETE_CLASSES,
            () =>
            {
               return this.LogRemoveAssignmentsForItemsOfClassesActionText(
                  yClassIds,
                  yAssignmentsGetter
               );
            }
         );
      }

      /// <summary>
      /// Builds the class-removal text. Returns an empty string when yClassIDs is null or empty.
      /// Otherwise it lists the class labels and then the affected assignments, following the same
      /// null-versus-empty rule as the other removal texts.
      /// </summary>
      private string LogRemoveAssignmentsForItemsOfClassesActionText(
         Guid[] yClassIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
      )
      {
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (yClassIDs != null && yClassIDs.Length > 0)
         {
            StringBuilder SB = new StringBuilder();

            List<string> classNameList = new List<string>();

            foreach (Guid classID in yClassIDs)
            {
               String classNameStr = "<none>";
               if (classID != Guid.Empty)
               {
                  SecurityObjectClass soc = SecurityObjectClasses.FindByID(classID);
                  if (soc != null)
                  {
                     classNameStr = soc.Name;
                     if (soc.IsOutstanding)
                        classNameStr += "[OS]";
                  }
                  else
                     classNameStr = "<specific>";
               }
               classNameList.Add(classNameStr);
            }

            // The header word is completed with an extension-method suffix based on the number of
            // labels.
            SB.Append("Entfernen aller Rechtezuweisungen für folgende Objektklasse" + classNameList.Count.PELMETRAMehrzahl_n() + ":\r\n");
            SB.Append(classNameList.PELMETRACommaSpaceSeparated());
            SB.AppendLine();
            if (assignments != null && assignments.Length > 0)
            {
               SB.AppendLine("Folgende Rechtezuweisungen sind betroffen:");
               this.AppendAssignmentsListText(SB, assignments);
            }
            if (assignments != null && assignments.Length == 0)
               SB.AppendLine("Es sind keine Rechtezuweisungen betroffen.");

            return SB.ToString();
         }
         else
            return String.Empty;
      }

      /// <summary>
      /// Writes a plain failure entry for the class-based removal.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesFail(
         Guid[] yClassIds,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteFailEntry(SECASM_DELETE_CLASSES,
            () =>
            {
               return this.LogRemoveAssignmentsForItemsOfClassesActionText(
                  yClassIds,
                  yAssignmentsGetter
               );
            } 
         );
      }

      /// <summary>
      /// Writes a rejected entry for the class-based removal, returning early when entries are
      /// disabled.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesRejected(
         SecurityViolationException ySVEx,
         Guid[] yClassIds,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_DELETE_CLASSES);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_DELETE_CLASSES
            , () =>
            {
               return this.LogRemoveAssignmentsForItemsOfClassesActionText(
                  yClassIds,
                  yAssignmentsGetter
               );
            }
            , exceptionListener
            , null
            , JLogEntrySuccess.Rejected
            , JLogEntrySeverity.SecurityViolation
            );
      }

      /// <summary>
      /// Writes a success entry for removing the assignments of one object class for a set of
      /// identities.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesAndIdentitySuccess(
         Guid yClassId,
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteSuccessEntry(SECASM_DELETE_IDENTITY_AND_CLASS
            , () =>
            {
               return this.RemoveAssignmentsForItemsOfClassesAndIdentityActionText(yClassId, yIdentityIDs, yAssignmentsGetter);
            }
         );
      }

      /// <summary>
      /// Builds the text for removing by class and identities. Returns an empty string when
      /// yIdentityIDs is null or empty, whatever the class ID. A single class label and the
      /// resolved identity names are combined in one header.
      /// </summary>
      private string RemoveAssignmentsForItemsOfClassesAndIdentityActionText(
            Guid yClassID,
            Guid[] yIdentityIDs,
            Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         SecurityAssignment[] assignments = yAssignmentsGetter.Invoke();
         if (yIdentityIDs != null && yIdentityIDs.Length > 0)
         {
            StringBuilder SB = new StringBuilder();

            List<string> identityNameList = new List<string>();

            foreach (Guid id in yIdentityIDs)
            {
               string identityName = id.ToString("D");
               if (_grease != null)
                  identityName = _grease.LookupIdentityDisplayNameAndType(id, identityName);
               identityNameList.Add(identityName);
            }

            String classNameStr = "<none>";
            if (yClassID != Guid.Empty)
            {
               SecurityObjectClass soc = SecurityObjectClasses.FindByID(yClassID);
               if (soc != null)
               {
                  classNameStr = soc.Name;
                  if (soc.IsOutstanding)
                     classNameStr += "[OS]";
               }
               else
                  classNameStr = "<specific>";
            }

            int cnt = yIdentityIDs.Length;
            // This header ends with ":" and no line break, so the identity names follow on the
            // same line. The other removal headers end in "\r\n".
            SB.Append("Entfernen aller Rechtezuweisungen für die Objektklasse " + classNameStr + " und für folgende Identität" + cnt.PELMETRAMehrzahl_en() + ":");
            SB.Append(identityNameList.PELMETRACommaSpaceSeparated());
            SB.AppendLine();
            if (assignments != null && assignments.Length > 0)
            {
               SB.AppendLine("Folgende Rechtezuweisungen sind betroffen:");
               this.AppendAssignmentsListText(SB, assignments);
            }
            if (assignments != null && assignments.Length == 0)
               SB.AppendLine("Es sind keine Rechtezuweisungen betroffen.");

            return SB.ToString();
         }
         else
            return String.Empty;
      }

      /// <summary>
      /// Writes a plain failure entry for removing by class and identities.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesAndIdentityFail(
         Guid yClassId,
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         WriteFailEntry(SECASM_DELETE_IDENTITY_AND_CLASS,
            () =>
            {
               return this.RemoveAssignmentsForItemsOfClassesAndIdentityActionText(yClassId, yIdentityIDs, yAssignmentsGetter);
            } 
         );
      }

      /// <summary>
      /// Writes a rejected entry for removing by class and identities, with the violation attached
      /// when one is given.
      /// </summary>
      internal void LogRemoveAssignmentsForItemsOfClassesAndIdentityRejected(
         SecurityViolationException ySVEx,
         Guid yClassId,
         Guid[] yIdentityIDs,
         Func<SecurityAssignment[]> yAssignmentsGetter
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_DELETE_IDENTITY_AND_CLASS);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_DELETE_IDENTITY_AND_CLASS,
            () =>
            {
               return this.RemoveAssignmentsForItemsOfClassesAndIdentityActionText(yClassId, yIdentityIDs, yAssignmentsGetter);
            }
            , exceptionListener
            , null
            , JLogEntrySuccess.Rejected
            , JLogEntrySeverity.SecurityViolation
            );
      }

      /// <summary>
      /// Writes a success entry for replacing an object's assignments. It passes true so that the
      /// text uses past-tense "were replaced" wording.
      /// </summary>
      internal void LogReplaceAssignmentsForItemSuccess(
         Guid yItemID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         WriteSuccessEntry(SECASM_REPLACE,
            () =>
            {
               return this.ReplaceAssignmentsForItemActionText(
                  yItemID,
                  yItemClassID,
                  true,
                  yReplacedEntries,
                  yAssignments);
            });
      }

      /// <summary>
      /// Builds the replacement text. yErfolg switches between "were replaced or entered" and
      /// "should have been replaced or entered". It is true only from the Success method. The
      /// header is always written, so the result is never empty.
      /// </summary>
      private string ReplaceAssignmentsForItemActionText(
         Guid yItemID,
         Guid yItemClassID,
         bool yErfolg,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yNewAssignments
         )
      {
         StringBuilder SB = new StringBuilder();

         // A non-empty yItemID names the object and ignores the class ID. Only when the item ID is
         // empty is the header phrased for the whole class, using the shared label rule.
         if (yItemID != Guid.Empty)
            SB.Append(String.Format("Ersetzen aller Rechtezuweisungen für das Objekt {0:D} durch andere.", yItemID));
         else
         {
            String classNameStr = "<none>";
            if (yItemClassID != Guid.Empty)
            {
               SecurityObjectClass soc = SecurityObjectClasses.FindByID(yItemClassID);
               if (soc != null)
               {
                  classNameStr = soc.Name;
                  if (soc.IsOutstanding)
                     classNameStr += "[OS]";
               }
               else
                  classNameStr = "<specific>";
            }
            SB.Append("Ersetzen aller Rechtezuweisungen für die Objektklasse " + classNameStr + " durch andere.");
         }
         SB.AppendLine();
         // Null and empty lists are treated alike here. Either one simply omits that block, unlike
         // the identity-and-class variant below.
         if (yReplacedEntries != null && yReplacedEntries.Length > 0)
         {
            if (yErfolg)
               SB.AppendLine("Folgende Rechtezuweisungen wurden ersetzt:");
            else
               SB.AppendLine("Folgende Rechtezuweisungen hätten ersetzt werden sollen:");
            this.AppendAssignmentsListText(SB, yReplacedEntries);
         }
         if (yNewAssignments != null && yNewAssignments.Length > 0)
         {
            if (yErfolg)
               SB.AppendLine("Folgende, neue Rechtezuweisungen wurden eingetragen:");
            else
               SB.AppendLine("Folgende, neue Rechtezuweisungen hätten eingetragen werden sollen:");
            this.AppendAssignmentsListText(SB, yNewAssignments);
         }
         return SB.ToString();
      }

      /// <summary>
      /// Writes a failure entry for the object replacement, with "should have been" wording.
      /// </summary>
      internal void LogReplaceAssignmentsForItemFail(
         Guid yItemID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         WriteFailEntry(SECASM_REPLACE,
            () =>
            {
               return this.ReplaceAssignmentsForItemActionText(
                  yItemID, 
                  yItemClassID,
                  false, 
                  yReplacedEntries, 
                  yAssignments);
            }
         );
      }

      /// <summary>
      /// Writes a rejected entry for the object replacement, with "should have been" wording and
      /// the attached violation.
      /// </summary>
      internal void LogReplaceAssignmentsForItemRejected(
         SecurityViolationException ySVEx,
         Guid yItemID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_REPLACE);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_REPLACE,
            () =>
            {
               return this.ReplaceAssignmentsForItemActionText(
                  yItemID,
                  yItemClassID,
                  false,
                  yReplacedEntries,
                  yAssignments);
            }
            , exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }


      /// <summary>
      /// Writes a success entry for replacing one identity's assignments within one object class.
      /// </summary>
      internal void LogReplaceAssignmentsForIdentityAndOutstandingClassSuccess(
         Guid yIdentityID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         WriteSuccessEntry(SECASM_REPLACE_ID_CLS,
            () =>
            {
               return this.ReplaceAssignmentsForIdentityAndOutstandingClassActionText(
                  yIdentityID,
                  yItemClassID,
                  true,
                  yReplacedEntries,
                  yAssignments);
            });
      }

      /// <summary>
      /// Builds the text for the identity-and-class replacement. Returns an empty string when both
      /// lists are null or empty, and otherwise always writes a header naming the class label and
      /// the resolved identity.
      /// </summary>
      private string ReplaceAssignmentsForIdentityAndOutstandingClassActionText(
         Guid yIdentityID,
         Guid yItemClassID,
         bool yErfolg,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yNewAssignments
         )
      {
         // Example: a null old list and an empty new list return "". An empty old list and one new
         // assignment still produce a full text.
         if (
            (yReplacedEntries == null || yReplacedEntries.Length == 0)
            && (yNewAssignments == null || yNewAssignments.Length == 0))
            return "";

         StringBuilder SB = new StringBuilder();

         String identityNameStr = yIdentityID.ToString("D");
         if (_grease != null)
            identityNameStr = _grease.LookupIdentityDisplayNameAndType(yIdentityID, identityNameStr);

         String classNameStr = "<none>";
         if (yItemClassID != Guid.Empty)
         {
            SecurityObjectClass soc = SecurityObjectClasses.FindByID(yItemClassID);
            if (soc != null)
            {
               classNameStr = soc.Name;
               if (soc.IsOutstanding)
                  classNameStr += "[OS]";
            }
            else
               classNameStr = "<specific>";
         }

         SB.Append("Ersetzen aller Rechtezuweisungen für die Objektklasse " + classNameStr + " für die Identität " + identityNameStr + " durch andere.");
         SB.AppendLine();
         // Null and empty are distinguished here. An empty array writes the "no previous
         // assignments" sentence, while null omits the block entirely.
         if (yReplacedEntries != null)
         {
            if (yReplacedEntries.Length > 0)
            {
               if (yErfolg)
                  SB.AppendLine("Folgende Rechtezuweisungen wurden ersetzt:");
               else
                  SB.AppendLine("Folgende Rechtezuweisungen hätten ersetzt werden sollen:");
               this.AppendAssignmentsListText(SB, yReplacedEntries);
            }
            else
               SB.AppendLine("Es existierten vormals keine Rechtezuweisungen.");
         }
         // Same rule for the new list. An empty array states that nothing is to be stored, and
         // null writes nothing.
         if (yNewAssignments != null)
         {
            if (yNewAssignments.Length > 0)
            {
               if (yErfolg)
                  SB.AppendLine("Folgende, neue Rechtezuweisungen wurden eingetragen:");
               else
                  SB.AppendLine("Folgende, neue Rechtezuweisungen hätten eingetragen werden sollen:");
               this.AppendAssignmentsListText(SB, yNewAssignments);
            }
            else
               SB.AppendLine("Es sollen keine Rechtezuweisungen gespeichert werden.");

         }
         return SB.ToString();
      }

      /// <summary>
      /// Writes a failure entry for the identity-and-class replacement, with "should have been"
      /// wording.
      /// </summary>
      internal void LogReplaceAssignmentsForIdentityAndOutstandingClassFail(
         Guid yIdentityID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         WriteFailEntry(SECASM_REPLACE_ID_CLS,
            () =>
            {
               return this.ReplaceAssignmentsForIdentityAndOutstandingClassActionText(
         yIdentityID,
         yItemClassID,
         false,
         yReplacedEntries,
         yAssignments);
            }
         );
      }

      /// <summary>
      /// Writes a rejected entry for the identity-and-class replacement. It returns early when
      /// entries are disabled and attaches ySVEx when it is non-null.
      /// </summary>
      internal void LogReplaceAssignmentsForIdentityAndOutstandingClassRejected(
         SecurityViolationException ySVEx,
         Guid yIdentityID,
         Guid yItemClassID,
         SecurityAssignment[] yReplacedEntries,
         SecurityAssignment[] yAssignments
         )
      {
         if (!this.ShouldWriteEntries)
            return;

         ExceptionListener exceptionListener = new ExceptionListener(SECASM_REPLACE_ID_CLS);
         if (ySVEx != null)
            exceptionListener.AddExceptionInfo(new ExceptionInfo(ySVEx));

         WriteFailEntry(SECASM_REPLACE_ID_CLS,
            () =>
            {
               return this.ReplaceAssignmentsForIdentityAndOutstandingClassActionText(
                  yIdentityID,
                  yItemClassID,
                  false,
                  yReplacedEntries,
                  yAssignments);
            }
            , exceptionListener, null, JLogEntrySuccess.Rejected, JLogEntrySeverity.SecurityViolation);
      }
   }
}
