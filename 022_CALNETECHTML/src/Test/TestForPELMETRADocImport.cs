/*
 * Builds a PELMETRADocument by hand, imports it into an HTMLDocument and saves the result as a
 * file. The source has a default font and two paragraphs: one with three tab stops and text runs
 * that start at the next tab position, and a clone of it whose first tab stop has been switched
 * from left to right aligned.
 */
using System;
using CALNETEC.Common.Document;
using CALNETEC.Common;

namespace CALNETEC.HTML.Test
{
    class TestForPELMETRADocImport
    {
        public static void Main()
        {
            PELMETRADocument doc = new PELMETRADocument();
            // The default font is made to exist before its name, size and colour are set on the
            // following lines.
            doc.DocumentInfo.EnsureDefaultFontExists();

            doc.DocumentInfo.DefaultFont.Name = "Tahoma";
            doc.DocumentInfo.DefaultFont.SizeInPoints = 12;
            doc.DocumentInfo.DefaultFont.Color = System.Drawing.Color.DarkKhaki;

            //Paragraph
            PELMETRADocParagraph paragraph = new PELMETRADocParagraph();
            doc.Paragraphs.Add(paragraph);

            //Tabulatoren
            paragraph.Tabulators.Add(30, PELMETRADocParagraphTabulatorType.Left);
            // Tab stops at 30 (left), 45 (right) and 50 (left); the runs below step through them.
            paragraph.Tabulators.Add(45, PELMETRADocParagraphTabulatorType.Right);
            paragraph.Tabulators.Add(50, PELMETRADocParagraphTabulatorType.Left);

            //TestTextRun
            PELMETRADocTextRun run = new PELMETRADocTextRun("Test1");
            paragraph.TextRuns.Add(run);
            
            //speziellen run
            run = new PELMETRADocTextRun("Test2");
            // From here on each run starts at the next tab position. Six runs do so, against three
            // tab stops.
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);

            run = new PELMETRADocTextRun("Test3");
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);
                        
            run = new PELMETRADocTextRun("Test3");
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);
                        
            run = new PELMETRADocTextRun("Test3");
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);
                        
            run = new PELMETRADocTextRun("Test3");
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);

            run = new PELMETRADocTextRun("Test3");
            run.StartAtNextTabPosition = true;
            paragraph.TextRuns.Add(run);

            

            //nochmal einen paragraph vollsätndig mit gleichen wert
            PELMETRADocParagraph paragraph2 = DeepCloner.CloneWithSerialize(paragraph);
            // The clone gets a right-aligned first tab stop, so the two paragraphs differ only
            // there.
            paragraph2.Tabulators[0].Type = PELMETRADocParagraphTabulatorType.Right;
            doc.Paragraphs.Add(paragraph2);





            HTMLDocument htmlDoc = new HTMLDocument();
            // The whole PELMETRA document is converted into the HTML document, which is then saved
            // to a fixed path on drive C.
            htmlDoc.ImportFrom(doc);
            htmlDoc.Save("C:\\test.htm");

        }
    }
}
