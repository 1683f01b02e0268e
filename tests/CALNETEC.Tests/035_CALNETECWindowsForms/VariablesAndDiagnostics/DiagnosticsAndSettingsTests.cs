/*
 * Checks diagnostic logging, notification settings and handling, the XML compactor, and the
 * parsing of data import fields. The debug log is tried before and after activation, for a class
 * that is switched on and one that is not. The stop watch is checked for the indentation of
 * entries between its start and end. Notification settings are round-tripped through the XML
 * helper. The manager's non-public confirm handler is called by reflection, with and without a
 * refusing subscriber. The compactor writes a node and then reads the same node back.
 */
using System;
using System.Reflection;
using System.Xml;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DataImport;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.Notifications;
using CALNETEC.Windows.Forms.XmlHelpers;
using Xunit;

namespace CALNETEC.Tests.WindowsFormsControls
{
	public class DiagnosticsAndSettingsTests
	{
		[Fact]
		public void DebugLogTakesEntriesOnlyWhileActiveAndForSwitchedOnClasses()
		{
			PELMETRADebugLog log = new PELMETRADebugLog();
			log.SetDebugLogOption(PELMETRADebugClass.E2KLISTVIEWS, true);
			// The class is switched on but the log is not yet active, so nothing is taken and an
			// empty string comes back.
			Assert.Equal("", log.AddIfActive(PELMETRADebugClass.E2KLISTVIEWS, "x {0}", 1));

			log.SetActive(true);
			// The log is now active, but TREEVIEWS was never switched on, so the result is empty
			// again. The LISTVIEWS entry is formatted with its argument and is the only entry
			// kept.
			Assert.Equal("", log.AddIfActive(PELMETRADebugClass.E2KTREEVIEWS, "y"));
			Assert.Equal("x 1", log.AddIfActive(PELMETRADebugClass.E2KLISTVIEWS, "x {0}", 1));
			Assert.Single(log.GetList());

			// A class can also be switched on by a plain string name.
			log.SetDebugLogOption("NEU", true);
			Assert.True(log.Classes.IsActive("NEU"));
		}

		[Fact]
		public void StopWatchIndentsTheEntriesBetweenStartAndEnd()
		{
			PELMETRADiagnoseLogBase log = new PELMETRADiagnoseLogBase();
			log.SetActive(true);
			log.AddStopWatchStart("C", "start");
			log.AddInfo("C", "inner");
			log.AddStopWatchEnd("C", "end");

			// The start and end entries stay at indent 0, and the entry between them gets indent
			// 1.
			PELMETRADiagnoseLogEntry[] entries = log.GetListByLastWaterMark();
			Assert.Equal(3, entries.Length);
			Assert.True(entries[0].IsStopWatchStart);
			Assert.Equal(0, entries[0].Indent);
			Assert.Equal(1, entries[1].Indent);
			Assert.Equal(0, entries[2].Indent);
		}

		[Fact]
		public void NotificationSettingsSurviveXmlWithSubscriptions()
		{
			PELMETRANotificationUserSettings settings = new PELMETRANotificationUserSettings();
			settings.AutoHideInterval = 12;
			settings.Position = PELMETRANotificationPosition.ApplicationMainForm;
			settings.MessageSubscriptions.Add(new PELMETRANotificationUserSettings.PELMETRANotificationMessageSubscription("MAIL", false, PELMETRANotificationSoundType.Alarm02));

			PELMETRANotificationUserSettings copy = new PELMETRANotificationUserSettings();
			// The settings are written to an XML string, and a fresh object is filled from that
			// string.
			XmlHelper.FillFromStringAsXmlDocument(copy, XmlHelper.WriteToStringAsXmlDocument(settings));

			Assert.Equal(12, copy.AutoHideInterval);
			Assert.Equal(PELMETRANotificationPosition.ApplicationMainForm, copy.Position);
			Assert.Equal(PELMETRANotificationSoundType.Alarm02, Assert.Single(copy.MessageSubscriptions).PlaySound);
			// The MAIL subscription was stored as off, so it is inactive. A message type without
			// any subscription counts as active.
			Assert.False(copy.IsSubscriptionActive("MAIL", true));
			Assert.True(copy.IsSubscriptionActive("OTHER", true));
		}

