using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Result of a CommonOpenFileDialog.
	/// </summary>
	public enum CommonFileDialogResult
	{
		None,
		Ok,
		Cancel
	}

	/// <summary>
	/// Open dialog for a file or, with IsFolderPicker, a folder. Dialogs with the same
	/// CookieIdentifier share their last folder, which is the start folder when InitialDirectory
	/// is empty.
	/// </summary>
	public class CommonOpenFileDialog
	{
		private static Dictionary<Guid, string> _lastFolderByCookie = new Dictionary<Guid, string>();

		private Guid _cookieIdentifier = Guid.Empty;
		private bool _isFolderPicker;
		private string _title = "";
		private string _initialDirectory = "";
		private string _fileName = "";

		public Guid CookieIdentifier
		{
			get { return _cookieIdentifier; }
			set { _cookieIdentifier = value; }
		}

		public bool IsFolderPicker
		{
			get { return _isFolderPicker; }
			set { _isFolderPicker = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value ?? ""; }
		}

		public string InitialDirectory
		{
			get { return _initialDirectory; }
			set { _initialDirectory = value ?? ""; }
		}

		/// <summary>
		/// The chosen folder or file after Ok.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
		}

		public CommonFileDialogResult ShowDialog()
		{
			return ShowDialog(IntPtr.Zero);
		}

		public CommonFileDialogResult ShowDialog(IntPtr yOwnerHandle)
		{
			IWin32Window owner = yOwnerHandle != IntPtr.Zero ? new NativeWindowOwner(yOwnerHandle) : null;
			string startFolder = _initialDirectory;
			if (startFolder.Length == 0)
			{
				lock (_lastFolderByCookie)
				{
					_lastFolderByCookie.TryGetValue(_cookieIdentifier, out startFolder);
				}
			}
			DialogResult result;
			if (_isFolderPicker)
			{
				using (FolderBrowserDialog dialog = new FolderBrowserDialog())
				{
					dialog.Description = _title;
					dialog.SelectedPath = startFolder ?? "";
					result = dialog.ShowDialog(owner);
					if (result == DialogResult.OK)
					{
						_fileName = dialog.SelectedPath;
					}
				}
			}
			else
			{
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					dialog.Title = _title;
					dialog.InitialDirectory = startFolder ?? "";
					result = dialog.ShowDialog(owner);
					if (result == DialogResult.OK)
					{
						_fileName = dialog.FileName;
					}
				}
			}
			if (result != DialogResult.OK)
			{
				return CommonFileDialogResult.Cancel;
			}
			lock (_lastFolderByCookie)
			{
				_lastFolderByCookie[_cookieIdentifier] = _isFolderPicker ? _fileName : System.IO.Path.GetDirectoryName(_fileName);
			}
			return CommonFileDialogResult.Ok;
		}

		/// <summary>
		/// The dialogs are created and released within ShowDialog, so nothing is held here.
		/// </summary>
		public void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Owner window given by its handle only.
		/// </summary>
		private class NativeWindowOwner : IWin32Window
		{
			private IntPtr _handle;

			public NativeWindowOwner(IntPtr yHandle)
			{
				_handle = yHandle;
			}

			public IntPtr Handle
			{
				get { return _handle; }
			}
		}
	}
}
