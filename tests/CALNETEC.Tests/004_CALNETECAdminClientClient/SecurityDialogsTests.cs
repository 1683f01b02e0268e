/*
 * Tests dialogs and console nodes of the administration client without a server. Service
 * interfaces are replaced by Stub proxies that answer each call by method name. The
 * AdministrationClient is created uninitialized, and only the service field a test needs is set by
 * reflection. Modal dialogs are driven by a Windows Forms timer: its Tick runs inside the dialog's
 * message loop, finds the dialog by its title in Application.OpenForms, and then reads, clicks or
 * closes it. Non-public types and handlers are reached through reflection, so renaming them breaks
 * these tests at run time rather than at compile time.
 */
extern alias AdminClient;

using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Windows.Forms;
using AdminClient::CALNETEC.AdminClient.Client;
using AdminClient::CALNETEC.AdminClient.Client.Dialogs;
using AdminClient::CALNETEC.AdminClient.Client.Nodes;
using AdminClient::CALNETEC.Security.Windows.Forms;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Update.Data;
using Xunit;

namespace CALNETEC.Tests.AdminClient
{
	/// <summary>
	/// The labels of the small input dialogs written in code are as large as their texts, so that Mono draws them;
	/// the user selection shows the users' names; the WebService Definition shows its buttons under Mono and keeps an unlisted type name;
	/// the structure updates node shows its error dialog and a deleted module leaves the module list.
	/// </summary>
	public class SecurityDialogsTests
	{
		/// <summary>Answers each call on the interface with what the answer gives for the method's name.</summary>
		private class Stub : RealProxy
		{
			/// <summary>
			/// Maps the called method's name to the value to return. Property getters arrive as
			/// get_ plus the property name. An exception thrown by the answer leaves Invoke and
			/// reaches the caller of the interface method.
			/// </summary>
			private readonly Func<string, object> _answer;

			/// <summary>
			/// The tests pass interface types only. Every call on the object from
			/// GetTransparentProxy is routed to Invoke.
			/// </summary>
			public Stub(Type yType, Func<string, object> yAnswer) : base(yType)
			{
				_answer = yAnswer;
			}

			public override IMessage Invoke(IMessage yMsg)
			{
				IMethodCallMessage call = (IMethodCallMessage)yMsg;
				// Arguments are ignored, so every call of a method gets its answer whatever it was
				// passed; no out or ref values are returned, given the null array and the count of
				// 0.
				return new ReturnMessage(_answer(call.MethodName), null, 0, call.LogicalCallContext, call);
			}
		}

		/// <summary>The administration window without the tree and the session polling that its handle's creation starts.</summary>
		private class Owner : FrmAdministrationClient
		{
			/// <summary>
			/// The base call is left out, so nothing the base class does on handle creation runs
			/// while the dialogs use this window as their owner.
			/// </summary>
			protected override void OnHandleCreated(EventArgs e)
			{
			}
		}

		[Fact]
		public void TheLabelsOfTheInputDialogsFitTheirTexts()
		{
			// InputForm is a non-public nested type, so it is built by reflection. Its constructor
			// receives the title, and AddText is called for each of the three fields with a label
			// text, an empty value and false.
			Type inputForm = typeof(SecurityDialogs).GetNestedType("InputForm", BindingFlags.NonPublic);
			Form newUser = (Form)Activator.CreateInstance(inputForm, "Neuer Benutzer");
			foreach (string label in new[] { "Name:", "Voller Name:", "Beschreibung:" })
				inputForm.GetMethod("AddText").Invoke(newUser, new object[] { label, "", false });
			// Only labels placed directly on each form are checked. Each label's size must reach
			// its preferred width and height, and the failure message names the form title and the
			// label.
			foreach (Form form in new[] { newUser, new DialogEditSqlServerProperties(), new DialogMandantenZuweisen(new MandantenInfo[0], new string[0], null) })
				using (form)
					foreach (Label label in form.Controls.OfType<Label>())
						Assert.True(label.Height >= label.PreferredHeight && label.Width >= label.PreferredWidth, form.Text + ": " + label.Text);
		}

