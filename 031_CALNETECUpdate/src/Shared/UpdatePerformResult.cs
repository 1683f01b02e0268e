/*
 * Holds the outcome of one update: the update it concerns, its success status and its message
 * text. UpdateJobPerformResult files each result under UpdateInfo.UpdateId, so UpdateInfo must be
 * set before the result is added.
 */
namespace CALNETEC.Update.Shared
{
    using System;

    using CALNETEC.Update.Data;

    [Serializable]
    public class UpdatePerformResult
    {
        private UpdateInfo _updateInfo;
        private UpdateSuccessStatus _status;

        public UpdateInfo UpdateInfo
        {
            get
            {
                return _updateInfo;
            }
            set
            {
                _updateInfo = value;
            }
        }
        public UpdateSuccessStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string _messages = string.Empty;
        public string Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                _messages = value;
            }
        }
    }
}
