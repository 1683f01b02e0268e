/*
 * Console check of MSGMessage that opens one fixed .msg file and prints its delivery and submit
 * times, sender and attachment names. It then recurses into each embedded message, printing it the
 * same way and saving it to a new temp file, and waits for Enter before exiting.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.WindowsStorage;

namespace CALNETEC.Windows.Forms.WindowsStorage.Test
{
	public class TestForStorage
	{
		public static void Main()
		{
			using (MSGMessage curMessage = new MSGMessage(@"C:\Users\demo\Downloads\Unbenannt.msg"))
			{
				LogMessage(curMessage);
			}
			
			Console.ReadLine();
		}
		private static void LogMessage(MSGMessage curMessage)
		{
			Console.WriteLine("Delivery: {0}", curMessage.MessageDeliveryTime);
			Console.WriteLine("Submitted: {0}", curMessage.MessageSubmitTime);
			Console.WriteLine("From: {0}", curMessage.From);
			Console.WriteLine("From: {0}", curMessage.FromEMail);

			Console.WriteLine("Attachments: {0}", curMessage.Attachments.Count);
			int i = 0;
			foreach (MSGAttachment attachment in curMessage.Attachments)
			{
				i++;
				Console.WriteLine("Att#{0}: {1}", i, attachment.Filename);
			}

			foreach (MSGMessage innerMessage in curMessage.Messages)
			{
				LogMessage(innerMessage);
				string tempFilename = System.IO.Path.GetTempFileName();
				innerMessage.Save(tempFilename);
			}
		}
	}
}