		[Fact]
		public void ConfirmActionRemovesTheMessageUnlessASubscriberRefuses()
		{
			using (PELMETRANotificationManager manager = new PELMETRANotificationManager())
			{
				MethodInfo handle = typeof(PELMETRANotificationManager).GetMethod("OnPELMETRAHandleNotificationMessageEvent", BindingFlags.Instance | BindingFlags.NonPublic);
				PELMETRANotificationMessageHandleEventArgs undecided = new PELMETRANotificationMessageHandleEventArgs(new PELMETRANotificationMessage("MAIL", Guid.NewGuid(), "C", "T"), PELMETRANotificationActionType.Confirm);
				// With no subscriber attached, a confirm action ends with the message confirmed
				// and removed.
				handle.Invoke(manager, new object[] { undecided });
				Assert.True(undecided.ConfirmResult.ConfirmedAndRemoved);

				// A subscriber that sets the result to false keeps the message from being removed.
				manager.PELMETRAHandleNotificationMessage += (s, e) => e.ConfirmResult.SetResult(false);
				PELMETRANotificationMessageHandleEventArgs refused = new PELMETRANotificationMessageHandleEventArgs(new PELMETRANotificationMessage("MAIL", Guid.NewGuid(), "C", "T"), PELMETRANotificationActionType.Confirm);
				handle.Invoke(manager, new object[] { refused });
				Assert.False(refused.ConfirmResult.ConfirmedAndRemoved);
			}
		}

		[Fact]
		public void CompactorReadsAttributesAndSubNodesAndSkipsEmptyValuesOnRequest()
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("R"));
			using (PELMETRAXmlCompactor writer = PELMETRAXmlCompactor.GetWriter(root, doc, false))
			{
				writer.Write("A", 5);
				// As the assertions show, the empty B is not written at all, while C is written as
				// an attribute rather than a child element.
				writer.WriteObject("B", "", true, null);
				writer.WriteObject("C", true, false, true);
			}
			Assert.Equal("5", root["A"].InnerText);
			Assert.Null(root["B"]);
			Assert.Equal("true", root.Attributes["C"].Value);

			using (PELMETRAXmlCompactor reader = PELMETRAXmlCompactor.GetReader(root))
			{
				// A is read from its child element. B is missing, so the default of 7 comes back.
				// C is read from its attribute.
				Assert.Equal(5, reader.Read("A", 0));
				Assert.Equal(7, reader.Read("B", 7));
				Assert.Equal(true, reader.ReadObject("C", false, null));
			}
		}

		[Fact]
		public void ImportFieldsSplitTheirColumnNameAndParseByDataType()
		{
			// The column name keeps the full dotted name, and the Integer type parses 42 into a
			// number.
			PELMETRADataImportFieldDefinition amount = new PELMETRADataImportFieldDefinition("I", "Orders.Amount", PELMETRADataImportFieldDataType.Integer, "0", false);
			Assert.Equal("Orders.Amount", amount.ColumnName);
			Assert.Equal(42, amount.ParseFromStringUsingDataType("42"));

			Guid id = Guid.NewGuid();
			Assert.Equal(id, new PELMETRADataImportFieldDefinition("I", "A.B", PELMETRADataImportFieldDataType.Guid, "", false).ParseFromStringUsingDataType(id.ToString()));
			// String values are trimmed, and the Undefined type parses to null.
			Assert.Equal("x", new PELMETRADataImportFieldDefinition("I", "A.B", PELMETRADataImportFieldDataType.String, "", false).ParseFromStringUsingDataType(" x "));
			Assert.Null(new PELMETRADataImportFieldDefinition("I", "A.B", PELMETRADataImportFieldDataType.Undefined, "", false).ParseFromStringUsingDataType("1"));
		}
	}
}
