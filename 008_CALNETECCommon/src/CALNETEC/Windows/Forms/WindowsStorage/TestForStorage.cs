/*
 * Hands a fixed .msg file path to MSGMessage and prints the message's delivery and submit times,
 * sender name and address, and attachment count. It then lists each attachment's file name and
 * waits for Enter before exiting.
 */
using System;
using System.Linq;
using CALNETEC.Common.WindowsStorage;

namespace CALNETEC.Windows.Forms.WindowsStorage
{
  public class TestForStorage
  {
    public static void Main()
    {
      string filename= @"e:\work\fibu.msg";
      using (MSGMessage mm = new MSGMessage(filename))
      {
        Console.WriteLine("Delivery: {0}", mm.MessageDeliveryTime);
        Console.WriteLine("Submitted: {0}", mm.MessageSubmitTime);
        Console.WriteLine("From: {0}", mm.From);
        Console.WriteLine("From: {0}", mm.FromEMail);
        Console.WriteLine("Attachments: {0}", mm.Attachments.Count);
        // The counter is raised before printing, so attachments are numbered from 1.
        int index = 0;
        foreach (MSGAttachment mmsg in mm.Attachments)
        {
          index++;
          Console.WriteLine("Att#{0}: {1}", index, mmsg.Filename);
        }
      }
      Console.ReadLine();
    }
  }
}