		[Fact]
		public void TheUserSelectionListsTheUsersNames_AndReturnsTheCheckedUser()
		{
			// The three users are in a fixed order. The dialog must list them in that order, and
			// the second one, Huber, is the one checked.
			User[] users = new[] { "Administrator", "Huber", "SYSADM" }.Select(name => User.FromUserData(new UserData(Guid.NewGuid(), name))).ToArray();
			// The constructor is skipped, so only the field set below holds a value; any other
			// field the dialog reads is null.
			AdministrationClient client = (AdministrationClient)FormatterServices.GetUninitializedObject(typeof(AdministrationClient));
			// The outer stub answers every call with an inner stub. The inner stub answers every
			// call with the same IdentityLoadResult, so the dialog gets the three users whichever
			// method it calls.
			typeof(AdministrationClient).GetField("_securityManagementService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client,
				new Stub(typeof(ISecurityManagementService), method => new Stub(typeof(ISecurityManager), _ => new IdentityLoadResult(users)).GetTransparentProxy()).GetTransparentProxy());
			string[] texts = null;
			using (Owner owner = new Owner())
			using (Timer timer = new Timer { Interval = 100 })
			{
				// The owner is built without a client, so the window's client field is filled here
				// by reflection.
				typeof(FrmAdministrationClient).GetField("_client", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, client);
				// Fires every 100 ms on the test thread while SelectUsers' dialog pumps messages.
				// Ticks that come before the dialog opens return at once.
				timer.Tick += delegate
				{
					Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.Text == "Benutzer auswählen");
					if (form == null)
						return;
					// Stopped before the dialog is handled, so later ticks cannot act on it again.
					timer.Stop();
					CheckedListBox list = form.Controls.OfType<CheckedListBox>().Single();
					// GetItemText gives the text the list shows for each item, so the check is on
					// the displayed names and not on the item objects.
					texts = list.Items.Cast<object>().Select(list.GetItemText).ToArray();
					// Index 1 is Huber, so accepting the dialog must return that user alone.
					list.SetItemChecked(1, true);
					((Button)form.AcceptButton).PerformClick();
				};
				timer.Start();
				// Blocks until the timer closes the dialog. If no dialog with that title appears,
				// texts stays null and the next assertion fails.
				User[] selected = SecurityDialogs.SelectUsers(owner, Guid.Empty, new Guid[0], new ExceptionListener("SelectUsers"));
				Assert.Equal(new[] { "Administrator", "Huber", "SYSADM" }, texts);
				Assert.Equal(new[] { users[1] }, selected);
			}
		}

		[Fact]
		public void TheButtonsOfTheWebServiceDefinitionLieInsideItsClientArea()
		{
			WebServiceInfo info = new WebServiceInfo();
			info.Url = "http://localhost/CALNETEC/Login";
			info.WebServiceTypeName = "";
			// GetVisibleWSTypName answers true; every other call on the provider gets an empty
			// string.
			IWebServiceURlsProviderNode provider = (IWebServiceURlsProviderNode)new Stub(typeof(IWebServiceURlsProviderNode), method => method == "GetVisibleWSTypName" ? (object)true : "").GetTransparentProxy();
			using (DialogEditWebServiceInfo form = new DialogEditWebServiceInfo(info, provider))
				foreach (Button button in new[] { form.AcceptButton, form.CancelButton })
				{
					// The part of the button that its parents show, in the form's client coordinates.
					Rectangle shown = button.Bounds;
					// Walks up from the button to the form, clipping to each parent's client area
					// and then moving into the coordinates of that parent's parent. Example: a
					// 75x23 button at (10,10) inside a panel at (0,300) whose client area is
					// 400x30 is clipped to height 20 and becomes (10,310,75,20). Its size then
					// differs from the button's, and the assertion fails.
					for (Control parent = button.Parent; parent != form; parent = parent.Parent)
					{
						shown.Intersect(parent.ClientRectangle);
						shown.Offset(parent.Location);
					}
					// The last clip uses the form's client area, which excludes the title bar and
					// the borders.
					shown.Intersect(form.ClientRectangle);
					// The whole button must be shown: the rectangle is not empty and is not cut on
					// any side.
					Assert.True(!shown.IsEmpty && shown.Size == button.Size, button.Text + ": " + shown + " of " + button.Bounds);
				}
		}

