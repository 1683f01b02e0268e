/*
 * Writes security-relevant journal entries for user and group administration under the
 * "UsersAndGroups" category. Each operation has an event key constant, a Success and a Fail method
 * sharing that key, and a static formatter for the German message text. The message is handed to
 * the base class's WriteSuccessEntry or WriteFailEntry as a delegate, so the text is built only if
 * and when the base class invokes it. Fail entries also pass along an ExceptionListener.
 */
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.JLog;
using CALNETEC.Environment.Data;
using System;
using System.Text;

namespace CALNETEC.Environment.Admin.Users
{
  class UserAndGroupJLog : SecRelevantJLogLine
  {
    /// <summary>
    /// Shared instance, created by the static initializer below, so callers can log without
    /// creating their own object.
    /// </summary>
    public static UserAndGroupJLog Line { get { return _line; } }
    private static UserAndGroupJLog _line = new UserAndGroupJLog();

    public UserAndGroupJLog() : base("UsersAndGroups")
    { }

    /// <summary>
    /// Event keys are reused by the Success and Fail pair of each operation, so the two differ only
    /// in which base writer receives them.
    /// </summary>
    const string CREATE_USER = "USER_CREATE";
    internal void LogCreateUserFail(UserData yUser, ExceptionListener yListener)
    {
      // The lambda captures yUser, so Name and ID are read when the message is built, not when
      // this method is called.
      this.WriteFailEntry(CREATE_USER, () => MessageCreateUser(yUser), yListener);
    }
    internal void LogCreateUserSuccess(UserData yUser)
    {
      this.WriteSuccessEntry(CREATE_USER, () => MessageCreateUser(yUser));
    }
    private static string MessageCreateUser(UserData yUser)
    {
      return string.Format("Anlegen des Users {0}, ID {1}", yUser.Name, yUser.ID);
    }

    const string CHANGE_PASSWORD_USER = "USER_CHANGE_PASSWORD";
    internal void LogChangeUserPasswordSuccess(Guid yUserID)
    {
      this.WriteSuccessEntry(CHANGE_PASSWORD_USER, () => MessageChangeUserPassword(yUserID));
    }
    private static string MessageChangeUserPassword(Guid yUserID)
    {
      // The "D" format writes the Guid as 32 hex digits in hyphenated groups, without braces.
      return string.Format("Änderung des Passworts des Users ID {0:D}", yUserID);
    }
    internal void LogChangeUserPasswordFail(Guid yUserID, ExceptionListener yListener)
    {
      this.WriteFailEntry(CHANGE_PASSWORD_USER, () => MessageChangeUserPassword(yUserID), yListener);
    }

    const string UPDATE_IDENTITY = "IDENTITY_UPDATE";

    internal void LogChangeIdentitySuccess(SecurityIdentity yIdentity, SecurityIdentity yOldIdentity)
    {
      this.WriteSuccessEntry(UPDATE_IDENTITY, () => MessagChangeIdentity(yIdentity, yOldIdentity));
    }
    internal void LogChangeIdentityFail(SecurityIdentity yIdentity, ExceptionListener yListener)
    {
      // No old identity is passed on failure, so the message lists only current state and never
      // reports name or activation changes.
      this.WriteFailEntry(UPDATE_IDENTITY, () => MessagChangeIdentity(yIdentity, null), yListener);
    }
    /// <summary>
    /// Tries UserData first, then GroupData, then falls back to a generic line; yIdentity must not
    /// be null, because every branch reads its Name and ID.
    /// </summary>
    private static string MessagChangeIdentity(SecurityIdentity yIdentity, SecurityIdentity yOldIdentity)
    {
      {
        var UserIdent = yIdentity as UserData;
        if(UserIdent!=null)
        {
          var X = new StringBuilder();
          var OldUser = yOldIdentity as UserData;
          // Change lines appear only when an old UserData is given; otherwise this block is
          // skipped entirely.
          if(OldUser!=null)
          {
            if(OldUser.Name!=UserIdent.Name)
            {
              X.AppendLine();
              X.Append("Benutzername wurde von \"" + OldUser.Name + "\" auf \"" + UserIdent.Name + "\" geändert!");
            }
            // Only a transition of the UserDeactivated flag produces a line: set then cleared
            // gives "RE-aktiviert", cleared then set gives "DE-aktiviert", and an unchanged flag
            // adds nothing.
            if(OldUser.Properties.HasFlag(UserProperties.UserDeactivated) && !UserIdent.Properties.HasFlag(UserProperties.UserDeactivated))
            {
              X.AppendLine();
              X.Append("Benutzer wurde RE-aktiviert!");
            }
            if(!OldUser.Properties.HasFlag(UserProperties.UserDeactivated) && UserIdent.Properties.HasFlag(UserProperties.UserDeactivated))
            {
              X.AppendLine();
              X.Append("Benutzer wurde DE-aktiviert!");
            }
          }
          {
            // Group memberships are available only on the richer User type; a plain UserData adds
            // no membership section.
            var Obj = UserIdent as User;
            if(Obj!=null)
            {
              var First = true;
              // For memberships A and B, this appends a newline, then "Gruppenmitgliedschaften:A,
              // B"; no name is preceded by a space after the colon. An empty list adds no heading.
              foreach(GroupData Member in Obj.MemberOf)
              {
                if(First)
                {
                  First = false;
                  X.AppendLine();
                  X.Append("Gruppenmitgliedschaften:");
                }
                else X.Append(", ");

                X.Append(Member.Name);
              }
            }
          }
          // X goes directly after the ID, and each of its sections starts with its own newline.
          return string.Format("Änderung der Daten des Users {0} ID {1}{2}", UserIdent.Name, UserIdent.ID, X);
        }
      }
      {
        var GroupIdent = yIdentity as GroupData;
        if(GroupIdent!=null)
        {
          var X = new StringBuilder();
          var OldGroup = yOldIdentity as GroupData;
          // A rename line needs both an old GroupData and a differing name.
          if(OldGroup!=null && OldGroup.Name!=GroupIdent.Name)
          {
            X.AppendLine();
            X.Append("Gruppenname wurde von \"" + OldGroup.Name + "\" auf \"" + GroupIdent.Name + "\" geändert!");
          }
          {
            var Obj = GroupIdent as Group;
            if(Obj!=null)
            {
              var GroupMembers = new StringBuilder();
              foreach(UserData Member in Obj.UsersInGroup)
              {
                // The first AppendLine makes Length nonzero, so the heading is written only once
                // and later members get a separator; members A, B give "\nMitglieder:A, B".
                if(GroupMembers.Length<=0)
                {
                  GroupMembers.AppendLine();
                  GroupMembers.Append("Mitglieder:");
                }
                else GroupMembers.Append(", ");

                GroupMembers.Append(Member.Name);
              }
              // An empty member list leaves GroupMembers empty, so appending it adds neither
              // heading nor newline.
              X.Append(GroupMembers);
              {
                var SubGroups = new StringBuilder();
                // Subgroups follow the same pattern in their own builder, so an empty SubGroupData
                // adds nothing.
                foreach(GroupData Sub in Obj.SubGroupData)
                {
                  if(SubGroups.Length<=0)
                  {
                    SubGroups.AppendLine();
                    SubGroups.Append("Untergruppen:");
                  }
                  else SubGroups.Append(", ");

                  SubGroups.Append(Sub.Name);
                }
                X.Append(SubGroups);
              }
            }
          }
          return string.Format("Änderung der Daten der Gruppe {0} ID {1}{2}", GroupIdent.Name, GroupIdent.ID, X);
        }
      }
      // Reached for identities that are neither UserData nor GroupData, with no detail lines.
      return string.Format("Änderung der Daten der Identität {0} ID {1}", yIdentity.Name, yIdentity.ID);
    }

