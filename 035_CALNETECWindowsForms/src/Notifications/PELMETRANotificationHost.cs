/*
 * Defines two event argument types for notification messages. One lets handlers cancel through
 * CancelEventArgs. The other carries a message, an action type, an optional extra operation, and a
 * result object that handlers fill in to report a confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Notifications
{
	public class PELMETRANotificationMessageEventArgs : CancelEventArgs
	{
		private PELMETRANotificationMessage _message;

		public PELMETRANotificationMessageEventArgs(PELMETRANotificationMessage yMessage)
		{
			_message = yMessage;
		}
		public PELMETRANotificationMessage Message
		{
			get
			{
				return _message;
			}
		}

	}
	public class PELMETRANotificationMessageHandleEventArgs : EventArgs
	{
		private PELMETRANotificationMessage _message;
		private PELMETRANotificationMessageAdditionalOperation _operation;

		// ActionType
		private PELMETRANotificationActionType _actionType = PELMETRANotificationActionType.Confirm;

		/// <summary>
		/// Handlers fill this through SetResult, while ConfirmedAndRemoved can only be set from
		/// inside this assembly. Before any SetResult call, Confirm holds the default value of
		/// ThreeState.
		/// </summary>
		[Serializable]
		public class PELMETRANotificationConfirmationResult
		{
			private List<string> _messageTypeNames = new List<string>();
			private ThreeState _confirm;
			private bool _confirmedAndRemoved = false;

			/// <summary>
			/// Each call overwrites Confirm but appends its names to those from earlier calls,
			/// keeping duplicates. A call with no extra names appends nothing, while an explicit
			/// null array makes AddRange throw.
			/// </summary>
			public void SetResult(bool yConfirmed, params string[] yAdditionalConfirmedMessageTypeNames)
			{
				_confirm = yConfirmed ? ThreeState.Yes : ThreeState.No;

				_messageTypeNames.AddRange(yAdditionalConfirmedMessageTypeNames);
			}

			/// <summary>
			/// Returns a new array each time, so changing the array leaves the stored names
			/// unchanged.
			/// </summary>
			public string[] AdditionalConfirmedMessageTypeNames { get { return _messageTypeNames.ToArray(); } }
			public ThreeState Confirm { get { return _confirm; } }
			public bool ConfirmedAndRemoved { get { return _confirmedAndRemoved; } internal set { _confirmedAndRemoved = value; } }
		}

		// PELMETRANotificationConfirmationResult
		private PELMETRANotificationConfirmationResult _confirmationResult = new PELMETRANotificationConfirmationResult();

		#region CONSTRUCTORS

		public PELMETRANotificationMessageHandleEventArgs(PELMETRANotificationMessage yMessage, PELMETRANotificationActionType yActionType, PELMETRANotificationMessageAdditionalOperation yOperation = null)
		{
			_message = yMessage;

			// ActionType
			_actionType = yActionType;

			_operation = yOperation;
		}

		#endregion

		public PELMETRANotificationMessage Message
		{
			get
			{
				return _message;
			}
		}

		public PELMETRANotificationActionType ActionType
		{
			get
			{
				return _actionType;
			}
		}

		public PELMETRANotificationMessageAdditionalOperation Operation
		{
			get
			{
				return _operation;
			}
		}

		// PELMETRANotificationConfirmationResult
		public PELMETRANotificationConfirmationResult ConfirmResult
		{
			get
			{
				return _confirmationResult;
			}
		}
	}
}