		[Fact]
		public void TheWebServiceDefinitionKeepsATypeNameThatIsNotListed_OnOK()
		{
			WebServiceInfo info = new WebServiceInfo();
			info.Url = "http://localhost/CALNETEC/Login";
			// A type name for which the stub provider supplies no entries, since all its other
			// answers are empty strings.
			info.WebServiceTypeName = "Eigener Dienst";
			IWebServiceURlsProviderNode provider = (IWebServiceURlsProviderNode)new Stub(typeof(IWebServiceURlsProviderNode), method => method == "GetVisibleWSTypName" ? (object)true : "").GetTransparentProxy();
			using (DialogEditWebServiceInfo form = new DialogEditWebServiceInfo(info, provider))
			{
				// Showing the form makes its buttons visible, which PerformClick needs before it
				// raises Click.
				form.Show();
				((Button)form.AcceptButton).PerformClick();
			}
			// The info object passed in is checked after the dialog is disposed, so OK must leave
			// the unlisted name on it.
			Assert.Equal("Eigener Dienst", info.WebServiceTypeName);
		}

		[Fact]
		public void AFailedStructureUpdateWhoseErrorHoldsBracesShowsTheErrorDialog()
		{
			AdministrationClient client = (AdministrationClient)FormatterServices.GetUninitializedObject(typeof(AdministrationClient));
			// Only PerformNeededUpdates fails; every other call is answered with an empty update
			// list.
			typeof(AdministrationClient).GetField("_updatePerformingManagementService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client,
				new Stub(typeof(IUpdatePerformingManagementService), method =>
				{
					if (method == "PerformNeededUpdates")
						throw new InvalidOperationException("Tabelle {Kunden} fehlt");
					return new UpdateInfo[0];
				}).GetTransparentProxy());
			DBStructureUpdatesNode node = new DBStructureUpdatesNode(client, "Struktur Updates", "DB1", null);
			string shown = null;
			// Logging is switched on for the action and restored in finally, so other tests see
			// the original setting even if the action throws.
			bool logging = CALNETEC.Common.DebugLog.DoLogging;
			CALNETEC.Common.DebugLog.DoLogging = true;
			using (Timer timer = new Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					// Finds the error dialog by its title and closes it, so the modal loop ends
					// and the action returns.
					Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.Text == "Fehler");
					if (form == null)
						return;
					timer.Stop();
					shown = form.Text;
					form.Close();
				};
				timer.Start();
				try
				{
					// The non-public handler is called with a null sender and null arguments.
					typeof(DBStructureUpdatesNode).GetMethod("actionDoUpdatesForDB_OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(node, new object[] { null, null });
				}
				finally
				{
					CALNETEC.Common.DebugLog.DoLogging = logging;
				}
			}
			// shown stays null unless the timer found a window titled Fehler.
			Assert.Equal("Fehler", shown);
		}

		[Fact]
		public void AFailedReloadAfterTheStructureUpdateHidesTheWaitNotice()
		{
			AdministrationClient client = (AdministrationClient)FormatterServices.GetUninitializedObject(typeof(AdministrationClient));
			typeof(AdministrationClient).GetField("_updatePerformingManagementService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client,
				new Stub(typeof(IUpdatePerformingManagementService), method =>
				{
					// Only the query for needed updates fails; every other call returns null.
					if (method == "GetNeededUpdateInfosInDB")
						throw new InvalidOperationException("Server nicht erreichbar");
					return null;
				}).GetTransparentProxy());
			DBStructureUpdatesNode node = new DBStructureUpdatesNode(client, "Struktur Updates", "DB1", null);
			bool visible;
			try
			{
				// Reflection wraps the handler's exception in TargetInvocationException, so the
				// failure is expected to escape the handler.
				Assert.Throws<TargetInvocationException>(() => typeof(DBStructureUpdatesNode).GetMethod("actionDoUpdatesForDB_OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(node, new object[] { null, null }));
			}
			finally
			{
				// Read before HideForm so the assertion sees the state the handler left. The
				// static wait notice is hidden afterwards for later tests, even when Invoke does
				// not throw as expected.
				visible = BusyForm.Visible;
				BusyForm.HideForm();
			}
			Assert.False(visible);
		}

		[Fact]
		public void AFailedSaveOfANewDatabaseConnectionHidesTheWaitNotice()
		{
			AdministrationClient client = (AdministrationClient)FormatterServices.GetUninitializedObject(typeof(AdministrationClient));
			typeof(AdministrationClient).GetField("_coreAdminConfigurationService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client,
				new Stub(typeof(ICoreAdminConfigurationService), method =>
				{
					// Only saving the configuration fails; any other call returns a newly built
					// configuration.
					if (method == "SetCoreAdminDynamicConfiguration")
						throw new InvalidOperationException("Server nicht erreichbar");
					return new CoreAdminDynamicConfiguration();
				}).GetTransparentProxy());
			// The backup service answers every call with an empty array.
			typeof(AdministrationClient).GetField("_backupManagementService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(client,
				new Stub(typeof(IBackupManagementService), method => new BackupLogKurzinfo[0]).GetTransparentProxy());
			DBConnectionsNode node = new DBConnectionsNode(client, "Datenbanken", null);
			bool visible;
			try
			{
				// The action arguments carry the node itself, and the sender is null.
				Assert.Throws<TargetInvocationException>(() => typeof(DBConnectionsNode).GetMethod("neuDBAction_OnAction", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(node, new object[] { null, new ConsoleNodesPerformActionArgs(null, node) }));
			}
			finally
			{
				// Same pattern as above: record the visibility first, then always hide the wait
				// notice.
				visible = BusyForm.Visible;
				BusyForm.HideForm();
			}
			Assert.False(visible);
		}

		[Fact]
		public void ADeletedModuleLeavesTheModuleList()
		{
			CoreDynamicConfiguration core = new CoreDynamicConfiguration();
			// One module, Modul1, so the list node's first sub-node is expected to be that
			// module's node.
			core.CoreModules.AddNewModuleConfig("Modul1");
			// Only the getter of CurrentCoreConfig is answered, with the same core object, so the
			// test can inspect what the deletion changed in it.
			ICurrentCoreAdminConfigProviderNode provider = (ICurrentCoreAdminConfigProviderNode)new Stub(typeof(ICurrentCoreAdminConfigProviderNode),
				method => method == "get_CurrentCoreConfig" ? core : null).GetTransparentProxy();
			// The first argument is null, so the list node and the deletion have only the provider
			// to work with.
			CoreModulesConsoleNode modules = new CoreModulesConsoleNode(null, "Core1", "Module", provider);
			SingleCoreModuleConsoleNode module = (SingleCoreModuleConsoleNode)modules.SubNodes[0];
			typeof(SingleCoreModuleConsoleNode).GetMethod("deleteModulAction_OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(module, new object[] { null, null });
			// The module must be removed from the configuration, and its node must also be removed
			// from the tree.
			Assert.Empty(core.CoreModules.ModuleNames);
			Assert.Equal(0, modules.SubNodes.Count);
		}
	}
}
