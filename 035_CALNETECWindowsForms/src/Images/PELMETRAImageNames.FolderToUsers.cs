using System;
using System.Drawing.Imaging;
using System.Linq;

namespace CALNETEC.Windows.Forms.Images
{
    /// <summary>
    /// Class for image names.
    /// </summary>
    public static partial class PELMETRAImageNames
    {
        #region FOLDER
        /// <summary>
        /// FOLDER BLOCK
        /// Class for folder image names.
        /// </summary>
        public partial class FolderImages
        {
            /// <summary>
            /// Gets or sets Info.
            /// </summary>
            public string Info
            {
                // Every getter in this file follows one pattern: the group prefix from GetPrefix
                // followed by a fixed suffix. The suffix text must match the stored image name
                // exactly, so renaming the property is harmless but editing the quoted suffix
                // breaks lookups. The prefix is fetched again on every read, so any change
                // GetPrefix makes for "FOLDER" is picked up without rebuilding this object.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Info"; }
            }
            /// <summary>
            /// Gets or sets Link.
            /// </summary>
            public string Link
            {
                // Link, LinkAdd, LinkRemove and LinkTo share the leading text "Link". Each is
                // still a separate key, because the whole suffix is appended, not a stem.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Link"; }
            }
            /// <summary>
            /// Gets or sets LinkAdd.
            /// </summary>
            public string LinkAdd
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "LinkAdd"; }
            }
            /// <summary>
            /// Gets or sets LinkRemove.
            /// </summary>
            public string LinkRemove
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "LinkRemove"; }
            }
            /// <summary>
            /// Gets or sets LinkTo.
            /// </summary>
            public string LinkTo
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "LinkTo"; }
            }
            /// <summary>
            /// Gets or sets Locked.
            /// </summary>
            public string Locked
            {
                // Locked here is a FOLDER key. The lock images in LockingImages use the "LOCKING"
                // prefix, so the two never resolve to the same name.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Locked"; }
            }
            /// <summary>
            /// Gets or sets Mail.
            /// </summary>
            public string Mail
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Mail"; }
            }
            /// <summary>
            /// Gets or sets Move.
            /// </summary>
            public string Move
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Move"; }
            }
            /// <summary>
            /// Gets or sets MoveInto.
            /// </summary>
            public string MoveInto
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "MoveInto"; }
            }
            /// <summary>
            /// Gets or sets New.
            /// </summary>
            public string New
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "New"; }
            }
            /// <summary>
            /// Gets or sets News.
            /// </summary>
            public string News
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "News"; }
            }
            /// <summary>
            /// Gets or sets Open.
            /// </summary>
            public string Open
            {
                // Open also appears in CalendarImages. The two keys differ only by the prefix
                // passed to GetPrefix, so the group string is what keeps them apart.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Open"; }
            }
            /// <summary>
            /// Gets or sets OpenContactBlue.
            /// </summary>
            public string OpenContactBlue
            {
                // The five OpenContact colour variants differ only in the colour suffix. A colour
                // added here needs its own property with the exact matching suffix; nothing is
                // derived from a colour value.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenContactBlue"; }
            }
            /// <summary>
            /// Gets or sets OpenContactGray.
            /// </summary>
            public string OpenContactGray
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenContactGray"; }
            }
            /// <summary>
            /// Gets or sets OpenContactGreen.
            /// </summary>
            public string OpenContactGreen
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenContactGreen"; }
            }
            /// <summary>
            /// Gets or sets OpenContactOrange.
            /// </summary>
            public string OpenContactOrange
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenContactOrange"; }
            }
            /// <summary>
            /// Gets or sets OpenContactRed.
            /// </summary>
            public string OpenContactRed
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenContactRed"; }
            }
            /// <summary>
            /// Gets or sets OpenFolder.
            /// </summary>
            public string OpenFolder
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenFolder"; }
            }
            /// <summary>
            /// Gets or sets OpenDocument.
            /// </summary>
            public string OpenDocument
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenDocument"; }
            }
            /// <summary>
            /// Gets or sets OpenNewForm.
            /// </summary>
            public string OpenNewForm
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OpenNewForm"; }
            }
            /// <summary>
            /// Gets or sets Out.
            /// </summary>
            public string Out
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Out"; }
            }
            /// <summary>
            /// Gets or sets OutBox.
            /// </summary>
            public string OutBox
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "OutBox"; }
            }
            /// <summary>
            /// Gets or sets Paste.
            /// </summary>
            public string Paste
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Paste"; }
            }
            /// <summary>
            /// Gets or sets Properties.
            /// </summary>
            public string Properties
            {
                // Properties also exists in UsersImages. The differing group prefix is what keeps
                // the two keys distinct.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Properties"; }
            }
            /// <summary>
            /// Gets or sets Public.
            /// </summary>
            public string Public
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Public"; }
            }
            /// <summary>
            /// Gets or sets Publish.
            /// </summary>
            public string Publish
            {
                // Publish also exists in CalendarImages under the "CALENDAR" prefix.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Publish"; }
            }
            /// <summary>
            /// Gets or sets QuickAccess.
            /// </summary>
            public string QuickAccess
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "QuickAccess"; }
            }
            /// <summary>
            /// Gets or sets Recent.
            /// </summary>
            public string Recent
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Recent"; }
            }
            /// <summary>
            /// Gets or sets RecentNew.
            /// </summary>
            public string RecentNew
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "RecentNew"; }
            }
            /// <summary>
            /// Gets or sets RecentOpen.
            /// </summary>
            public string RecentOpen
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "RecentOpen"; }
            }
            /// <summary>
            /// Gets or sets Refresh.
            /// </summary>
            public string Refresh
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Refresh"; }
            }
            /// <summary>
            /// Gets or sets Rename.
            /// </summary>
            public string Rename
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Rename"; }
            }
            /// <summary>
            /// Gets or sets Rules.
            /// </summary>
            public string Rules
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Rules"; }
            }
            /// <summary>
            /// Gets or sets RulesWarnings.
            /// </summary>
            public string RulesWarnings
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "RulesWarnings"; }
            }
            /// <summary>
            /// Gets or sets Search.
            /// </summary>
            public string Search
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Search"; }
            }
            /// <summary>
            /// Gets or sets Searches.
            /// </summary>
            public string Searches
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Searches"; }
            }
            /// <summary>
            /// Gets or sets Sent.
            /// </summary>
            public string Sent
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Sent"; }
            }
            /// <summary>
            /// Gets or sets Small.
            /// </summary>
            public string Small
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Small"; }
            }
            /// <summary>
            /// Gets or sets Spyglass.
            /// </summary>
            public string Spyglass
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Spyglass"; }
            }
            /// <summary>
            /// Gets or sets Statistik.
            /// </summary>
            public string Statistik
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Statistik"; }
            }
            /// <summary>
            /// Gets or sets Template.
            /// </summary>
            public string Template
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Template"; }
            }
            /// <summary>
            /// Gets or sets Up.
            /// </summary>
            public string Up
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Up"; }
            }
            /// <summary>
            /// Gets or sets ValidationNOk.
            /// </summary>
            public string ValidationNOk
            {
                // The suffixes "ValidationNOk" and "ValidationOK" differ in letter case after
                // "Validation". Whether they can collide depends on how the consuming image store
                // compares names, which is not shown here.
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "ValidationNOk"; }
            }
            /// <summary>
            /// Gets or sets ValidationOK.
            /// </summary>
            public string ValidationOK
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "ValidationOK"; }
            }
            /// <summary>
            /// Gets or sets Warning.
            /// </summary>
            public string Warning
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Warning"; }
            }
            /// <summary>
            /// Gets or sets WatchedFolder.
            /// </summary>
            public string WatchedFolder
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "WatchedFolder"; }
            }
            /// <summary>
            /// Gets or sets Wizard.
            /// </summary>
            public string Wizard
            {
                get { return PELMETRAImageNames.GetPrefix("FOLDER") + "Wizard"; }
            }


        }
        #endregion

        #region CHECKBOX
        /// <summary>
        /// CHECKBOX BLOCK
        /// Class for checkbox image names.
        /// </summary>
        public class CheckBoxImages
        {
            /// <summary>
            /// Gets or sets Checked.
            /// </summary>
            public string Checked
            {
                // The "CHECKBOX" prefix is applied to every state image in this class, so all
                // checkbox, radio and toggle keys share one group.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "Checked"; }
            }
            /// <summary>
            /// Gets or sets CheckedRo.
            /// </summary>
            public string CheckedRo
            {
                // The "Ro" suffix variants are separate keys. Each state needs its own entry, and
                // none is built by appending "Ro" at run time.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckedRo"; }
            }
            /// <summary>
            /// Gets or sets CheckedBold.
            /// </summary>
            public string CheckedBold
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckedBold"; }
            }
            /// <summary>
            /// Gets or sets CheckedRoBold.
            /// </summary>
            public string CheckedRoBold
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckedRoBold"; }
            }
            /// <summary>
            /// Gets or sets Indeterminate.
            /// </summary>
            public string Indeterminate
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "Indeterminate"; }
            }
            /// <summary>
            /// Gets or sets IndeterminateRo.
            /// </summary>
            public string IndeterminateRo
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "IndeterminateRo"; }
            }

            /// <summary>
            /// Gets or sets RadioOff.
            /// </summary>
            public string RadioOff
            {
                // RadioOff, RadioOn and RadioOnRo are distinct from the RadioButton entries below.
                // Both sets exist side by side, and there is no RadioOffRo key in this set.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioOff"; }
            }
            /// <summary>
            /// Gets or sets RadioOn.
            /// </summary>
            public string RadioOn
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioOn"; }
            }
            /// <summary>
            /// Gets or sets RadioOnRo.
            /// </summary>
            public string RadioOnRo
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioOnRo"; }
            }

            /// <summary>
            /// Gets or sets RadioButtonOff.
            /// </summary>
            public string RadioButtonOff
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioButtonOff"; }
            }
            /// <summary>
            /// Gets or sets RadioButtonOffRO.
            /// </summary>
            public string RadioButtonOffRO
            {
                // The suffix here ends in upper-case "RO", unlike the "Ro" used by the checkbox
                // and toggle entries. The string must be kept exactly as the stored name spells
                // it.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioButtonOffRO"; }
            }
            /// <summary>
            /// Gets or sets RadioButtonOn.
            /// </summary>
            public string RadioButtonOn
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioButtonOn"; }
            }
            /// <summary>
            /// Gets or sets RadioButtonOnRO.
            /// </summary>
            public string RadioButtonOnRO
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "RadioButtonOnRO"; }
            }
            /// <summary>
            /// Gets or sets ToggleOff.
            /// </summary>
            public string ToggleOff
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "ToggleOff"; }
            }
            /// <summary>
            /// Gets or sets ToggleOffRo.
            /// </summary>
            public string ToggleOffRo
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "ToggleOffRo"; }
            }
            /// <summary>
            /// Gets or sets ToggleOnWhite.
            /// </summary>
            public string ToggleOnWhite
            {
                // Toggle-on has two colour keys, White and Blue, plus a read-only key. There is no
                // plain ToggleOn entry.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "ToggleOnWhite"; }
            }
            /// <summary>
            /// Gets or sets ToggleOnBlue.
            /// </summary>
            public string ToggleOnBlue
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "ToggleOnBlue"; }
            }
            /// <summary>
            /// Gets or sets ToggleOnRo.
            /// </summary>
            public string ToggleOnRo
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "ToggleOnRo"; }
            }
            /// <summary>
            /// Gets or sets Unchecked.
            /// </summary>
            public string Unchecked
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "Unchecked"; }
            }
            /// <summary>
            /// Gets or sets UncheckedRo.
            /// </summary>
            public string UncheckedRo
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "UncheckedRo"; }
            }
            /// <summary>
            /// Gets or sets CheckNoSaveNoPrint.
            /// </summary>
            public string CheckNoSaveNoPrint
            {
                // The four Check*Save*Print entries cover every combination of the two flags:
                // NoSave/NoPrint, NoSave/Print, Save/NoPrint and Save/Print.
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckNoSaveNoPrint"; }
            }
            /// <summary>
            /// Gets or sets CheckNoSavePrint.
            /// </summary>
            public string CheckNoSavePrint
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckNoSavePrint"; }
            }
            /// <summary>
            /// Gets or sets CheckSaveNoPrint.
            /// </summary>
            public string CheckSaveNoPrint
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckSaveNoPrint"; }
            }
            /// <summary>
            /// Gets or sets CheckSavePrint.
            /// </summary>
            public string CheckSavePrint
            {
                get { return PELMETRAImageNames.GetPrefix("CHECKBOX") + "CheckSavePrint"; }
            }

        }
        #endregion

        #region LOCKING
        /// <summary>
        /// LOCKING BLOCK
        /// Class for locking image names.
        /// </summary>
        public class LockingImages
        {
            /// <summary>
            /// Gets or sets MultiUser.
            /// </summary>
            public string MultiUser
            {
                // All lock-related keys use the "LOCKING" prefix, so names such as Delete and
                // Comment do not clash with the same suffixes in other groups.
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "MultiUser"; }
            }
            /// <summary>
            /// Gets or sets License.
            /// </summary>
            public string License
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "License"; }
            }
            /// <summary>
            /// Gets or sets Add.
            /// </summary>
            public string Add
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Add"; }
            }
            /// <summary>
            /// Gets or sets Comment.
            /// </summary>
            public string Comment
            {
                // Comment also exists in OfficeImages. The prefix is the only difference between
                // the two keys.
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Comment"; }
            }
            /// <summary>
            /// Gets or sets Delete.
            /// </summary>
            public string Delete
            {
                // Delete appears in LockingImages, CalendarImages and UsersImages. The three keys
                // are told apart only by their group prefix.
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Delete"; }
            }
            /// <summary>
            /// Gets or sets Edit.
            /// </summary>
            public string Edit
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Edit"; }
            }
            /// <summary>
            /// Gets or sets Error.
            /// </summary>
            public string Error
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Error"; }
            }
            /// <summary>
            /// Gets or sets Failed.
            /// </summary>
            public string Failed
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Failed"; }
            }
            /// <summary>
            /// Gets or sets Glasses.
            /// </summary>
            public string Glasses
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Glasses"; }
            }
            /// <summary>
            /// Gets or sets GoTo.
            /// </summary>
            public string GoTo
            {
                // GoTo also exists in CalendarImages under the "CALENDAR" prefix.
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "GoTo"; }
            }
            /// <summary>
            /// Gets or sets Lock.
            /// </summary>
            public string Lock
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Lock"; }
            }
            /// <summary>
            /// Gets or sets LockKey.
            /// </summary>
            public string LockKey
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "LockKey"; }
            }
            /// <summary>
            /// Gets or sets Lookup.
            /// </summary>
            public string Lookup
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Lookup"; }
            }
            /// <summary>
            /// Gets or sets Standard.
            /// </summary>
            public string Standard
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Standard"; }
            }
            /// <summary>
            /// Gets or sets LockPlusBlue.
            /// </summary>
            public string LockPlusBlue
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "LockPlusBlue"; }
            }

            /// <summary>
            /// Gets or sets LockSmall.
            /// </summary>
            public string LockSmall
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "LockSmall"; }
            }
            /// <summary>
            /// Gets or sets UnLock.
            /// </summary>
            public string UnLock
            {
                // The capitalised "UnLock" spelling is part of the key and must match the stored
                // name.
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "UnLock"; }
            }
            /// <summary>
            /// Gets or sets UnLockSmall.
            /// </summary>
            public string UnLockSmall
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "UnLockSmall"; }
            }
            /// <summary>
            /// Gets or sets PasswordAdd.
            /// </summary>
            public string PasswordAdd
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "PasswordAdd"; }
            }
            /// <summary>
            /// Gets or sets PasswordNew.
            /// </summary>
            public string PasswordNew
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "PasswordNew"; }
            }
            /// <summary>
            /// Gets or sets Password.
            /// </summary>
            public string Password
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "Password"; }
            }
            /// <summary>
            /// Gets or sets PasswordRight.
            /// </summary>
            public string PasswordRight
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "PasswordRight"; }
            }
            /// <summary>
            /// Gets or sets PasswordOK.
            /// </summary>
            public string PasswordOK
            {
                get { return PELMETRAImageNames.GetPrefix("LOCKING") + "PasswordOK"; }
            }
        }
        #endregion

        #region OFFICE
        /// <summary>
        /// OFFICE BLOCK
        /// Class for office image names.
        /// </summary>
        public class OfficeImages
        {
            /// <summary>
            /// Gets or sets AddAttachment.
            /// </summary>
            public string AddAttachment
            {
                // Office keys all use the "OFFICE" prefix, including mail-related ones. EMail
                // therefore differs from UsersImages.EMail, which uses the "USERS" prefix.
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AddAttachment"; }
            }
            /// <summary>
            /// Gets or sets AddComment.
            /// </summary>
            public string AddComment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AddComment"; }
            }
            /// <summary>
            /// Gets or sets AddContact.
            /// </summary>
            public string AddContact
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AddContact"; }
            }
            /// <summary>
            /// Gets or sets AddEMail.
            /// </summary>
            public string AddEMail
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AddEMail"; }
            }
            /// <summary>
            /// Gets or sets Attachment.
            /// </summary>
            public string Attachment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Attachment"; }
            }
            /// <summary>
            /// Gets or sets AttachmentCheck.
            /// </summary>
            public string AttachmentCheck
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AttachmentCheck"; }
            }
            /// <summary>
            /// Gets or sets AttachmentOk.
            /// </summary>
            public string AttachmentOk
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "AttachmentOk"; }
            }
            /// <summary>
            /// Gets or sets Bcc.
            /// </summary>
            public string Bcc
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Bcc"; }
            }
            /// <summary>
            /// Gets or sets BodyHTML.
            /// </summary>
            public string BodyHTML
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "BodyHTML"; }
            }
            /// <summary>
            /// Gets or sets BodyRTF.
            /// </summary>
            public string BodyRTF
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "BodyRTF"; }
            }
            /// <summary>
            /// Gets or sets BodyText.
            /// </summary>
            public string BodyText
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "BodyText"; }
            }
            /// <summary>
            /// Gets or sets Chat.
            /// </summary>
            public string Chat
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Chat"; }
            }
            /// <summary>
            /// Gets or sets Comment.
            /// </summary>
            public string Comment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Comment"; }
            }
            /// <summary>
            /// Gets or sets Contact.
            /// </summary>
            public string Contact
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Contact"; }
            }
            /// <summary>
            /// Gets or sets CreateEMail.
            /// </summary>
            public string CreateEMail
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "CreateEMail"; }
            }
            /// <summary>
            /// Gets or sets EMail.
            /// </summary>
            public string EMail
            {
                // EMail also exists in UsersImages. The two keys are separated by the prefix.
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMail"; }
            }
            /// <summary>
            /// Gets or sets EMailAttachment.
            /// </summary>
            public string EMailAttachment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailAttachment"; }
            }
            /// <summary>
            /// Gets or sets EMailChat.
            /// </summary>
            public string EMailChat
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailChat"; }
            }
            /// <summary>
            /// Gets or sets EMailFolder.
            /// </summary>
            public string EMailFolder
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailFolder"; }
            }
            /// <summary>
            /// Gets or sets EMailFolderIn.
            /// </summary>
            public string EMailFolderIn
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailFolderIn"; }
            }
            /// <summary>
            /// Gets or sets EMailFolderOut.
            /// </summary>
            public string EMailFolderOut
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailFolderOut"; }
            }
            /// <summary>
            /// Gets or sets EMailIn.
            /// </summary>
            public string EMailIn
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailIn"; }
            }
            /// <summary>
            /// Gets or sets EMailOpened.
            /// </summary>
            public string EMailOpened
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailOpened"; }
            }
            /// <summary>
            /// Gets or sets EMailOut.
            /// </summary>
            public string EMailOut
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailOut"; }
            }
            /// <summary>
            /// Gets or sets EMailsIn.
            /// </summary>
            public string EMailsIn
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailsIn"; }
            }
            /// <summary>
            /// Gets or sets EMailSettings.
            /// </summary>
            public string EMailSettings
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "EMailSettings"; }
            }
            /// <summary>
            /// Gets or sets Memo.
            /// </summary>
            public string Memo
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Memo"; }
            }
            /// <summary>
            /// Gets or sets MemoSave.
            /// </summary>
            public string MemoSave
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "MemoSave"; }
            }
            /// <summary>
            /// Gets or sets NewAttachment.
            /// </summary>
            public string NewAttachment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "NewAttachment"; }
            }
            /// <summary>
            /// Gets or sets NewComment.
            /// </summary>
            public string NewComment
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "NewComment"; }
            }
            /// <summary>
            /// Gets or sets NewMemo.
            /// </summary>
            public string NewMemo
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "NewMemo"; }
            }
            /// <summary>
            /// Gets or sets NewEMail.
            /// </summary>
            public string NewEMail
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "NewEMail"; }
            }
            /// <summary>
            /// Gets or sets Outlook2013.
            /// </summary>
            public string Outlook2013
            {
                // Version numbers such as 2013 or 2003 are literal parts of the suffix. They are
                // not computed, so each variant has its own property.
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Outlook2013"; }
            }
            /// <summary>
            /// Gets or sets OutlookCreate.
            /// </summary>
            public string OutlookCreate
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "OutlookCreate"; }
            }
            /// <summary>
            /// Gets or sets Send.
            /// </summary>
            public string Send
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Send"; }
            }
            /// <summary>
            /// Gets or sets SendAll.
            /// </summary>
            public string SendAll
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "SendAll"; }
            }
            /// <summary>
            /// Gets or sets Signature.
            /// </summary>
            public string Signature
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Signature"; }
            }
            /// <summary>
            /// Gets or sets Word2003.
            /// </summary>
            public string Word2003
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Word2003"; }
            }
            /// <summary>
            /// Gets or sets Word2013.
            /// </summary>
            public string Word2013
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "Word2013"; }
            }
            /// <summary>
            /// Gets or sets WordApp.
            /// </summary>
            public string WordApp
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "WordApp"; }
            }
            /// <summary>
            /// Gets or sets WordCreate.
            /// </summary>
            public string WordCreate
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "WordCreate"; }
            }
            /// <summary>
            /// Gets or sets XPS.
            /// </summary>
            public string XPS
            {
                get { return PELMETRAImageNames.GetPrefix("OFFICE") + "XPS"; }
            }
        }
        #endregion

        #region CALENDAR
        /// <summary>
        /// CALENDAR BLOCK
        /// Class for calendar image names.
        /// </summary>
        public class CalendarImages
        {
            /// <summary>
            /// Gets or sets Calendar.
            /// </summary>
            public string Calendar
            {
                // Calendar keys use the "CALENDAR" prefix, with the single exception of Time,
                // which uses "COMMON".
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Calendar"; }
            }
            /// <summary>
            /// Gets or sets CalendarTodo.
            /// </summary>
            public string CalendarTodo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "CalendarTodo"; }
            }
            /// <summary>
            /// Gets or sets CalendarTodoEmpty.
            /// </summary>
            public string CalendarTodoEmpty
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "CalendarTodoEmpty"; }
            }
            /// <summary>
            /// Gets or sets CallBack.
            /// </summary>
            public string CallBack
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "CallBack"; }
            }
            /// <summary>
            /// Gets or sets Conference.
            /// </summary>
            public string Conference
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Conference"; }
            }
            /// <summary>
            /// Gets or sets Confirm.
            /// </summary>
            public string Confirm
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Confirm"; }
            }
            /// <summary>
            /// Gets or sets Court.
            /// </summary>
            public string Court
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Court"; }
            }
            /// <summary>
            /// Gets or sets DateRange.
            /// </summary>
            public string DateRange
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DateRange"; }
            }
            /// <summary>
            /// Gets or sets DateSmall.
            /// </summary>
            public string DateSmall
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DateSmall"; }
            }
            /// <summary>
            /// Gets or sets DateTime.
            /// </summary>
            public string DateTime
            {
                // This property is named DateTime and hides System.DateTime inside this class.
                // Code added to CalendarImages that needs the framework type must qualify it as
                // System.DateTime.
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DateTime"; }
            }
            /// <summary>
            /// Gets or sets DeadLineCalc.
            /// </summary>
            public string DeadLineCalc
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineCalc"; }
            }
            /// <summary>
            /// Gets or sets DeadLineCancel.
            /// </summary>
            public string DeadLineCancel
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineCancel"; }
            }
            /// <summary>
            /// Gets or sets DeadLineYellow.
            /// </summary>
            public string DeadLineYellow
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineYellow"; }
            }
            /// <summary>
            /// Gets or sets DeadLineBlue.
            /// </summary>
            public string DeadLineBlue
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineBlue"; }
            }
            /// <summary>
            /// Gets or sets DeadLineGray.
            /// </summary>
            public string DeadLineGray
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineGray"; }
            }
            /// <summary>
            /// Gets or sets DeadLineGreen.
            /// </summary>
            public string DeadLineGreen
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineGreen"; }
            }
            /// <summary>
            /// Gets or sets DeadLineRed.
            /// </summary>
            public string DeadLineRed
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineRed"; }
            }
            /// <summary>
            /// Gets or sets DeadLineSuspend.
            /// </summary>
            public string DeadLineSuspend
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "DeadLineSuspend"; }
            }
            /// <summary>
            /// Gets or sets Delete.
            /// </summary>
            public string Delete
            {
                // This Delete key has the "CALENDAR" prefix, making it distinct from the Delete
                // keys in LockingImages and UsersImages.
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Delete"; }
            }
            /// <summary>
            /// Gets or sets Folder.
            /// </summary>
            public string Folder
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Folder"; }
            }
            /// <summary>
            /// Gets or sets FinishedOff.
            /// </summary>
            public string FinishedOff
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "FinishedOff"; }
            }
            /// <summary>
            /// Gets or sets FinishedOn.
            /// </summary>
            public string FinishedOn
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "FinishedOn"; }
            }
            /// <summary>
            /// Gets or sets GoTo.
            /// </summary>
            public string GoTo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "GoTo"; }
            }
            /// <summary>
            /// Gets or sets HolydayAT.
            /// </summary>
            public string HolydayAT
            {
                // The spelling "HolydayAT" is the key as stored. Correcting it here alone would
                // stop the lookup from matching.
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "HolydayAT"; }
            }
            /// <summary>
            /// Gets or sets Import.
            /// </summary>
            public string Import
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Import"; }
            }
            /// <summary>
            /// Gets or sets Items.
            /// </summary>
            public string Items
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Items"; }
            }
            /// <summary>
            /// Gets or sets LookupToDo.
            /// </summary>
            public string LookupToDo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "LookupToDo"; }
            }
            /// <summary>
            /// Gets or sets Meeting.
            /// </summary>
            public string Meeting
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Meeting"; }
            }
            /// <summary>
            /// Gets or sets MoveNext.
            /// </summary>
            public string MoveNext
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "MoveNext"; }
            }
            /// <summary>
            /// Gets or sets MovePrevious.
            /// </summary>
            public string MovePrevious
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "MovePrevious"; }
            }
            /// <summary>
            /// Gets or sets MyCalendar.
            /// </summary>
            public string MyCalendar
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "MyCalendar"; }
            }
            /// <summary>
            /// Gets or sets MyTeamCalendar.
            /// </summary>
            public string MyTeamCalendar
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "MyTeamCalendar"; }
            }
            /// <summary>
            /// Gets or sets NewItem.
            /// </summary>
            public string NewItem
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "NewItem"; }
            }
            /// <summary>
            /// Gets or sets NewToDo.
            /// </summary>
            public string NewToDo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "NewToDo"; }
            }
            /// <summary>
            /// Gets or sets NewDeadLineGreen.
            /// </summary>
            public string NewDeadLineGreen
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "NewDeadLineGreen"; }
            }
            /// <summary>
            /// Gets or sets NewDeadLineRed.
            /// </summary>
            public string NewDeadLineRed
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "NewDeadLineRed"; }
            }
            /// <summary>
            /// Gets or sets NextSeven.
            /// </summary>
            public string NextSeven
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "NextSeven"; }
            }
            /// <summary>
            /// Gets or sets Open.
            /// </summary>
            public string Open
            {
                // This Open key has the "CALENDAR" prefix, so it is a different key from
                // FolderImages.Open.
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Open"; }
            }
            /// <summary>
            /// Gets or sets Publish.
            /// </summary>
            public string Publish
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Publish"; }
            }
            /// <summary>
            /// Gets or sets Reminder.
            /// </summary>
            public string Reminder
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Reminder"; }
            }
            /// <summary>
            /// Gets or sets ReminderActive.
            /// </summary>
            public string ReminderActive
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ReminderActive"; }
            }
            /// <summary>
            /// Gets or sets ReminderIdle.
            /// </summary>
            public string ReminderIdle
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ReminderIdle"; }
            }
            /// <summary>
            /// Gets or sets ReminderStopped.
            /// </summary>
            public string ReminderStopped
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ReminderStopped"; }
            }
            /// <summary>
            /// Gets or sets ReminderProperties.
            /// </summary>
            public string ReminderProperties
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ReminderProperties"; }
            }
            /// <summary>
            /// Gets or sets Scheduler.
            /// </summary>
            public string Scheduler
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Scheduler"; }
            }
            /// <summary>
            /// Gets or sets Series.
            /// </summary>
            public string Series
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Series"; }
            }
            /// <summary>
            /// Gets or sets SkipSeries.
            /// </summary>
            public string SkipSeries
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SkipSeries"; }
            }
            /// <summary>
            /// Gets or sets SmallDeadLine.
            /// </summary>
            public string SmallDeadLine
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallDeadLine"; }
            }
            /// <summary>
            /// Gets or sets SmallDeadLineGray.
            /// </summary>
            public string SmallDeadLineGray
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallDeadLineGray"; }
            }
            /// <summary>
            /// Gets or sets SmallDeadLineGreen.
            /// </summary>
            public string SmallDeadLineGreen
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallDeadLineGreen"; }
            }
            /// <summary>
            /// Gets or sets SmallDeadLineYellow.
            /// </summary>
            public string SmallDeadLineYellow
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallDeadLineYellow"; }
            }
            /// <summary>
            /// Gets or sets SmallTodo.
            /// </summary>
            public string SmallTodo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallTodo"; }
            }
            /// <summary>
            /// Gets or sets SmallTodoEmpty.
            /// </summary>
            public string SmallTodoEmpty
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SmallTodoEmpty"; }
            }
            /// <summary>
            /// Gets or sets SortDown.
            /// </summary>
            public string SortDown
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SortDown"; }
            }
            /// <summary>
            /// Gets or sets SortUp.
            /// </summary>
            public string SortUp
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "SortUp"; }
            }
            /// <summary>
            /// Gets or sets TaskReminder.
            /// </summary>
            public string TaskReminder
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TaskReminder"; }
            }
            /// <summary>
            /// Gets or sets Time.
            /// </summary>
            public string Time
            {
                // Unlike every other entry in this class, Time is built with the "COMMON" group
                // prefix rather than "CALENDAR". The name it returns therefore depends on whatever
                // GetPrefix yields for "COMMON". Changing the group here changes which image key
                // screens receive for Time.
                get { return PELMETRAImageNames.GetPrefix("COMMON") + "Time"; }
            }
            /// <summary>
            /// Gets or sets Today.
            /// </summary>
            public string Today
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Today"; }
            }
            /// <summary>
            /// Gets or sets Todo.
            /// </summary>
            public string Todo
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "Todo"; }
            }
            /// <summary>
            /// Gets or sets TodoActive.
            /// </summary>
            public string TodoActive
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoActive"; }
            }
            /// <summary>
            /// Gets or sets TodoAssign.
            /// </summary>
            public string TodoAssign
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoAssign"; }
            }
            /// <summary>
            /// Gets or sets TodoEmpty.
            /// </summary>
            public string TodoEmpty
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoEmpty"; }
            }
            /// <summary>
            /// Gets or sets TodoFor.
            /// </summary>
            public string TodoFor
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoFor"; }
            }
            /// <summary>
            /// Gets or sets TodoReminder.
            /// </summary>
            public string TodoReminder
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoReminder"; }
            }
            /// <summary>
            /// Gets or sets TodoRemove.
            /// </summary>
            public string TodoRemove
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoRemove"; }
            }
            /// <summary>
            /// Gets or sets TodoStop.
            /// </summary>
            public string TodoStop
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "TodoStop"; }
            }
            /// <summary>
            /// Gets or sets ViewDay.
            /// </summary>
            public string ViewDay
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ViewDay"; }
            }
            /// <summary>
            /// Gets or sets ViewMonth.
            /// </summary>
            public string ViewMonth
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ViewMonth"; }
            }
            /// <summary>
            /// Gets or sets ViewWeek.
            /// </summary>
            public string ViewWeek
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ViewWeek"; }
            }
            /// <summary>
            /// Gets or sets ViewWork.
            /// </summary>
            public string ViewWork
            {
                get { return PELMETRAImageNames.GetPrefix("CALENDAR") + "ViewWork"; }
            }

        }
        #endregion

        #region FILTER
        /// <summary>
        /// FILTER BLOCK
        /// Class for filter and contact image names.
        /// </summary>
        public class FilterImages
        {
            /// <summary>
            /// Gets or sets ContactBlue.
            /// </summary>
            public string ContactBlue
            {
                // The contact colour keys here are separate from FolderImages.OpenContact*. They
                // carry the "FILTER" prefix and have no "Open" in the suffix.
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "ContactBlue"; }
            }
            /// <summary>
            /// Gets or sets ContactGreen.
            /// </summary>
            public string ContactGreen
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "ContactGreen"; }
            }
            /// <summary>
            /// Gets or sets ContactGray.
            /// </summary>
            public string ContactGray
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "ContactGray"; }
            }
            /// <summary>
            /// Gets or sets ContactOrange.
            /// </summary>
            public string ContactOrange
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "ContactOrange"; }
            }
            /// <summary>
            /// Gets or sets ContactRed.
            /// </summary>
            public string ContactRed
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "ContactRed"; }
            }

            /// <summary>
            /// Gets or sets Filter.
            /// </summary>
            public string Filter
            {
                // Filter repeats the word "Filter" that may already appear in the prefix. The
                // suffix is still required as written for the key to match.
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "Filter"; }
            }
            /// <summary>
            /// Gets or sets FilterAdd.
            /// </summary>
            public string FilterAdd
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterAdd"; }
            }
            /// <summary>
            /// Gets or sets FilterApply.
            /// </summary>
            public string FilterApply
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterApply"; }
            }
            /// <summary>
            /// Gets or sets FilterDelete.
            /// </summary>
            public string FilterDelete
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterDelete"; }
            }
            /// <summary>
            /// Gets or sets FilterExtend.
            /// </summary>
            public string FilterExtend
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterExtend"; }
            }
            /// <summary>
            /// Gets or sets FilterFolder.
            /// </summary>
            public string FilterFolder
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterFolder"; }
            }
            /// <summary>
            /// Gets or sets FilterInfo.
            /// </summary>
            public string FilterInfo
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterInfo"; }
            }
            /// <summary>
            /// Gets or sets FilterRefresh.
            /// </summary>
            public string FilterRefresh
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterRefresh"; }
            }
            /// <summary>
            /// Gets or sets FilterResetDefault.
            /// </summary>
            public string FilterResetDefault
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterResetDefault"; }
            }
            /// <summary>
            /// Gets or sets FilterSetDefault.
            /// </summary>
            public string FilterSetDefault
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterSetDefault"; }
            }
            /// <summary>
            /// Gets or sets FilterSmall.
            /// </summary>
            public string FilterSmall
            {
                get { return PELMETRAImageNames.GetPrefix("FILTER") + "FilterSmall"; }
            }

        }
        #endregion

        #region USERS
        /// <summary>
        /// USERS BLOCK
        /// Class for user image names.
        /// </summary>
        public class UsersImages
        {
            /// <summary>
            /// Gets or sets AddMembers.
            /// </summary>
            public string AddMembers
            {
                // User keys all take the "USERS" prefix, so EMail, Delete and Properties here
                // never coincide with the same suffixes in other groups.
                get { return PELMETRAImageNames.GetPrefix("USERS") + "AddMembers"; }
            }
            /// <summary>
            /// Gets or sets AddUser.
            /// </summary>
            public string AddUser
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "AddUser"; }
            }
            /// <summary>
            /// Gets or sets Administrator.
            /// </summary>
            public string Administrator
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Administrator"; }
            }
            /// <summary>
            /// Gets or sets Connected.
            /// </summary>
            public string Connected
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Connected"; }
            }
            /// <summary>
            /// Gets or sets Disconnected.
            /// </summary>
            public string Disconnected
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Disconnected"; }
            }
            /// <summary>
            /// Gets or sets Delete.
            /// </summary>
            public string Delete
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Delete"; }
            }
            /// <summary>
            /// Gets or sets Draft.
            /// </summary>
            public string Draft
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Draft"; }
            }
            /// <summary>
            /// Gets or sets EMail.
            /// </summary>
            public string EMail
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "EMail"; }
            }
            /// <summary>
            /// Gets or sets GroupAccount.
            /// </summary>
            public string GroupAccount
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "GroupAccount"; }
            }
            /// <summary>
            /// Gets or sets GroupThree.
            /// </summary>
            public string GroupThree
            {
                // GroupThree and GroupTwo are literal suffixes, not counts that are computed
                // anywhere.
                get { return PELMETRAImageNames.GetPrefix("USERS") + "GroupThree"; }
            }
            /// <summary>
            /// Gets or sets GroupTwo.
            /// </summary>
            public string GroupTwo
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "GroupTwo"; }
            }
            /// <summary>
            /// Gets or sets LockSender.
            /// </summary>
            public string LockSender
            {
                // LockSender is a USERS key. It is not related by name to any LOCKING entry, since
                // the prefixes differ.
                get { return PELMETRAImageNames.GetPrefix("USERS") + "LockSender"; }
            }
            /// <summary>
            /// Gets or sets NewUser.
            /// </summary>
            public string NewUser
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "NewUser"; }
            }
            /// <summary>
            /// Gets or sets Properties.
            /// </summary>
            public string Properties
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "Properties"; }
            }
            /// <summary>
            /// Gets or sets User.
            /// </summary>
            public string User
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "User"; }
            }
            /// <summary>
            /// Gets or sets UserAccount.
            /// </summary>
            public string UserAccount
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "UserAccount"; }
            }
            /// <summary>
            /// Gets or sets UserTieBlue.
            /// </summary>
            public string UserTieBlue
            {
                // The UserTie colour variants have no plain UserTie key. Each colour must be
                // requested by its own property.
                get { return PELMETRAImageNames.GetPrefix("USERS") + "UserTieBlue"; }
            }
            /// <summary>
            /// Gets or sets UserTieGreen.
            /// </summary>
            public string UserTieGreen
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "UserTieGreen"; }
            }
            /// <summary>
            /// Gets or sets UserTieOrange.
            /// </summary>
            public string UserTieOrange
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "UserTieOrange"; }
            }
            /// <summary>
            /// Gets or sets UserTieRed.
            /// </summary>
            public string UserTieRed
            {
                get { return PELMETRAImageNames.GetPrefix("USERS") + "UserTieRed"; }
            }

        }
        #endregion

    }


}
