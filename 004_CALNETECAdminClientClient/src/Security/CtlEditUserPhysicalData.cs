/*
 * Edits user records in a grid. SetUsers fills a BindingList that is bound to a DataGridView, the
 * user edits the cells in place, and GetUsers commits any open edit before returning the list as
 * an array.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security.Windows.Forms.Controls
{
	/// <summary>
	/// Tabelle der Benutzerdaten zum Bearbeiten vor dem Import.
	/// </summary>
	public class CtlEditUserPhysicalData : UserControl
	{
		private DataGridView _grid = new DataGridView();
		private BindingList<UserPhysicalData> _users = new BindingList<UserPhysicalData>();

		public CtlEditUserPhysicalData()
		{
			_grid.Dock = DockStyle.Fill;
			_grid.AllowUserToAddRows = false;
			_grid.DataSource = _users;
			this.Controls.Add(_grid);
		}

		public void SetUsers(UserPhysicalData[] yUsers)
		{
			// Clearing first means each call replaces the previous set instead of adding to it.
			_users.Clear();
			foreach (UserPhysicalData user in yUsers)
			{
				_users.Add(user);
			}
		}

		public UserPhysicalData[] GetUsers()
		{
			// Commits the cell that is still being edited, so its value is in the object before
			// the copy.
			_grid.EndEdit();
			UserPhysicalData[] result = new UserPhysicalData[_users.Count];
			_users.CopyTo(result, 0);
			return result;
		}
	}
}
