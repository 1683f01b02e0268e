/*
 * Opens text viewer windows for several kinds of content: plain text, RTF, a document object, a
 * stream, a file, or an object written out as XML. Each nested viewer class has overloads that
 * build a new PELMETRAFormTextViewer with the caption, hand it the content through the matching
 * setter, and show it modelessly. Every call therefore opens its own window and returns at once.
 * The manager exposes one instance of each viewer as a public field, so callers reach them through
 * a manager instance, for example manager.Files.ShowTextFile.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

using CALNETEC.Common.Document;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;


using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Controls;


using CALNETEC.Windows.Forms.Documents;

namespace CALNETEC.Windows.Forms.Viewers
{
   public sealed class PELMETRAViewerManager
   {
      /// <summary>
      /// Builds the form without showing it. The customizer is not run now but attached to
      /// PELMETRAAfterRestoreSettings, so it acts on the form once that event fires.
      /// </summary>
      private static PELMETRAFormTextViewer InternShowTextViewer(string yCaption, Action<PELMETRAFormTextViewer> yCustomizer = null)
      {
         var form = new PELMETRAFormTextViewer(yCaption);

         if (yCustomizer != null)
            form.PELMETRAAfterRestoreSettings += delegate { yCustomizer(form); };

         return form;
      }

      public class RTFViewer
      {
         /// <summary>
         /// This is the only overload that accepts a customizer. The content is set before Show,
         /// and the parent is passed to Show as given.
         /// </summary>
         public void ShowRTFText(IWin32Window yParent, string yCaption, string yRTFText, Action<PELMETRAFormTextViewer> yCustomizer)
         {
            var frm = InternShowTextViewer(yCaption, yCustomizer);

            frm.PELMETRASetRTFText(yRTFText);
            frm.Show(yParent);
         }

         public void ShowRTFText(string yCaption, string yRTFText)
         {
            // Same as the overload above, but without the AfterRestoreSettings hook.
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetRTFText(yRTFText);
            frm.Show();
         }
         /// <summary>
         /// A null parent opens the window without an owner instead of passing null to Show.
         /// </summary>
         public void ShowRTFText(IWin32Window yParent, string yCaption, string yRTFText)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetRTFText(yRTFText);
            if(yParent != null)
               frm.Show(yParent);
            else
               frm.Show();
         }

      }

      public class PELMETRADocumentViewer
      {
         /// <summary>
         /// As with the plain-text variants, the document is set on the form before it is shown.
         /// </summary>
         public void ShowPELMETRADocument(string yCaption, PELMETRADocument yPELMETRADocument)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetPELMETRADocument(yPELMETRADocument);
            frm.Show();
         }
          public void ShowPELMETRADocument(IWin32Window yParent, string yCaption, PELMETRADocument yPELMETRADocument)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetPELMETRADocument(yPELMETRADocument);
            if(yParent != null)
               frm.Show(yParent);
            else
               frm.Show();
         }

      }

      public class PlainTextViewer
      {
         public void ShowText(string yCaption, string yPlainText)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetPlainText(yPlainText);
            frm.Show();
         }

         public void ShowText(IWin32Window yParent, string yCaption, string yPlainText)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetPlainText(yPlainText);

            if (yParent != null)
               frm.Show(yParent);
            else
               frm.Show();
         }

         /// <summary>
         /// The two flags go to the form's constructor, which decides what they enable.
         /// </summary>
         public void ShowText(IWin32Window yParent, string yCaption, string yPlainText, bool yAllowOpenFile, bool yAllowPasteText)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption, yAllowOpenFile, yAllowPasteText);
            frm.PELMETRASetPlainText(yPlainText);

            if (yParent != null)
               frm.Show(yParent);
            else
               frm.Show();
         }

      }

      public class StreamViewer
      {
         public void ShowTextStream(string yCaption, Stream yStream)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetStream(yStream);
            frm.Show();
         }
         /// <summary>
         /// Unlike the parent overloads in the other viewers, these pass the parent straight to
         /// Show without checking it for null.
         /// </summary>
         public void ShowTextStream(IWin32Window yParent, string yCaption, Stream yStream)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetStream(yStream);
            frm.Show(yParent);
         }

         /// <summary>
         /// The encoding is handed to the form together with the stream.
         /// </summary>
         public void ShowTextStream(string yCaption, Stream yStream, Encoding yEncoding)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetStream(yStream, yEncoding);
            frm.Show();
         }
         public void ShowTextStream(IWin32Window yParent, string yCaption, Stream yStream, Encoding yEncoding)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetStream(yStream, yEncoding);
            frm.Show(yParent);
         }
      }

      /// <summary>
      /// Takes a file name rather than an open stream; reading the file is left to the form's
      /// PELMETRASetFile.
      /// </summary>
      public class FileViewer
      {
         public void ShowTextFile(string yCaption, string yFileName)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetFile(yFileName);
            frm.Show();
         }
         public void ShowTextFile(IWin32Window yParent, string yCaption, string yFileName)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetFile(yFileName);
            if(yParent != null)
               frm.Show(yParent);
            else
               frm.Show();
         }

         public void ShowTextFile(string yCaption, string yFileName, Encoding yEncoding)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetFile(yFileName, yEncoding);
            frm.Show();
         }
         public void ShowTextFile(IWin32Window yParent, string yCaption, string yFileName, Encoding yEncoding)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            frm.PELMETRASetFile(yFileName, yEncoding);
            frm.Show(yParent);
         }

      }

      public class XMLTextViewer
      {
         /// <summary>
         /// XmlHelper first writes the object as an XML document into a string, and that string is
         /// then shown through the plain-text setter.
         /// </summary>
         public void ShowAsXmlDocument(string yCaption, IXmlNodeSaveable yIXmlNodeSaveableObject)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            string res = XmlHelper.WriteToStringAsXmlDocument(yIXmlNodeSaveableObject);
            frm.PELMETRASetPlainText(res);
            frm.Show();
         }

         public void ShowAsXmlDocument(IWin32Window yParent, string yCaption, IXmlNodeSaveable yIXmlNodeSaveableObject)
         {
            PELMETRAFormTextViewer frm = new PELMETRAFormTextViewer(yCaption);
            string res = XmlHelper.WriteToStringAsXmlDocument(yIXmlNodeSaveableObject);
            frm.PELMETRASetPlainText(res);
            frm.Show(yParent);
         }
      }

      #region ViewerServices

      /// <summary>
      /// The nested viewer classes have no fields, so one set per manager serves any number of
      /// calls.
      /// </summary>
      public PlainTextViewer PlainText				= new PlainTextViewer();
      public RTFViewer RTF	= new RTFViewer();
      public XMLTextViewer XML						= new XMLTextViewer();
      public PELMETRADocumentViewer DOC				= new PELMETRADocumentViewer();
      public StreamViewer Streams					= new StreamViewer();
      public FileViewer Files						= new FileViewer();
    #endregion // ViewerServices
}
}
