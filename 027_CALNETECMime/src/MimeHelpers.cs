/*
 * Static helpers for reading and classifying MIME header data. Content types are parsed through
 * MimeHeaderExtContentType and then tested for PDF or zip kinds, and file extensions are mapped to
 * content-type strings. Header parameter lists are split into attribute/value pairs, with numbered
 * continuation sections joined. A single extended parameter is split into charset, language and
 * percent-decoded text. Body content in base64 or quoted-printable is decoded through the
 * framework's internal mail encoder, reached by reflection, and Content-Transfer-Encoding values
 * are mapped to TransferEncoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Mime
{
	/// <summary>
	/// Summary description for MimeHelpers.
	/// </summary>
	[Serializable]
	public static class MimeHelpers
	{
		#region Methods

		/// <summary>
		/// True for application or text media types whose subtype contains "pdf", so both
		/// "application/pdf" and "application/x-pdf" match. Contains compares case-sensitively
		/// against the subtype text the parser returns.
		/// </summary>
		public static bool IsPDFFileContentType(string yContentType)
		{
			ParseContentType(yContentType, out var mediaType, out var subType);
			return (mediaType == MimeMediaType.application || mediaType == MimeMediaType.text) && subType.Contains("pdf");
		}

		/// <summary>
		/// Application and multipart types count as zip only when the subtype contains "zip", as in
		/// "application/x-zip-compressed". The gzip media type always counts, and any other media
		/// type returns false.
		/// </summary>
		public static bool IsZipFileContentType(string yContentType)
		{
			ParseContentType(yContentType, out var mediaType, out var subType);
			return mediaType switch
			{
				MimeMediaType.application => subType.Contains("zip"),
				MimeMediaType.gzip => true,
				MimeMediaType.multipart => subType.Contains("zip"),
				_ => false
			};
		}

		/// <summary>
		/// Shorter overload for callers that do not need the multipart subtype, which is discarded.
		/// </summary>
		public static void ParseContentType(string yContentType, out MimeMediaType yMediaType, out string yMediaSubType)
		{
			ParseContentType(yContentType, out yMediaType, out yMediaSubType, out _);
		}

		/// <summary>
		/// Parsing is done entirely by MimeHeaderExtContentType.ParseFromString; this method only
		/// copies the media type, subtype text and multipart subtype into the out parameters.
		/// </summary>
		public static void ParseContentType(string yContentType, out MimeMediaType yMediaType, out string yMediaSubType, out MimeMediaMultipartSubType yMultipartSubType)
		{
			MimeHeaderExtContentType mimeHeaderExtContentType = new MimeHeaderExtContentType();
			mimeHeaderExtContentType.ParseFromString(yContentType);
			yMediaType = mimeHeaderExtContentType.MediaType;
			yMediaSubType = mimeHeaderExtContentType.SubTypeText;
			yMultipartSubType = mimeHeaderExtContentType.MultipartSubType;
		}

		/// <summary>
		/// Unlisted extensions fall back to "application/" plus the normalized extension. The
		/// switch puts a leading dot back on the normalized value, so every case is written dotted
		/// and in lower case. For example, if normalization turns ".PDF" into "pdf", no case
		/// matches and the result is "application/pdf".
		/// </summary>
		public static string GetContentTypeFromExtension(string yExtension)
		{
			string extensionLc = FileHelper.EnsureNonDottedLowerExtension(yExtension);
			string ret = $"application/{extensionLc}";
			switch ("." + extensionLc)
			{
				case ".docx":
					ret = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
					break;
				case ".doc":
					ret = "application/msword";
					break;
				case ".bmp":
					ret = "image/bmp";
					break;
				case ".css":
					ret = "text/css";
					break;
				case ".gif":
					ret = "image/gif";
					break;
				case ".ico":
					ret = "image/x-icon";
					break;
				case ".htm":
				case ".html":
					ret = "text/html";
					break;
				case ".jpe":
				case ".jpeg":
				case ".jpg":
					ret = "image/jpeg";
					break;
				case ".js":
					ret = "application/x-javascript";
					break;
				case ".fif":
					ret = "application/fractals";
					break;
				case ".hta":
					ret = "application/hta";
					break;
				case ".hqx":
					ret = "application/mac-binhex40";
					break;
				case ".vsi":
					ret = "application/ms-vsi";
					break;
				case ".p10":
					ret = "application/pkcs10";
					break;
				case ".p7m":
					ret = "application/pkcs7-mime";
					break;
				case ".p7s":
					ret = "application/pkcs7-signature";
					break;
				case ".crl":
					ret = "application/pkix-crl";
					break;
				case ".ps":
					ret = "application/postscript";
					break;
				case ".setpay":
					ret = "application/set-payment-initiation";
					break;
				case ".setreg":
					ret = "application/set-registration-initiation";
					break;
				case ".sst":
					ret = "application/vnd.ms-pki.certstore";
					break;
				case ".pko":
					ret = "application/vnd.ms-pki.pko";
					break;
				case ".cat":
					ret = "application/vnd.ms-pki.seccat";
					break;
				case ".stl":
					ret = "application/vnd.ms-pki.stl";
					break;
				case ".wpl":
					ret = "application/vnd.ms-wpl";
					break;
				case ".xps":
					ret = "application/vnd.ms-xpsdocument";
					break;
				case ".z":
					ret = "application/x-compress";
					break;
				case ".tgz":
					ret = "application/x-compressed";
					break;
				case ".gz":
					ret = "application/x-gzip";
					break;
				case ".ins":
					ret = "application/x-internet-signup";
					break;
				case ".iii":
					ret = "application/x-iphone";
					break;
				case ".jtx":
					ret = "application/x-jtx+xps";
					break;
				case ".latex":
					ret = "application/x-latex";
					break;
				case ".nix":
					ret = "application/x-mix-transfer";
					break;
				case ".application":
					ret = "application/x-ms-application";
					break;
				case ".wmd":
					ret = "application/x-ms-wmd";
					break;
				case ".wmz":
					ret = "application/x-ms-wmz";
					break;
				case ".xbap":
					ret = "application/x-ms-xbap";
					break;
				case ".p12":
					ret = "application/x-pkcs12";
					break;
				case ".p7b":
					ret = "application/x-pkcs7-certificates";
					break;
				case ".p7r":
					ret = "application/x-pkcs7-certreqresp";
					break;
				case ".sit":
					ret = "application/x-stuffit";
					break;
				case ".tar":
					ret = "application/x-tar";
					break;
				case ".man":
					ret = "application/x-troff-man";
					break;
				case ".cer":
					ret = "application/x-x509-ca-cert";
					break;
				case ".zip":
					ret = "application/zip";
					break;
				case ".xaml":
					ret = "application/xaml+xml";
					break;
				case ".aiff":
					ret = "audio/aiff";
					break;
				case ".au":
					ret = "audio/basic";
					break;
				case ".mid":
					ret = "audio/midi";
					break;
				case ".mp3":
					ret = "audio/mp3";
					break;
				case ".m3u":
					ret = "audio/mpegurl";
					break;
				case ".wav":
					ret = "audio/wav";
					break;
				case ".wax":
					ret = "audio/x-ms-wax";
					break;
				case ".wma":
					ret = "audio/x-ms-wma";
					break;
				case ".png":
					ret = "image/png";
					break;
				case ".tiff":
					ret = "image/tiff";
					break;
				case ".dwfx":
					ret = "model/vnd.dwfx+xps";
					break;
				case ".323":
					ret = "text/h323";
					break;
				case ".uls":
					ret = "text/iuls";
					break;
				case ".txt":
					ret = "text/plain";
					break;
				case ".wsc":
					ret = "text/scriptlet";
					break;
				case ".htt":
					ret = "text/webviewhtml";
					break;
				case ".htc":
					ret = "text/x-component";
					break;
				case ".vcf":
					ret = "text/x-vcard";
					break;
				case ".xml":
					ret = "text/xml";
					break;
				case ".avi":
					ret = "video/avi";
					break;
				case ".mpeg":
					ret = "video/mpeg";
					break;
				case ".asx":
					ret = "video/x-ms-asf";
					break;
				case ".wm":
					ret = "video/x-ms-wm";
					break;
				case ".wmv":
					ret = "video/x-ms-wmv";
					break;
				case ".wmx":
					ret = "video/x-ms-wmx";
					break;
				case ".wvx":
					ret = "video/x-ms-wvx";
					break;
			}
			return ret;
		}

		/// <summary>
		/// Splits a line at the first occurrence of the separator into key and value, trimming
		/// neither, so "Subject: Hi" with ':' gives "Subject" and " Hi". An empty line, or one
		/// without the separator, yields two empty strings. A separator in the last position gives
		/// an empty value.
		/// </summary>
		public static KeyValuePair<string, string> GetKeyValuePairFromLine(this string yLine, char ySeparator)
		{
			string key = string.Empty;
			string val = string.Empty;
			if (!yLine.Equals(string.Empty))
			{
				int separatorPos = yLine.IndexOf(ySeparator);
				if (separatorPos > -1)
				{
					key = yLine.Substring(0, separatorPos);
					val = separatorPos + 1 > yLine.Length - 1 ? string.Empty : yLine.Substring(separatorPos + 1);
				}
			}
			KeyValuePair<string, string> pair = new KeyValuePair<string, string>(key, val);
			return pair;
		}

		// Reduces leading white space of a line to its first white space character
		public static string ShortenWhiteSpaces(this string yLine)
		{
			// The line must be non-empty, because its first character is read directly; for
			// example "  \tabc" becomes " abc".
			char firstChar = yLine[0];
			if (Char.IsWhiteSpace(firstChar))
			{
				// An empty trim array makes TrimStart remove all leading white space, and the
				// saved first character is then put back in front.
				yLine = yLine.TrimStart(System.Array.Empty<char>());
				yLine = firstChar + yLine;
			}
			return yLine;
		}

		/// <summary>
		/// Removes parenthesized comments by deleting innermost pairs over repeated passes, since
		/// the pattern cannot span an opening parenthesis. "a (b (c) d) e" loses "(c)" on the first
		/// pass and "(b  d)" on the second, leaving "a  e". An unmatched parenthesis stays in
		/// place.
		/// </summary>
		public static string RemoveComments(this string yHeaderContent)
		{
			string s1 = yHeaderContent;
			Regex r = new Regex(@"[\(][^\(]*?[\)]");
			while (r.IsMatch(s1))
			{
				s1 = r.Replace(s1, "");
			}
			return s1;
		}

		/// <summary>
		/// Trims double quotes, backslashes, tabs, spaces and angle brackets from both ends only;
		/// the same characters inside the value are kept.
		/// </summary>
		public static string CleanString(string yValue)
		{
			string s1 = yValue;
			char[] trimChars = new char[] {'\"', '\\', '\t', ' ', '<', '>'};
			return s1.Trim(trimChars);
		}

		/// <summary>
		/// Returns the largest integer value defined in MimeDispositionNotificationType. The search
		/// starts from 0, so an enum whose values are all negative gives 0.
		/// </summary>
		public static int GetEnumUpperbound()
		{
			int enumUpperBound = 0;
			foreach (int notificationType in Enum.GetValues(typeof(MimeDispositionNotificationType)))
			{
				if (notificationType > enumUpperBound)
				{
					enumUpperBound = notificationType;
				}
			}
			return enumUpperBound;
		}

		/// <summary>
		/// Splits a header value at every ';' and drops the first segment, which is the part before
		/// any parameter. Each remaining segment becomes an attribute/value pair, with quotes,
		/// backslashes, spaces and tabs trimmed from the value. Sections written as attr*0, attr*1
		/// and so on are joined under the first section's attribute text as long as each section
		/// number exceeds the previous one. Any other segment closes the pending pair and starts a
		/// new one. Every segment after the first must contain '='.
		/// </summary>
		public static List<KeyValuePair<string, string>> ParseParameters(string yContent)
		{
			List<KeyValuePair<string, string>> retParameter = new List<KeyValuePair<string, string>>();
			string curAttrib = string.Empty;
			string prevAttrib = string.Empty;
			string curVal = string.Empty;
			string prevVal = string.Empty;
			int curCount = 0;
			int prevCount = 0;
			// Split always returns at least one element. Input without ';' therefore leaves rPars
			// empty, and the result is a single pair with empty key and value.
			string[] pars = yContent.Split(new char[] {';'});
			string[] rPars = new string[pars.Length - 1];
			Array.Copy(pars, 1, rPars, 0, pars.Length - 1);
			StringBuilder sb = new StringBuilder();
			int positionSep = -1;
			foreach (string rPar in rPars)
			{
				string[] attrNVal = SplitParameter(rPar);
				curAttrib = attrNVal[0];
				curVal = attrNVal[1];
				if (prevAttrib.Equals(string.Empty))
				{
					SaveCurrentParameter(curAttrib, ref prevAttrib, curVal, curCount, ref prevCount, sb);
				}
				else
				{
					// Only the one digit after '*' is read as the section number. A '*' in the
					// last position, which marks an extended value, does not count as a section.
					positionSep = curAttrib.IndexOf('*');
					if (positionSep > -1 && positionSep < curAttrib.Length - 1)
					{
						curCount = Convert.ToInt32(curAttrib.Substring(positionSep + 1, 1));
					}
					// For "x; name*0=ab; name*1=cd", the first segment saves " name*0" with "ab"
					// and count 0. The second has count 1 > 0, so "cd" is appended and the final
					// pair is (" name*0", "abcd").
					if (positionSep > -1 && positionSep < curAttrib.Length - 1 && curCount > prevCount)
					{
						sb.Append(curVal.Trim(new[] {'\"', '\\', ' ', '\t'}));
						prevCount = curCount;
					}
					else
					{
						// A segment that is not a later section first flushes the buffered value
						// under the previous attribute, and the buffer is then reset for the new
						// one.
						retParameter.Add(new KeyValuePair<string, string>(prevAttrib, sb.ToString()));
						sb.Length = 0;
						SaveCurrentParameter(curAttrib, ref prevAttrib, curVal, curCount, ref prevCount, sb);
					}
				}
			}
			// Add the last value
			retParameter.Add(new KeyValuePair<string, string>(prevAttrib, sb.ToString()));
			return retParameter;
		}

		/// <summary>
		/// Splits at the first '=', so any later '=' characters remain part of the value.
		/// </summary>
		private static string[] SplitParameter(string yPar)
		{
			string[] retVals = new string[2];
			int posSep = yPar.IndexOf('=');
			retVals[0] = yPar.Substring(0, posSep);
			retVals[1] = yPar.Substring(posSep + 1);
			return retVals;
		}

		/// <summary>
		/// Starts a new pending parameter by recording its attribute and section count and
		/// appending its trimmed value to the shared builder. The caller must already have emptied
		/// the builder.
		/// </summary>
		private static void SaveCurrentParameter(string curAttrib, ref string prevAttrib, string curValue, int curCount, ref int prevCount, StringBuilder sb)
		{
			prevAttrib = curAttrib;
			sb.Append(curValue.Trim(new[] {'\"', '\\', ' ', '\t'}));
			prevCount = curCount;
		}

		/// <summary>
		/// Cleans both parts with CleanString. When the attribute ends with '*', the value is read
		/// as charset'language'text: the charset goes to CharacterSet, the part between the
		/// apostrophes goes to Language, and the rest is percent-decoded with that charset. For
		/// "filename*" and "utf-8'en'a%20b", this sets CharacterSet "utf-8", Language "en", Value
		/// "a b" and Attribute "filename".
		/// </summary>
		public static void ParseParameter(MimeHeaderExtParameterBase yBase, string yAttribute, string yValue)
		{
			int pos = -1;
			string val = yValue;
			string attr = yAttribute;
			attr = CleanString(attr);
			val = CleanString(val);
			if (attr.EndsWith("*"))
			{
				pos = val.IndexOf("\'");
				if (pos > -1)
				{
					yBase.CharacterSet = val.Substring(0, pos);
				}
				pos = val.IndexOf("\'", pos + 1);
				if (pos > -1)
				{
					yBase.Language = val.Substring(yBase.CharacterSet.Length + 1, pos - yBase.CharacterSet.Length - 1);
				}
				val = DecodeParameter(val.Substring(pos + 1), yBase.CharacterSet);
				// After the trailing '*' is removed, everything from any remaining '*' onward is
				// also cut, so "title*1*" leaves just "title".
				attr = attr.Remove(attr.Length - 1);
				pos = attr.IndexOf("*");
				if (pos > -1)
				{
					attr = attr.Remove(pos);
				}
			}
			yBase.Attribute = attr;
			yBase.Value = val;
		}

		/// <summary>
		/// Plain characters are copied straight through. Each run of %XX escapes is collected as
		/// bytes and decoded with the given charset only when a plain character or the end is
		/// reached, so multi-byte sequences decode as a unit; in UTF-8, "%C3%A9x" yields "é" then
		/// "x". An unknown charset name falls back to ASCII, and an escape that is not valid hex
		/// becomes the byte value 32.
		/// </summary>
		private static string DecodeParameter(string yPar, string yCharset)
		{
			StringBuilder decodedSbuff = new StringBuilder();
			int i = 0;
			Encoding enc = Encoding.ASCII;
			try
			{
				enc = Encoding.GetEncoding(yCharset);
			}
			catch
			{
				//ignored
			}
			byte[] outStream = new byte[enc.GetByteCount(yPar)]; ;
			int outStreamPos = 0;
			while (i < yPar.Length)
			{
				if (yPar[i] != '%')
				{
					if (outStream[0] != 0)
					{
						char[] encChar = enc.GetChars(outStream, 0, outStreamPos);
						decodedSbuff.Append(encChar);
						// The whole buffer is zeroed after each flush so that the outStream[0]
						// test sees only bytes from the next run.
						for (int j = 0; j < outStream.Length; j++)
						{
							outStream[j] = 0;
						}
						outStreamPos = 0;
					}
					decodedSbuff.Append(yPar[i]);
					i++;
				}
				else
				{
					string encChar = yPar.Substring(i + 1, 2);
					byte decChar = 32;
					try
					{
						decChar = byte.Parse(encChar, System.Globalization.NumberStyles.HexNumber);
					}
					catch
					{
						//ignored
					}
					outStream[outStreamPos] = decChar;
					outStreamPos++;
					// Skips the '%' and its two hex digits.
					i = i + 3;
				}
			}
			if (outStreamPos > 0)
			{
				decodedSbuff.Append(enc.GetChars(outStream, 0, outStreamPos));
			}
			return decodedSbuff.ToString();
		}

		/// <summary>
		/// Decodes the content by means of the internal encoder of <see cref="System.Net.Mail.MailAddress"/>.
		/// </summary>
		public static bool TryDecodeTransportEncoding(TransferEncoding yTransferEncoding, Stream yEncodedContentStream, TransferStream yDecodedContentStream, ExceptionListener yListener = null)
		{
			// Returns true only when MailAddress's private encoderFactory field, its GetEncoder
			// method and the encoder's DecodeBytes method are all found and the loop finishes
			// without an exception. If any of these members is missing, the method returns false
			// and reports nothing.
			bool ret = false;
			// Exceptions are collected in this local listener and passed on to yListener in the
			// finally block, so a failure is reported rather than thrown.
			ExceptionListener listener = new ExceptionListener("TryDecodeTransportEncodingAsync");
			try
			{
				FieldInfo encoderFactory = typeof(MailAddress).GetField("encoderFactory", BindingFlags.Static | BindingFlags.NonPublic);
				if (encoderFactory != null)
				{
					if (encoderFactory.GetValue(null) is {} encoderFactoryObj)
					{
						// get the inner encoder from MailAddressEncoderFactory
						if (encoderFactoryObj.GetType().GetMethod("GetEncoder", BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new[] {typeof(TransferEncoding), typeof(Stream)}, null) is {} methodGetEncoder)
						{
							object encoderObj = methodGetEncoder.Invoke(encoderFactoryObj, new object[] {yTransferEncoding, yEncodedContentStream});
							// use the inner encoder to decode the encoded data
							if (encoderObj.GetType().GetMethod("DecodeBytes", BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new[] {typeof(byte[]), typeof(int), typeof(int)}, null) is {} methodDecodeBytes)
							{
								// The output is cleared first, so the decoded bytes replace any
								// earlier content.
								yDecodedContentStream.ClearContent();
								long totalBytes = yEncodedContentStream.Length;
								// Input is read in chunks of the TransferStream temp-file
								// threshold (in KB) times 1024. The loop stops once Length bytes
								// are consumed or Read returns nothing, which also ends it early
								// if the stream did not start at position zero.
								byte[] buffer = new byte[TransferStream.DefaultThresholdSwitchToTempFileStreamKB * 1024];
								while (totalBytes > 0)
								{
									long numBytes = totalBytes;
									if (numBytes > buffer.Length)
									{
										numBytes = buffer.Length;
									}
									int read = yEncodedContentStream.Read(buffer, 0, (int) numBytes);
									if (read <= 0)
									{
										break;
									}
									totalBytes -= read;
									// Only the first n bytes of the same buffer are written,
									// relying on DecodeBytes to decode in place and return the
									// decoded length.
									int n = Convert.ToInt32(methodDecodeBytes.Invoke(encoderObj, new object[] {buffer, 0, read}));
									yDecodedContentStream.Write(buffer, 0, n);
									Array.Clear(buffer, 0, buffer.Length);
								}
								yDecodedContentStream.Flush();
								// Rewinding leaves the decoded stream ready for the caller to read
								// from its start.
								yDecodedContentStream.Rewind();
								ret = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ret;
		}

		/// <summary>
		/// The header value is matched after trimming and invariant lower-casing, so " Base64 "
		/// maps to Base64. Null, and any other value such as "binary", give
		/// TransferEncoding.Unknown.
		/// </summary>
		public static TransferEncoding DetermineTransferEncoding(string yContentTransferEncodingHeaderValue)
		{
			var transEnc = TransferEncoding.Unknown;
			switch(yContentTransferEncodingHeaderValue?.Trim().ToLowerInvariant())
			{
				case "base64":
					transEnc = TransferEncoding.Base64;
					break;
				case "quoted-printable":
					transEnc = TransferEncoding.QuotedPrintable;
					break;
				case "7bit":
					transEnc = TransferEncoding.SevenBit;
					break;
				case "8bit":
					transEnc = TransferEncoding.EightBit;
					break;
			}
			return transEnc;
		}

		#endregion
	}
}
