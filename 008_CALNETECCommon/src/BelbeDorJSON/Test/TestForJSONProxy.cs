/*
 * Exercises the file proxy. Main loads a JSON file, walks the root object's "Anlagen" array and
 * takes each element's "Datei" simple value. It copies that value's bytes into a scratch
 * TransferStream. DebugLogValue prints a value tree recursively with one space of indent per
 * level; Main does not call it.
 */
using System.Linq;

namespace CALNETEC.Common.BelbeDorJSON.Test
{
    class TestForJSONProxy
    {

        public static void Main()
        {
            string filePath = @"C:\Users\demo\AppData\Local\Content.CALNETEC\83db4666-57a8-4793-a73d-04f7a2f368e0.json";
            // The whole file is read inside FromFile, before any lookup below runs.
            using(JSONFileProxy jfp = JSONFileProxy.FromFile(filePath))
            {
                using (ManagedResourceDisposer rd = new ManagedResourceDisposer())
                {
                    var docO = jfp.DocObject;
                    // Null at any step when the root object, the property or the array is missing;
                    // elements that are not objects map to null.
                    var anlagen = docO?.GetPropertyArrayValues("Anlagen")?.
                        Select(v => v.AsObject?.GetPropertySimpleValue("Datei"));
                    if(anlagen != null)
                    {
                        foreach(var anlage in  anlagen)
                        {
                            using (TransferStream tfs = TransferStream.CreateInstance())
                            {
                                // Copies the bytes out, base64-decoding them when the value is a
                                // string. The target stream is discarded when the using ends.
                                anlage.ReadBytes(tfs);
                            }
                        }
                    }
                }
            }
        }

        static void HandleArrayValue(JSONValueBase v)
        {

        }

        static void DebugLogValue(int yDepth, string yContext, JSONValueBase yJVal)
        {
            // Example: depth 2 gives a prefix of two spaces, and each nesting level adds one more.
            string prefix = new string(' ', yDepth);
            if (yJVal != null)
            {
                switch (yJVal.ValueTyp)
                {
                    case JSONValueTyp.Null:
                        DebugLogI.WriteLine(prefix + yContext + ": NULL");
                        break;
                    case JSONValueTyp.Simple:
                        {
                            JSONSimpleValue jsv = yJVal as JSONSimpleValue;
                            DebugLogI.WriteLine(prefix + yContext + ": " + jsv.ValueAsString);
                        }
                        break;
                    case JSONValueTyp.Array:
                        {
                            JSONArrayValue jav = yJVal as JSONArrayValue;
                            DebugLogI.WriteLine(prefix + yContext + ": [");
                            for (int i = 0; i < jav.Values.Count; i++)
                            {
                                JSONValueBase avi = jav.Values[i];
                                DebugLogValue(yDepth + 1, string.Format("[{0}]", i), avi);
                            }
                            DebugLogI.WriteLine(prefix + "]");
                        }
                        break;
                    case JSONValueTyp.Object:
                        {
                            JSONObjectValue jov = yJVal as JSONObjectValue;
                            DebugLogI.WriteLine(prefix + yContext + ": {");
                            // Properties print under their name and comments with an empty
                            // context; other tokens are skipped.
                            foreach (JSONTokenBase jt in jov.Tokens)
                            {
                                JSONTokenProperty jp = jt as JSONTokenProperty;
                                if (jp != null)
                                {
                                    DebugLogValue(yDepth + 1, jp.Name ?? "", jp.Value);
                                }
                                else
                                {
                                    JSONCommentValue jc = jt as JSONCommentValue;
                                    if(jc != null)
                                    {
                                        DebugLogValue(yDepth + 1, "", jc);
                                    }
                                }
                            }
                            DebugLogI.WriteLine(prefix + "}");
                        }
                        break;
                    case JSONValueTyp.Comment:
                        {
                            JSONCommentValue jc = yJVal as JSONCommentValue;
                            // There is no ": " separator here, so the context runs straight into
                            // the label.
                            DebugLogI.WriteLine(prefix + yContext + "Kommentar: " + jc.Text);
                        }
                        break;
                }
            }
            else
            {
                // A missing value prints the same as a JSON null.
                DebugLogI.WriteLine(prefix + yContext + ": NULL");
            }
        }
    }
}