    const string REMOVE_GROUP = "GROUP_DELETE";
    /// <summary>
    /// The name comes from a getter, so it is resolved only when the message text is built.
    /// </summary>
    internal void LogRemoveGroupSuccess(Guid yGroupID, Func<string> yNameGetter)
    {
      this.WriteSuccessEntry(REMOVE_GROUP, () => MessagRemoveGroup(yGroupID, yNameGetter));
    }
    internal void LogRemoveGroupFail(Guid yGroupID, Func<string> yNameGetter, ExceptionListener yListener)
    {
      this.WriteFailEntry(REMOVE_GROUP, () => MessagRemoveGroup(yGroupID, yNameGetter), yListener);
    }
    private static string MessagRemoveGroup(Guid yGroupID, Func<string> yNameGetter)
    {
      // yNameGetter runs inside the format call; an exception from it propagates from this
      // formatter.
      return string.Format("Die Gruppe {0} ID {1:D} wurde gelöscht.", yNameGetter(), yGroupID);
    }

    const string REMOVE_USER = "USER_DELETE";
    internal void LogRemoveUserSuccess(Guid yUserID, Func<string> yNameGetter)
    {
      this.WriteSuccessEntry(REMOVE_USER, () => MessageRemoveUser(yUserID, yNameGetter));
    }
    internal void LogRemoveUserFail(Guid yUserID, Func<string> yNameGetter, ExceptionListener yListener)
    {
      this.WriteFailEntry(REMOVE_USER, () => MessageRemoveUser(yUserID, yNameGetter), yListener);
    }
    private static string MessageRemoveUser(Guid yUserID, Func<string> yNameGetter)
    {
      return string.Format("Der User {0} ID {1:D} wurde gelöscht.", yNameGetter(), yUserID);
    }

    const string RESET_USER_PASSWORD = "USER_RESET_PASSWORD";
    internal void LogResetUserPasswordSuccess(Guid yUserID)
    {
      this.WriteSuccessEntry(RESET_USER_PASSWORD, () => MessageResetUserPassword(yUserID));
    }
    internal void LogResetUserPasswordFail(Guid yUserID, ExceptionListener yListener)
    {
      this.WriteFailEntry(RESET_USER_PASSWORD, () => MessageResetUserPassword(yUserID), yListener);
    }
    private static string MessageResetUserPassword(Guid yUserID)
    {
      // Unlike the delete and deactivate messages, this one carries only the user's ID, not a
      // name.
      return string.Format("Das Passwort des Users {0:D} wurde zurückgesetzt.", yUserID);
    }

    const string DEACTIVATE_USER = "USER_DEACTIVATE";
    /// <summary>
    /// Same shape as the delete methods: ID plus a deferred name getter, shared by the success and
    /// failure entries.
    /// </summary>
    internal void LogDeactivateUserSuccess(Guid yUserID, Func<string> yNameGetter)
    {
      this.WriteSuccessEntry(DEACTIVATE_USER, () => MessageDeactivateUser(yUserID, yNameGetter));
    }
    internal void LogDeactivateUserFail(Guid yUserID, Func<string> yNameGetter, ExceptionListener yListener)
    {
      this.WriteFailEntry(DEACTIVATE_USER, () => MessageDeactivateUser(yUserID, yNameGetter), yListener);
    }
    private static string MessageDeactivateUser(Guid yUserID, Func<string> yNameGetter)
    {
      return string.Format("Der User {0} ID {1:D} wurde deaktiviert.", yNameGetter(), yUserID);
    }
  }
}
