/*
 * Round-trips a tree of exception listeners through an XML string. The root listener, a
 * sub-listener and a nested sub-listener each receive ten entries. The tree is written to a
 * string, read into a new listener named "Loaded", and printed through DebugLogI.
 */
using System;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Test
{
    public class TestForXmlSaveExceptionListener
    {
        static void VollMachen(ExceptionListener yListener)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    // The exception is actually thrown and caught, so each ExceptionInfo is built
                    // from a thrown exception rather than a freshly constructed one.
                    throw new SystemException("SuperEx!!!");
                }
                catch (Exception ex)
                {
                    yListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
            }
        }

        static string SaveListener()
        {
            var res = new ExceptionListener("TestListener");
            VollMachen(res);

            var subOne = res.NewSubListener("SubLi");
            VollMachen(subOne);

            VollMachen(subOne.NewSubListener("SubLi2"));

            return XmlHelper.WriteToStringAsXmlDocument(res);
        }

        static ExceptionListener LoadListener(string yContent)
        {
            var res = new ExceptionListener("Loaded");
            XmlHelper.FillFromStringAsXmlDocument(res, yContent);
            return res;
        }

        public static void Main()
        {
            // The calls run inside out: SaveListener builds and serializes the tree, LoadListener
            // parses it, and the result is printed.
            DebugLogI.WriteLine(LoadListener(SaveListener()));
        }
    }
}
