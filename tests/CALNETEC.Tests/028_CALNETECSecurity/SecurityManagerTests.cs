/*
 * Tests the security manager's password and Windows SID logins, wrong-attempt counting, identity
 * expansion through nested groups and supervisor function rights against users and groups held in
 * dictionaries. A last test checks assignment copying against a real database. Fake<T> turns a
 * method-name switch into an implementation of a data interface; CreateMaster uses it to wire
 * UserAndGroupManager and a fixed list of rights into a master SecurityManager. The fake hands out
 * the very User objects the tests hold, so changes the manager makes, such as deactivation, show
 * up directly in the test.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.UpdateActions.InfoStore;
using CALNETEC.FRD.Data;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Security;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Security
{
	/// <summary>Answers the calls on interface T by method name; value types default when the handler gives null.</summary>
	internal class Fake<T> : RealProxy
	{
		/// <summary>
		/// Gets the called member's name and arguments; property getters arrive under their get_
		/// names.
		/// </summary>
		private readonly Func<string, object[], object> _handler;

		private Fake(Func<string, object[], object> yHandler) : base(typeof(T))
		{
			_handler = yHandler;
		}

		public static T Create(Func<string, object[], object> yHandler)
		{
			// Casting the transparent proxy to T sends every call made on it through Invoke.
			return (T)new Fake<T>(yHandler).GetTransparentProxy();
		}

		public override IMessage Invoke(IMessage yMessage)
		{
			IMethodCallMessage call = (IMethodCallMessage)yMessage;
			object result = _handler(call.MethodName, call.Args);
			Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
			// A null from the handler cannot stand for a value type such as bool or int, so it
			// becomes that type's default, for example false; void calls stay null.
			if (result == null && returnType.IsValueType && returnType != typeof(void))
			{
				result = Activator.CreateInstance(returnType);
			}
			// No out arguments are handed back, so methods with out or ref parameters get nothing
			// written to them.
			return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
		}
	}

	/// <summary>The master security manager over users and groups held in memory; no database is touched.</summary>
	public class SecurityManagerTests
	{
		private readonly Dictionary<Guid, User> _users = new Dictionary<Guid, User>();
		private readonly Dictionary<Guid, Group> _groups = new Dictionary<Guid, Group>();
		/// <summary>
		/// Wrong login count per user ID as kept by the fake; a missing key means zero.
		/// </summary>
		private readonly Dictionary<Guid, int> _wrongAttempts = new Dictionary<Guid, int>();
		private readonly FunctionRightDefinition _someFunction = new FunctionRightDefinition(Guid.NewGuid(), "Test: Funktion", "");

		/// <summary>
		/// Stores the user under yID, replacing any user already held there.
		/// </summary>
		private User AddUser(string yName, Guid yID)
		{
			User user = User.FromUserData(new UserData(yID, yName));
			_users[yID] = user;
			return user;
		}

		private Group AddGroup(string yName, params Group[] ySubGroups)
		{
			// Each group gets a new random ID, and the given sub-groups go into its SubGroupData
			// before it is stored.
			Group group = Group.FromGroupData(new GroupData(Guid.NewGuid(), yName));
			foreach (Group sub in ySubGroups)
			{
				group.SubGroupData.Add(sub);
			}
			_groups[group.ID] = group;
			return group;
		}

		/// <summary>
		/// Answers the listed IUserAndGroupManager methods from the dictionaries and throws for any
		/// other name, so an unhandled call fails the test.
		/// </summary>
		private object UserAndGroupManager(string yMethod, object[] yArgs)
		{
			switch (yMethod)
			{
				case "GetUser":
					foreach (User user in _users.Values)
					{
						// The first argument may be a Guid or a name, so it is compared with both;
						// Equals on the other type simply gives false.
						if (user.ID.Equals(yArgs[0]) || user.Name.Equals(yArgs[0]))
						{
							return user;
						}
					}
					return null;
				case "GetUserDataByWindowsSID":
					foreach (User user in _users.Values)
					{
						if (user.SecurityID == (string)yArgs[0])
						{
							return user;
						}
					}
					return null;
				case "GetGroup":
					Group group;
					return _groups.TryGetValue((Guid)yArgs[0], out group) ? group : null;
				case "PasswordIsValid":
					// Only the password argument is compared, so every user accepts the same clear
					// password.
					return (string)yArgs[1] == "geheim";
				case "PasswordHashIsValid":
					return (string)yArgs[1] == "HASH";
				case "IncrementWrongAttempts":
					int attempts;
					_wrongAttempts.TryGetValue((Guid)yArgs[0], out attempts);
					// Counts up from zero for an unknown user and returns the new count, e.g. 2
					// stored becomes 3.
					return _wrongAttempts[(Guid)yArgs[0]] = attempts + 1;
				case "ResetWrongAttempts":
					_wrongAttempts.Remove((Guid)yArgs[0]);
					return true;
				case "SetUserDeactivated":
					_users[(Guid)yArgs[0]].Deactivated = true;
					return true;
			}
			throw new NotSupportedException(yMethod);
		}

		private SecurityManager CreateMaster()
		{
			IUserAndGroupManager users = Fake<IUserAndGroupManager>.Create(UserAndGroupManager);
			// Every call on this fake returns the same two definitions, the supervisor right and
			// _someFunction.
			IFunctionRightDefinitionManager definitions = Fake<IFunctionRightDefinitionManager>.Create((yMethod, yArgs) =>
				new FunctionRightDefinition[] { FunctionRightDefinition.SupervisorRight, _someFunction });
			// Only the two getters are answered; any other member of the provider yields null.
			return new SecurityManager(Fake<IMasterSecurityManagerDataRetrieverProvider>.Create((yMethod, yArgs) =>
				yMethod == "get_UserAndGroupManager" ? (object)users
				: yMethod == "get_FunctionRightDefinitionManager" ? definitions
				: null));
		}

		private CheckUserIdentityResult Login(SecurityManager yManager, string yName, string yPassword,
			SecurityPasswortTransport yTransport = SecurityPasswortTransport.Plain,
			SecurityLayerType yLayer = SecurityLayerType.RichClientApplication, int yMaximumWrongAttempts = 0)
		{
			return yManager.CheckUserIdentityAdvanced(yName, yPassword, yTransport, yLayer, yMaximumWrongAttempts, new ExceptionListener("Test"));
		}

		[Fact]
		public void LoginChecksNamePasswordAndTheLayersGroup()
		{
			SecurityManager manager = CreateMaster();
			User anna = AddUser("anna", Guid.NewGuid());
			// A prior count of 2, which a successful login must clear.
			_wrongAttempts[anna.ID] = 2;

			CheckUserIdentityResult ok = Login(manager, "anna", "geheim");
			Assert.Equal(CheckUserIdentityResultType.Validated, ok.ResultType);
			Assert.Equal(anna.ID, ok.ValidatedUserID);
			Assert.False(_wrongAttempts.ContainsKey(anna.ID));

			Assert.Equal(CheckUserIdentityResultType.WrongUserOrPassword, Login(manager, "niemand", "geheim").ResultType);

			// A hash goes to the hash check, a clear password to the password check.
			Assert.Equal(CheckUserIdentityResultType.Validated, Login(manager, "anna", "HASH", SecurityPasswortTransport.HashedSHA1).ResultType);
			Assert.Equal(CheckUserIdentityResultType.Validated, Login(manager, "anna", "HASH", SecurityPasswortTransport.Hashed256_5).ResultType);
			Assert.Equal(CheckUserIdentityResultType.WrongUserOrPassword, Login(manager, "anna", "HASH").ResultType);

			// The web service layers take only members of their group.
			CheckUserIdentityResult notMember = Login(manager, "anna", "geheim", yLayer: SecurityLayerType.WebServiceTransport);
			Assert.NotEqual(CheckUserIdentityResultType.Validated, notMember.ResultType);
			Assert.Equal(Guid.Empty, notMember.ValidatedUserID);
			// Membership in WebServiceUsers admits anna to the web service application layer, but
			// still not to the transport layer.
			anna.MemberOf.Add(new GroupData(SecurityPrinciples.WebServiceUsers.ID, "WebServiceUsers"));
			Assert.NotEqual(CheckUserIdentityResultType.Validated, Login(manager, "anna", "geheim", yLayer: SecurityLayerType.WebServiceTransport).ResultType);
			Assert.Equal(CheckUserIdentityResultType.Validated, Login(manager, "anna", "geheim", yLayer: SecurityLayerType.WebServiceApplication).ResultType);
		}

		[Fact]
		public void WrongPasswordsCountAndTheMaximumDeactivatesTheUser()
		{
			SecurityManager manager = CreateMaster();
			User bert = AddUser("bert", Guid.NewGuid());

			CheckUserIdentityResult first = Login(manager, "bert", "falsch", yMaximumWrongAttempts: 2);
			Assert.Equal(CheckUserIdentityResultType.WrongUserOrPassword, first.ResultType);
			// With a maximum of 2, the first failure counts 1, leaving 2 − 1 = 1 attempt.
			Assert.Equal(1, first.WrongAttemptsSoLong);
			Assert.Equal(1, first.RemainingAttempts);

			// The second failure reaches the maximum, so the fake's SetUserDeactivated flags bert
			// and the result turns into UserDeactivated.
			Assert.Equal(CheckUserIdentityResultType.UserDeactivated, Login(manager, "bert", "falsch", yMaximumWrongAttempts: 2).ResultType);
			Assert.True(bert.Deactivated);
			// Deactivated, even the right password is refused now.
			Assert.Equal(CheckUserIdentityResultType.UserDeactivated, Login(manager, "bert", "geheim").ResultType);
		}

		[Fact]
		public void TheSupervisorLogsInDeactivatedAndSidOnlyUsersNeedWindows()
		{
			SecurityManager manager = CreateMaster();
			// AdminUserID logs in despite being deactivated, as the next assert shows.
			User admin = AddUser("admin", User.AdminUserID);
			admin.Deactivated = true;
			Assert.Equal(CheckUserIdentityResultType.Validated, Login(manager, "admin", "geheim").ResultType);

			User carl = AddUser("carl", Guid.NewGuid());
			carl.Properties = UserProperties.LoginWithSID;
			Assert.Equal(CheckUserIdentityResultType.Validated, Login(manager, "carl", "geheim").ResultType);
			// With this flag, users carrying LoginWithSID can no longer log in by password on the
			// rich client.
			manager.AnmeldungNurUeberSID = true;
			Assert.Equal(CheckUserIdentityResultType.InvalidLoginType, Login(manager, "carl", "geheim").ResultType);
			// Only the rich client is held to the Windows login.
			Assert.NotEqual(CheckUserIdentityResultType.InvalidLoginType, Login(manager, "carl", "geheim", yLayer: SecurityLayerType.WebServiceApplication).ResultType);
			// The Windows-only flag counts also beside another property flag.
			carl.Properties = UserProperties.LoginWithSID | UserProperties.UserDeactivated;
			Assert.Equal(CheckUserIdentityResultType.InvalidLoginType, Login(manager, "carl", "geheim").ResultType);
		}

		[Fact]
		public void WindowsLoginTakesOnlyKnownActiveSidUsers()
		{
			SecurityManager manager = CreateMaster();
			User dora = AddUser("dora", Guid.NewGuid());
			dora.SecurityID = "S-1-5-21-1";
			ExceptionListener listener = new ExceptionListener("Test");

			// An SID no user has is answered like a wrong name; dora's SID with true is refused as
			// InvalidLoginType until she has LoginWithSID, while false accepts her as she is.
			Assert.Equal(CheckUserIdentityResultType.WrongUserOrPassword, manager.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-9", true, listener).ResultType);
			Assert.Equal(CheckUserIdentityResultType.InvalidLoginType, manager.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-1", true, listener).ResultType);
			CheckUserIdentityResult ok = manager.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-1", false, listener);
			Assert.Equal(CheckUserIdentityResultType.Validated, ok.ResultType);
			Assert.Equal(dora.ID, ok.ValidatedUserID);

			dora.Properties = UserProperties.LoginWithSID;
			Assert.Equal(CheckUserIdentityResultType.Validated, manager.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-1", true, listener).ResultType);
			// A child manager hands the layer on: the web service asks for a group dora is not in.
			SecurityManager child = new SecurityManager(Fake<IChildSecurityManagerDataRetrieverProvider>.Create((yMethod, yArgs) =>
				yMethod == "get_SecurityManager" ? manager : null));
			Assert.Equal(CheckUserIdentityResultType.WrongUserOrPassword,
				child.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-1", true, SecurityLayerType.WebServiceApplication, listener).ResultType);
			dora.Deactivated = true;
			// Deactivation is checked on the SID login path as well.
			Assert.Equal(CheckUserIdentityResultType.UserDeactivated, manager.CheckUserIdentityByWindowsSIDAdvanced("S-1-5-21-1", true, listener).ResultType);
		}

		[Fact]
		public void AUsersIdentitiesAreItselfItsGroupsAndTheirSubGroups()
		{
			SecurityManager manager = CreateMaster();
			Group leaf = AddGroup("Blatt");
			Group middle = AddGroup("Mitte", leaf);
			Group top = AddGroup("Oben", middle);
			// This closes the cycle top, middle, leaf, top; the expansion must still end and list
			// each group once.
			leaf.SubGroupData.Add(top);
			Group other = AddGroup("Andere");
			User eva = AddUser("eva", Guid.NewGuid());
			eva.MemberOf.Add(top);
			eva.MemberOf.Add(other);

			Guid[] ids = manager.GetDependendSecurityIdentityIDsForUser(Guid.Empty, eva.ID);
			Assert.Equal(new HashSet<Guid> { eva.ID, top.ID, middle.ID, leaf.ID, other.ID }, new HashSet<Guid>(ids));
			// The length shows no ID appears twice despite the cycle: eva plus four groups.
			Assert.Equal(5, ids.Length);

			// With eva's ID also passed as the first argument, her own ID is left out of the
			// result.
			Assert.DoesNotContain(eva.ID, manager.GetDependendSecurityIdentityIDsForUser(eva.ID, eva.ID));
			// Starting from middle reaches leaf and, through the cycle, top.
			Assert.Equal(new HashSet<Guid> { middle.ID, leaf.ID, top.ID }, new HashSet<Guid>(manager.GetDependendSecurityIdentityIDsForGroups(Guid.Empty, middle.ID)));
		}

		[Fact]
		public void TheSupervisorHoldsEveryFunctionRight()
		{
			SecurityManager manager = CreateMaster();
			IFunctionRightManager rights = manager;

			FunctionRight[] all = rights.GetFunctionRightsForUser(User.AdminUserID);
			// One right for each definition the fake returns: the supervisor right and
			// _someFunction.
			Assert.Equal(2, all.Length);
			Assert.All(all, yRight => Assert.True(yRight.IsGranted && !yRight.IsDenied));
			Assert.True(rights.UserDarf(User.AdminUserID, _someFunction));
			Assert.All(rights.GetDirectFunctionRightsForIdentity(User.AdminUserID), yRight => Assert.True(yRight.IsGranted));
		}

		[Fact]
		public void CopyingAnItemsAssignmentsLeavesNoTransactionOpen()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			{
				sql.Execute("master", "CREATE DATABASE [Sicherheit]");
				SqlServerConnectionData data = new SqlServerConnectionData(sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "Sicherheit");
				UpdateEnvironment environment = new UpdateEnvironment("CoreAdmin", data);
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(environment));
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForEnvironment().PerformUpdateAction(environment));
				TransactionManager transactions = new TransactionManager(data);
				// The session fake returns this data for any session ID, with the admin user as
				// its context.
				ClientSessionData session = new ClientSessionData();
				session.Context.UserId = User.AdminUserID;
				ISessionManager sessions = Fake<ISessionManager>.Create((yMethod, yArgs) => yMethod == "GetClientSessionDataFromId" ? session : null);
				SecurityManager manager = new SecurityManager(Fake<IMasterSecurityManagerDataRetrieverProvider>.Create((yMethod, yArgs) =>
					yMethod == "get_SessionManager" ? (object)sessions
					: yMethod == "get_TransactionManagerAssignments" ? transactions
					: null));
				// The writer is a non-public instance property, so it is read by reflection.
				ISecurityAssignmentWriter writer = (ISecurityAssignmentWriter)typeof(SecurityManager)
					.GetProperty("SecurityAssignmentWriter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(manager);

				Assert.Empty(writer.CreateAssignmentsForNewItemOfClass(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid()));
				// Nothing was created for the unknown item, yet the transaction the call used must
				// be closed again.
				Assert.Empty(transactions.GetCurrentOpenTransactionsDebugInfos());
			}
		}
	}
}
