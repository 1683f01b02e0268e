/*
 * Tests MessageManager over an InfoManager whose IInfoStore is a RealProxy kept in memory, so each
 * store call lands in MemoryStore.Invoke. The tests cover how a culture name maps to an info
 * namespace and its node path. They also check how creating, updating, reading, filling and moving
 * message holders turn errors recorded in the ExceptionListener into false or null results. This
 * holds even when the store call itself returns a value.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using CALNETEC.Common.Exceptions;
using CALNETEC.Globalization.Messages;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using Xunit;

namespace CALNETEC.Tests.GlobalizationMessages
{
	public class MessageManagerTests
	{
		/// <summary>An info store in memory: node path -> value; a missing node reports InfoNodeNotFoundException.</summary>
		private class MemoryStore : RealProxy
		{
			/// <summary>
			/// Keyed by NodePath text such as DePath; tests fill it directly to put holders into
			/// the store.
			/// </summary>
			public readonly Hashtable Values = new Hashtable();
			/// <summary>
			/// Each MoveNodeTo call is recorded as "source -&gt; target" path text.
			/// </summary>
			public readonly ArrayList Moves = new ArrayList();
			/// <summary>
			/// FailGet and FailSet record an IOException after GetInfo or SetInfo has done its
			/// work, so the call still returns normally with a value.
			/// </summary>
			public bool FailGet, FailSet;

			public MemoryStore() : base(typeof(IInfoStore)) { }

			public override IMessage Invoke(IMessage yMsg)
			{
				IMethodCallMessage call = (IMethodCallMessage)yMsg;
				object[] args = call.Args;
				ExceptionListener listener = (ExceptionListener)args[args.Length - 1];
				object result = true;
				if (call.MethodName == "GetInfo")
				{
					string path = ((InfoNodePath)args[0]).NodePath;
					// A missing path returns the call's second argument, and the next check
					// records an InfoNodeNotFoundException for it.
					result = Values.Contains(path) ? Values[path] : args[1];
					if (!Values.Contains(path))
						listener.AddExceptionInfo(new ExceptionInfo(new InfoNodeNotFoundException((InfoNodePath)args[0])));
					if (FailGet)
						listener.AddExceptionInfo(new ExceptionInfo(new IOException("weg")));
				}
				else if (call.MethodName == "SetInfo")
				{
					Values[((InfoNodePath)args[0]).NodePath] = args[1];
					if (FailSet)
						listener.AddExceptionInfo(new ExceptionInfo(new IOException("voll")));
				}
				else if (call.MethodName == "MoveNodeTo")
					Moves.Add(((InfoNodePath)args[0]).NodePath + " -> " + ((InfoNodePath)args[1]).NodePath);
				// Calls other than GetInfo return true; the message carries no out arguments.
				return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
			}
		}

		private class FillableMessage : IMessageFillableByInfoHolder
		{
			public MessageBaseInfoHolder Imported;
			public string MessageId { get { return "M1"; } }
			public MessageBaseInfoHolder ExportToInfoHolder() { return Imported; }
			public void ImportFromInfoHolder(MessageBaseInfoHolder yInfoHolder) { Imported = yInfoHolder; }
		}

		/// <summary>
		/// The path where message M1 of de-DE is stored: country level DE first, then language de,
		/// then Messages.
		/// </summary>
		private const string DePath = @"\\Globalization\DE\de\Messages\M1";

		private static MessageManager CreateManager(MemoryStore yStore)
		{
			// The transparent proxy, cast to IInfoStore, routes every store call of the
			// InfoManager into MemoryStore.Invoke.
			return new MessageManager(null, new InfoManager((IInfoStore)yStore.GetTransparentProxy()));
		}

		private static string PathOf(InfoNamespace yNamespace)
		{
			// Appends node M to the namespace's path so that whole paths can be compared.
			return yNamespace.GetPathTeller.EnhancePath(new InfoNodePath("M")).NodePath;
		}

		[Fact]
		public void CultureNamesIgnoreCaseAndBlanksAndSplitAtTheLastDash()
		{
			MessageManager manager = CreateManager(new MemoryStore());

			// Culture names are trimmed and compared without case, so " de-DE " and "DE-DE" give
			// the very same namespace object.
			Assert.Same(manager.GetCurrentInfoNamespace(" de-DE "), manager.GetCurrentInfoNamespace("DE-DE"));
			Assert.NotSame(manager.GetCurrentInfoNamespace("de-DE"), manager.GetCurrentInfoNamespace("de-AT"));
			// The name is split at the last dash: zh-Hant-TW gives country TW and language
			// zh-Hant. With no country (de or de-) only the language level appears, and -DE gives
			// only the country level DE.
			Assert.Equal(@"\\Globalization\TW\zh-Hant\M", PathOf(manager.GetCurrentInfoNamespace("zh-Hant-TW")));
			Assert.Equal(@"\\Globalization\de\M", PathOf(manager.GetCurrentInfoNamespace("de")));
			Assert.Equal(@"\\Globalization\de\M", PathOf(manager.GetCurrentInfoNamespace("de-")));
			Assert.Equal(@"\\Globalization\DE\M", PathOf(manager.GetCurrentInfoNamespace("-DE")));
		}

		[Fact]
		public void NewHolderReturnsAnExistingHolderWithoutWriting()
		{
			MemoryStore store = new MemoryStore();
			MessageBaseInfoHolder existing = new MessageBaseInfoHolder("M1");
			store.Values[DePath] = existing;

			// The holder already at DePath comes back as the same object, and the store still
			// holds only that one entry, so nothing was written.
			Assert.Same(existing, CreateManager(store).NewMessageBaseInfoHolder(Guid.Empty, "de-DE", "M1", new ExceptionListener("T")));
			Assert.Same(existing, store.Values[DePath]);
			Assert.Single(store.Values);
		}

		[Fact]
		public void UpdateFailsWhenTheStoreRecordsAnExceptionDespiteSuccess()
		{
			MemoryStore store = new MemoryStore();
			MessageManager manager = CreateManager(store);
			MessageBaseInfoHolder holder = new MessageBaseInfoHolder("M1");

			// With a null listener and no failure, the update succeeds and stores the holder at
			// DePath.
			Assert.True(manager.UpdateMessageBaseInfoHolder(Guid.Empty, "de-DE", holder, null));
			Assert.Same(holder, store.Values[DePath]);

			store.FailSet = true;
			// With FailSet the value is still written, but the recorded IOException turns the
			// result false.
			Assert.False(manager.UpdateMessageBaseInfoHolder(Guid.Empty, "de-DE", holder, new ExceptionListener("T")));
		}

		[Fact]
		public void GetMessageBaseInfoHolderReturnsNullWhenTheLookupFailed()
		{
			MemoryStore store = new MemoryStore();
			MessageManager manager = CreateManager(store);
			MessageBaseInfoHolder holder = new MessageBaseInfoHolder("M1");
			store.Values[DePath] = holder;

			Assert.Same(holder, manager.GetMessageBaseInfoHolder("de-DE", "M1", new ExceptionListener("T")));
			store.FailGet = true;
			// With FailGet the store still returns the holder, but the recorded error makes the
			// lookup give null.
			Assert.Null(manager.GetMessageBaseInfoHolder("de-DE", "M1", new ExceptionListener("T")));
		}

		[Fact]
		public void FillMessageBaseImportsEvenAfterAFailedLookupButReportsIt()
		{
			MemoryStore store = new MemoryStore();
			MessageManager manager = CreateManager(store);
			FillableMessage message = new FillableMessage();
			MessageBaseInfoHolder holder = new MessageBaseInfoHolder("M1");
			store.Values[DePath] = holder;

			Assert.True(manager.NoRemotingFillMessageBase("de-DE", message, new ExceptionListener("T")));
			Assert.Same(holder, message.Imported);

			message.Imported = null;
			store.FailGet = true;
			// After a lookup that records an error, the holder still reaches ImportFromInfoHolder,
			// yet the method returns false.
			Assert.False(manager.NoRemotingFillMessageBase("de-DE", message, new ExceptionListener("T")));
			Assert.Same(holder, message.Imported);
		}

		[Fact]
		public void MoveGoesFromTheOldCulturesMessagesToTheNewOnes()
		{
			MemoryStore store = new MemoryStore();

			Assert.True(CreateManager(store).MoveMessageBaseInfoHolder("de-DE", "M1", "en-US", "M2", Guid.Empty, new ExceptionListener("T")));

			// Exactly one MoveNodeTo call runs, from de-DE's path for M1 to en-US's path for M2,
			// whose country level US comes before language en.
			Assert.Equal(DePath + @" -> \\Globalization\US\en\Messages\M2", Assert.Single(store.Moves));
		}
	}
}
