/*
 * Exercises messages built from a MessageBaseInfoHolder, an ordered list of text and parameter
 * blocks plus typed parameter declarations. The tests cover rendering, type-checked parameter
 * setting, binary serialization and parameter name matching that ignores case and surrounding
 * spaces. They also check that MessageManagerClient fills a message only from a holder delivered
 * without reported exceptions. TestMessage supplies the text shown while no holder is loaded, and
 * FakeManager lets a test choose the holder and whether an exception is reported.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CALNETEC.Common.Exceptions;
using CALNETEC.Globalization.Remoting.Messages;
using Xunit;

namespace CALNETEC.Tests.GlobalizationRemoting
{
	public class MessageTests
	{
		private class TestMessage : MessageBase
		{
			public TestMessage()
			{
			}
			public TestMessage(MessageBaseInfoHolder yInfoHolder) : base(yInfoHolder)
			{
			}
			/// <summary>
			/// Text a message shows while it has no holder; tests compare against it to see that
			/// filling did not happen.
			/// </summary>
			protected override string GetNotFilledMessageText()
			{
				return "nicht gefüllt";
			}
		}

		private class FakeManager : IMessageManager
		{
			public MessageBaseInfoHolder Holder;
			public bool Fail;
			public MessageBaseInfoHolder GetMessageBaseInfoHolder(string yCultureName, string yMessageId, ExceptionListener yExceptionListener)
			{
				// The exception is reported while Holder is still returned, so the client has to
				// look at the listener, not only at the result.
				if (Fail)
				{
					yExceptionListener.AddExceptionInfo(new ExceptionInfo(new IOException("weg")));
				}
				return Holder;
			}
		}

		/// <summary>"Datei" {n: Int32} "fehlt" {x, undeclared}</summary>
		private static MessageBaseInfoHolder CreateHolder()
		{
			MessageBaseInfoHolder holder = new MessageBaseInfoHolder("M1");
			holder.AddMessageBlock("Datei");
			holder.AddParameterBlock("n");
			holder.AddMessageBlock("fehlt");
			holder.AddParameterBlock("x");
			// Only n is declared; the x block stays undeclared, which rendering marks.
			holder.AddParameterInfo(new MessageBaseInfoHolder.MessageBaseParameterInfo("n", MessageBaseInfoHolder.MessageBaseParameterTypes.Int32));
			return holder;
		}

		[Fact]
		public void FilledMessageJoinsBlocksWithValuesAndMarksUndeclaredParameters()
		{
			Assert.Equal("nicht gefüllt", new TestMessage().Message);
			Assert.Equal("nicht gefüllt", new TestMessage(null).Message);

			TestMessage message = new TestMessage(CreateHolder());
			Assert.True(message.SetParameter("n", 3));
			// Blocks are joined with single spaces: n renders its value 3, and the undeclared x
			// renders a marker instead of a value.
			Assert.Equal("Datei 3 fehlt >>Parameter x nicht deklariert<<", message.Message);
		}

		[Fact]
		public void ImportedMessageKeepsTheHoldersIdAndExportsIt()
		{
			TestMessage message = new TestMessage(CreateHolder());

			Assert.Equal("M1", message.MessageId);
			Assert.Equal("M1", ((IMessageFillableByInfoHolder)message).ExportToInfoHolder().MessageId);
		}

		[Fact]
		public void ParametersKeepTheirDeclaredTypeAndNewNamesAreAdded()
		{
			TestMessage message = new TestMessage(CreateHolder());

			// n is declared Int32, so a string is refused and nothing is stored, which makes
			// GetParameter return the given default 5.
			Assert.False(message.SetParameter("n", "drei"));
			Assert.Equal(5, message.GetParameter("n", 5));
			Assert.True(message.SetParameter("n", 3));
			Assert.Equal(3, message.GetParameter("n", 0));
			// With a string default the Int32 value 3 is not returned; the default comes back
			// instead.
			Assert.Equal("d", message.GetParameter("n", "d"));

			// An undeclared name is still stored with its value although SetParameter returns
			// false, and the x block then renders it.
			Assert.False(message.SetParameter("x", "neu"));
			Assert.Equal("neu", message.GetParameter("x", ""));
			Assert.EndsWith("fehlt neu", message.Message);
		}

		[Fact]
		public void InfoHolderCrossesSerializationWithBlocksAndParameterTypes()
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream();
			formatter.Serialize(stream, CreateHolder());
			stream.Position = 0;
			MessageBaseInfoHolder copy = (MessageBaseInfoHolder)formatter.Deserialize(stream);

			Assert.Equal("M1", copy.MessageId);
			Assert.Equal(4, copy.Blocks.Length);
			Assert.Equal("fehlt", copy.Blocks[2].Inhalt);
			Assert.False(copy.Blocks[2].IsParameter);
			Assert.True(copy.Blocks[3].IsParameter);
			Assert.Single(copy.Parameters);
			Assert.Equal(MessageBaseInfoHolder.MessageBaseParameterTypes.Int32, copy.Parameters[0].Typ);
		}

		[Fact]
		public void ParameterNamesMatchWithoutCaseAndSpacesWhenReplacingRenamingAndDeleting()
		{
			MessageBaseInfoHolder holder = CreateHolder();

			// " N " matches n once trimmed and compared without case, so the declaration's type is
			// replaced instead of a second entry being added.
			holder.AddParameterInfo(new MessageBaseInfoHolder.MessageBaseParameterInfo(" N ", MessageBaseInfoHolder.MessageBaseParameterTypes.Double));
			Assert.Single(holder.Parameters);
			Assert.Equal(MessageBaseInfoHolder.MessageBaseParameterTypes.Double, holder.Parameters[0].Typ);
			Assert.True(holder.Blocks[1].IsParameter);

			holder.AddParameterBlock("n");
			// Renaming changes both the declaration and the content of the matching parameter
			// block.
			Assert.True(holder.RenameParameter("N", "anzahl"));
			Assert.Equal("anzahl", holder.Parameters[0].Name);
			Assert.Equal(MessageBaseInfoHolder.MessageBaseParameterTypes.Double, holder.Parameters[0].Typ);
			Assert.Equal("anzahl", holder.Blocks[1].Inhalt);

			Assert.True(holder.DeleteParameter("ANZAHL"));
			Assert.False(holder.ParameterExists("anzahl"));
			// Deleting keeps the block but turns it into a plain text block.
			Assert.False(holder.Blocks[1].IsParameter);
			Assert.False(holder.DeleteParameter("anzahl"));
		}

		[Fact]
		public void ClientFillsTheMessageOnlyFromAHolderDeliveredWithoutExceptions()
		{
			FakeManager manager = new FakeManager();
			MessageManagerClient client = new MessageManagerClient(manager);
			TestMessage message = new TestMessage();

			Assert.False(client.FillMessageBase("de-AT", message));
			manager.Holder = CreateHolder();
			manager.Fail = true;
			Assert.False(client.FillMessageBase("de-AT", message));
			Assert.Equal("nicht gefüllt", message.Message);

			manager.Fail = false;
			Assert.True(client.FillMessageBase("de-AT", message));
			// n was never set on this message, so the Int32 parameter renders as 0.
			Assert.StartsWith("Datei 0 fehlt", message.Message);
		}
	}
}
