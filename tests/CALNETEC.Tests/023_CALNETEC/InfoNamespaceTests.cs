/*
 * Tests info namespaces against an in-memory store. MemoryStore is a RealProxy over IInfoStore, so
 * every call on its transparent proxy reaches Invoke. Invoke serves Get calls from a Hashtable
 * keyed by full node path and records SetInfo values. Path tellers from InfoManager prefix
 * relative paths with configuration or globalization roots. An InfoNamespace combines a store with
 * a teller and strips the prefix again from returned paths. NamespaceWrapper and NamespaceProvider
 * pass on or choose a namespace by scope.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Settings;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.Infos
{
	public class InfoNamespaceTests
	{
		/// <summary>An info store in memory: node path -> value (or sub node infos); a missing node reports InfoNodeNotFoundException.</summary>
		private class MemoryStore : RealProxy
		{
			public readonly Hashtable Values = new Hashtable();

			public MemoryStore() : base(typeof(IInfoStore)) { }

			/// <summary>
			/// Any method that is neither a Get call nor SetInfo answers true, which is what
			/// CheckConnection gets below.
			/// </summary>
			public override IMessage Invoke(IMessage yMsg)
			{
				IMethodCallMessage call = (IMethodCallMessage)yMsg;
				object[] args = call.Args;
				object result = true;
				if (call.MethodName.StartsWith("Get"))
				{
					// Get methods take the node path first and the ExceptionListener last.
					InfoNodePath path = (InfoNodePath)args[0];
					result = Values[path.NodePath];
					if (!Values.Contains(path.NodePath))
					{
						((ExceptionListener)args[args.Length - 1]).AddExceptionInfo(new ExceptionInfo(new InfoNodeNotFoundException(path)));
						// With three arguments the middle one is the caller's default and is
						// returned; otherwise a missing node yields null.
						result = args.Length == 3 ? args[1] : null;
					}
				}
				else if (call.MethodName == "SetInfo")
					Values[((InfoNodePath)args[0]).NodePath] = args[1];
				// Returns the result with no out arguments, keeping the call's context.
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		private static readonly Guid OUId = new Guid("11111111-2222-3333-4444-555555555555");
		/// <summary>
		/// The path segment matches OUId in Guid's default lowercase hyphenated form.
		/// </summary>
		private const string OUPath = @"\\Configuration\OrganizationalUnits\11111111-2222-3333-4444-555555555555";
		private const string DefaultPath = @"\\Configuration\OrganizationalUnits\Default";

		private static InfoNamespace CreateOUNamespace(MemoryStore yStore)
		{
			InfoManager manager = new InfoManager((IInfoStore)yStore.GetTransparentProxy());
			// The teller for Guid.Empty and OUId puts every path under OUPath.
			return manager.GetInfoNamespace(manager.GetConfigurationPathTeller(Guid.Empty, OUId));
		}

		[Fact]
		public void SpecificTellerUsesItsOwnPrefixAndTheDefaultPrefixForFallbacks()
		{
			// A null store is enough here because only path tellers are used.
			InfoManager manager = new InfoManager(null);
			PathTeller ouTeller = manager.GetConfigurationPathTeller(Guid.Empty, OUId);
			PathTeller commonTeller = manager.GetConfigurationPathTeller(Guid.Empty);

			Assert.Equal(OUPath + @"\A\B", ouTeller.EnhancePath(new InfoNodePath(@"A\B")).NodePath);
			Assert.Equal(DefaultPath + @"\A\B", ouTeller.EnhanceDefaultPath(new InfoNodePath(@"A\B")).NodePath);
			// A teller without an organizational unit ID uses the Common branch.
			Assert.Equal(@"\\Configuration\Common\A", commonTeller.EnhancePath(new InfoNodePath("A")).NodePath);
		}

		[Fact]
		public void CultureNameSplitsAtTheLastDashIntoCountryAndLanguage()
		{
			InfoManager manager = new InfoManager(null);

			// "zh-Hant-TW" splits at its last dash into country TW and language zh-Hant, and the
			// country comes first in the path.
			Assert.Equal(@"\\Globalization\TW\zh-Hant\M", manager.GetGlobalizationPathTellerByCultureName("zh-Hant-TW").EnhancePath(new InfoNodePath("M")).NodePath);
			Assert.Equal(manager.GetGlobalizationPathTeller("AT", "de").EnhancePath(new InfoNodePath("M")), manager.GetGlobalizationPathTellerByCultureName("de-AT").EnhancePath(new InfoNodePath("M")));
			// Without a dash the whole name is the language, and no country level appears.
			Assert.Equal(@"\\Globalization\de\M", manager.GetGlobalizationPathTellerByCultureName("de").EnhancePath(new InfoNodePath("M")).NodePath);
			// The default path of a globalization teller is Globalization\Default.
			Assert.Equal(@"\\Globalization\Default\M", manager.GetGlobalizationPathTeller("AT").EnhanceDefaultPath(new InfoNodePath("M")).NodePath);
		}

		[Fact]
		public void GetInfoReadsTheNamespacePathOrReturnsTheCallersDefault()
		{
			MemoryStore store = new MemoryStore();
			store.Values[OUPath + @"\Port"] = "8080";
			IInfoNamespace ns = CreateOUNamespace(store);

			Assert.Equal("8080", ns.GetInfo("Port", "1", new ExceptionListener("T")));
			// Host is not in the store, so the proxy returns the caller's default "1".
			Assert.Equal("1", ns.GetInfo("Host", "1", new ExceptionListener("T")));
		}

		[Fact]
		public void SubNodesComeBackWithPathsRelativeToTheNamespace()
		{
			MemoryStore store = new MemoryStore();
			InfoNodeInfo info = new InfoNodeInfo();
			info.Path = new InfoNodePath(OUPath + @"\Dir\X");
			// The store returns the child with its absolute path under OUPath.
			store.Values[OUPath + @"\Dir"] = new InfoNodeInfo[] { info };
			InfoNamespace ns = CreateOUNamespace(store);

			InfoNodeInfo[] result = ns.GetSubNodesFromInfoNode(new InfoNodePath("Dir"), new ExceptionListener("T"));

			// The namespace strips OUPath again, leaving the relative Dir\X.
			Assert.Equal(@"Dir\X", Assert.Single(result).Path.NodePath);
		}

		[Fact]
		public void SetInfoWritesTheDefaultPathOnlyWhenAsked()
		{
			MemoryStore store = new MemoryStore();
			InfoNamespace ns = CreateOUNamespace(store);

			// No writes only the organizational unit path, while Yes also writes the same value
			// under the Default path.
			Assert.True(ns.SetInfo(Guid.Empty, new InfoNodePath("A"), 5, InfoNamespace.CreateDefaultValues.No, new ExceptionListener("T")));
			Assert.True(ns.SetInfo(Guid.Empty, new InfoNodePath("B"), 6, InfoNamespace.CreateDefaultValues.Yes, new ExceptionListener("T")));

			Assert.Equal(5, store.Values[OUPath + @"\A"]);
			Assert.False(store.Values.Contains(DefaultPath + @"\A"));
			Assert.Equal(6, store.Values[OUPath + @"\B"]);
			Assert.Equal(6, store.Values[DefaultPath + @"\B"]);
		}

		[Fact]
		public void WrapperReportsAMissingNamespaceThroughNestedWrappers()
		{
			// Nesting wrappers passes the answer through, so a null innermost namespace shows at
			// the outer level.
			IInfoNamespace empty = new NamespaceWrapper(new NamespaceWrapper(null));
			IInfoNamespace full = new NamespaceWrapper(new NamespaceWrapper(CreateOUNamespace(new MemoryStore())));

			Assert.False(((NamespaceWrapper)empty).HasNamespace);
			Assert.False(empty.CheckConnection());
			Assert.True(((NamespaceWrapper)full).HasNamespace);
			Assert.True(full.CheckConnection());
		}

		[Fact]
		public void DetermineNamespacePicksTheNamespaceOfTheScope()
		{
			IInfoNamespace common = new NamespaceWrapper(null), mandant = new NamespaceWrapper(null), mandantWs = new NamespaceWrapper(null);
			IInfoNamespace user = new NamespaceWrapper(null), userWs = new NamespaceWrapper(null), other = new NamespaceWrapper(null);
			// Only the second, third and fifth configuration arguments and the first and third
			// settings arguments are checked. Every other slot gets other, which no scope checked
			// here selects.
			NamespaceProvider provider = new NamespaceProvider(
				new InfoNamespacesConfiguration(other, mandant, common, other, mandantWs, other), null,
				new InfoNamespacesSettings(userWs, other, user));

			Assert.Same(common, NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.Common));
			Assert.Same(mandant, NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.Mandant));
			Assert.Same(mandantWs, NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.MandantWorkstation));
			Assert.Same(user, NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.User));
			Assert.Same(userWs, NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.UserWorkstation));
			// Undefined matches no namespace, and a null provider gives null for any scope.
			Assert.Null(NamespaceProvider.DetermineNamespace(provider, SettingInheritageScope.Undefined));
			Assert.Null(NamespaceProvider.DetermineNamespace(null, SettingInheritageScope.Common));
		}
	}
}
