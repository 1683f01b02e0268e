/*
 * Describes one registrable notification message type: its type name, caption, description, image
 * key, sound, and whether it is active by default. All values are plain settable properties.
 */
using System;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Notifications
{
	[Serializable()]
	public class PELMETRANotificationMessageRegistration
	{
		private bool _defaultActive;
		private PELMETRANotificationSoundType _playSound;

		private string _messageTypeName = "";
		private string _caption = "";
		private string _description = "";
		private string _imageKeyName = "";

		/// <summary>
		/// PlaySound defaults to Standard only through this constructor's optional parameter.
		/// </summary>
		public PELMETRANotificationMessageRegistration(bool yDefaultActive, string yMessageTypeName, string yCaption, string yDescription, string yImageKeyName, PELMETRANotificationSoundType yPlaySound = PELMETRANotificationSoundType.Standard)
		{
			_defaultActive = yDefaultActive;
			_messageTypeName = yMessageTypeName;
			_caption = yCaption;
			_description = yDescription;
			_imageKeyName = yImageKeyName;
			_playSound = yPlaySound;
		}

		/// <summary>
		/// Leaves the strings empty, DefaultActive false and PlaySound at the enum's zero value,
		/// which need not be Standard.
		/// </summary>
		public PELMETRANotificationMessageRegistration()
		{
		}

		public string MessageTypeName
		{
			get { return _messageTypeName; }
			set { _messageTypeName = value; }
		}
		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}
		public string ImageKeyName
		{
			get { return _imageKeyName; }
			set { _imageKeyName = value; }
		}
		public PELMETRANotificationSoundType PlaySound
		{
			get { return _playSound; }
			set { _playSound = value; }
		}

		public bool DefaultActive
		{
			get { return _defaultActive; }
			set { _defaultActive = value; }
		}
	}
}
