/*
 * Parses the header block of a MIME message into an ordered list of name/value entries and answers
 * typed lookups over that list. ParseHeadersFromText reads raw lines up to the first blank line
 * and joins folded continuation lines. It hands each finished header to WriteHeaderToList, which
 * decodes encoded words, strips comments, tidies address spacing and collapses whitespace before
 * storing it. The nested RFC822StandardHeaders and MimeStandardHeaders views keep a back-reference
 * to the collection. Each of their getters queries the shared list again through
 * GetFirstHeaderContent or GetAllHeadersContent, so they show headers added by parsing or
 * CreateHeader after the views were built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.RFCs;

namespace CALNETEC.Mime
{
	[Serializable()]
	public class MimeHeadersCollection
		: IDisposable, IEnumerable
	{
		/// <summary>
		/// The two views are created in the constructor with a reference to this collection and
		/// read back through it; Dispose nulls both, so Mime and RFC822 are null afterwards.
		/// </summary>
		private MimeStandardHeaders _mime = null;
		private RFC822StandardHeaders _rfc822 = null;
		/// <summary>
		/// Headers in the order they were parsed or created; duplicates with the same name are kept
		/// as separate entries.
		/// </summary>
		private List<MimeHeader> _innerList = new List<MimeHeader>();

		public MimeHeadersCollection()
		{
			_mime = new MimeStandardHeaders(this);
			_rfc822 = new RFC822StandardHeaders(this);
		}

		public MimeStandardHeaders Mime { get { return _mime; } internal set { _mime = value; } }
		public RFC822StandardHeaders RFC822 { get { return _rfc822; } set { _rfc822 = value;} }

		/// <summary>
		/// Exposes the live list itself, so additions or removals by callers change what every
		/// lookup and view returns.
		/// </summary>
		public List<MimeHeader> InnerList { get { return _innerList; } }

		/// <summary>
		/// Matches names case-insensitively with invariant culture and takes the earliest entry in
		/// list order; a missing header yields string.Empty rather than null.
		/// </summary>
		public string GetFirstHeaderContent(string yName)
		{
			string result = string.Empty;

			MimeHeader header = _innerList.Find(h => h.HeaderName.Equals(yName, StringComparison.InvariantCultureIgnoreCase));

			if (header != null)
				result = header.HeaderValue;

			return result;
		}

		/// <summary>
		/// Collects the values of every entry with a matching name, in list order, for headers that
		/// may repeat such as Received or Keywords; no match gives an empty array.
		/// </summary>
		public string[] GetAllHeadersContent(string yName)
		{
			List<string> tmpV = new List<string>();
			foreach(MimeHeader h in _innerList)
			{
				if (h.HeaderName.Equals(yName, StringComparison.InvariantCultureIgnoreCase))
					tmpV.Add(h.HeaderValue);
			}
			return tmpV.ToArray();
		}

		/// <summary>
		/// Reads headers from yText starting at yPositionInText, which RFC1521.ReadLine advances
		/// through the ref parameter so the caller can continue from where header reading stopped.
		/// Returns the raw header text that was read, or an empty string if an exception was
		/// caught; headers stored before the failure stay in the list.
		/// </summary>
		public string ParseHeadersFromText(string yText, ref int yPositionInText)
		{
			string result = "";
			ExceptionListener exL = new ExceptionListener("ParseHeaders");

			string sReadLine = string.Empty;

			string lastLine = string.Empty;

			StringBuilder sbResult = new StringBuilder();

			try
			{
				bool contains_nls;
				while ((sReadLine = RFC1521.ReadLine(yText, ref yPositionInText, out contains_nls)) != null)
				{
					// The raw line is recorded before the blank-line check, so the returned text
					// includes the terminating blank line.
					sbResult.Append(sReadLine);
					if (contains_nls)
						sbResult.AppendLine();

					// A blank line separates headers from the body and ends the header block.
					if (sReadLine.Equals(string.Empty))
						break;

					// No header is pending yet, so this line starts one, even if it begins with
					// whitespace.
					if (lastLine.Equals(string.Empty))
					{
						lastLine = sReadLine;
						continue;
					}
					// A line starting with whitespace is a folded continuation; it is appended to
					// the pending header after ShortenWhiteSpaces instead of being stored
					// separately.
					if (Char.IsWhiteSpace(sReadLine[0]))
					{
						sReadLine = sReadLine.ShortenWhiteSpaces();
						lastLine += sReadLine;
						continue;
					}

					// A new header starts here, so the previous one is complete and can be stored.
					this.WriteHeaderToList(lastLine);

					lastLine = sReadLine;
				}
				
                // The last pending header has no following line to flush it, whether reading ended
                // at the blank line or at the end of the text.
                if (!lastLine.Equals(string.Empty))
                {
                    WriteHeaderToList(lastLine);
                }

                result = sbResult.ToString();
			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo(new ExceptionInfo(ex));
			}

			exL.DebugLogIfCatchedExceptions();

			return result;
		}

		/// <summary>
		/// Splits one unfolded line at ':' and stores the cleaned value. The order of the steps
		/// matters. Decoding must come first, because encoded words can hide parentheses and
		/// underscores. Comments are then stripped, address fields tidied and whitespace collapsed.
		/// </summary>
		private void WriteHeaderToList(string yLastLine)
		{
			// Set when decoding changed the value, which is taken to mean the raw value held at
			// least one encoded word.
			bool wasEncoded = false;

			KeyValuePair<string, string> keyValuePair = yLastLine.GetKeyValuePairFromLine(':');
			var key = keyValuePair.Key;
			var value = keyValuePair.Value;

			var decodedHeader = this.DecodeHeader(value);
			if (!value.Equals(decodedHeader))
				wasEncoded = true;

			// Parenthesized comments are removed unless the binary search of _leaveComments finds
			// the key, so headers like Subject keep their parentheses.
			if (_leaveComments.BinarySearch(key, StringComparer.InvariantCultureIgnoreCase) < 0)
				decodedHeader = decodedHeader.RemoveComments();

			if (_adressFields.BinarySearch(key, StringComparer.InvariantCultureIgnoreCase) >= 0)
				decodedHeader = this.CleanHeaderAdressFields(decodedHeader);

			// Runs of two or more whitespace characters become one space, for example a space, tab
			// and space between words become a single space.
			decodedHeader = Regex.Replace(decodedHeader, @"\s{2,}", " ");
			// Turns any single remaining whitespace character, such as a tab or line break, into a
			// plain space.
			decodedHeader = ReplaceWhitespaces(decodedHeader);

			// Address fields are not trimmed, so surrounding quotes and backslashes in display
			// names survive for the address parser.
			if (_adressFields.BinarySearch(key, StringComparer.InvariantCultureIgnoreCase) < 0)
				decodedHeader = decodedHeader.Trim(new char[]{' ', '\t', '\"', '\\'});

			MimeHeader mimeHeader = new MimeHeader(key, decodedHeader);
			mimeHeader.WasEncoded = wasEncoded;
			this.InnerList.Add(mimeHeader);
		}

		/// <summary>
		/// Maps each character the framework classifies as whitespace to a space and copies
		/// everything else, so the length is unchanged.
		/// </summary>
		private static string ReplaceWhitespaces(string yValue)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0;i < yValue.Length;i++)
			{
				if (Char.IsWhiteSpace(yValue, i))
					sb.Append(' ');
				else
					sb.Append(yValue[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Built once on the first call to DecodeHeader and shared by all instances.
		/// </summary>
		private static Regex _regex = null;

		/// <summary>
		/// Replaces each encoded word of the form =?charset?B or Q?text?= (optionally with
		/// *language after the charset) with its decoded text. For example, abc =?us-ascii?Q?a_b?=
		/// =?us-ascii?Q?c?= keeps abc and its trailing space because that gap has non-whitespace,
		/// turns a_b into a b before quoted-printable decoding, drops the lone space between the
		/// two encoded words, and yields abc a bc. On an exception it returns whatever was decoded
		/// up to that point.
		/// </summary>
		private string DecodeHeader(string yHeader)
		{
			if (_regex == null)
				_regex = new Regex(@"=\?(?<charset>[^*?]*)(\*(?<language>[^?*]*))?\?(?<encoding>[qQbB])\?(?<encodedText>.*?)?\?=",
									RegexOptions.Compiled | RegexOptions.Singleline);

			string input = yHeader;
			StringBuilder sb = new StringBuilder();

			ExceptionListener exL = new ExceptionListener("DecodeHeader");
			try
			{
				int i_prev = 0;
				while (i_prev < input.Length)
				{
					Match m = _regex.Match(input, i_prev);
					if (m.Success)
					{
						// The whole gap, including its surrounding whitespace, is copied as soon
						// as one non-whitespace character is found; a gap of only whitespace
						// between encoded words is dropped.
						for (int i = i_prev; i < m.Index; i++) // only append text between encodings non whitespace characters are found inbetween
						{
							if (!Char.IsWhiteSpace(input, i))
							{
								sb.Append(input, i_prev, m.Index - i_prev);
								break;
							}
						}
						var charset = m.Groups["charset"].Value;
                        string language = m.Groups["language"].Value;
                        string encoding = m.Groups["encoding"].Value.ToUpperInvariant();
						var encodedText = m.Groups["encodedText"].Value;
						// ASCII stays in effect when the charset name is empty or not recognized
						// and GetEncoding throws.
						Encoding enc = Encoding.ASCII;

						try
						{
							enc = Encoding.GetEncoding(charset);
						}
						catch
						{
						}

						if (encoding.Equals("B"))
						{
							Byte[] data = Convert.FromBase64String(encodedText);
							sb.Append(enc.GetString(data));
						}
						else
						{
							// In Q encoding an underscore stands for a space, so it is replaced
							// before the quoted-printable decoding.
							sb.Append(encodedText.Replace('_', ' ').DecodeQuotedPrintable(enc));
						}

						// The next search starts right after this encoded word.
						i_prev = m.Index + m.Length;
					}
					else
					{
						// No more encoded words, so the rest of the input is copied unchanged.
						sb.Append(input, i_prev, input.Length - i_prev);
						i_prev = input.Length;
						break;
					}
				}
			}
			catch(Exception ex)
			{
				exL.AddExceptionInfo(new ExceptionInfo(ex));
			}

			exL.DebugLogIfCatchedExceptions();

			return sb.ToString();
		}

		/// <summary>
		/// Tidies spacing in address headers, repeating each replacement until its pattern no
		/// longer matches. For example, john . doe , x . y becomes john.doe, x.y. A comma is
		/// rewritten only when whitespace appears on both sides of it.
		/// </summary>
		private string CleanHeaderAdressFields(string ySource)
		{
			string result = ySource;
			Regex rpc = new Regex(@"[\s]+,[\s]+?");
			while (rpc.IsMatch(result))
				result = rpc.Replace(result, ", ");

			rpc = new Regex(@"[\s]+\.");
			while (rpc.IsMatch(result))
				result = rpc.Replace(result, ".");

			rpc = new Regex(@"\.[\s]+");
			while (rpc.IsMatch(result))
				result = rpc.Replace(result, ".");

			return result;
		}

		/// <summary>
		/// Replaces underscores with spaces only outside double-quoted runs; each double quote
		/// toggles the quoted state.
		/// </summary>
		private string RemoveUnderlines(string yValue)
		{
            StringBuilder sb = new StringBuilder();
            bool inQuote = false;

            for (int i = 0; i < yValue.Length; i++)
            {
                if (yValue[i] == '\"')
                {
                    inQuote = !inQuote;
                }

                if (yValue[i] == '_' && !inQuote)
                {
                    sb.Append(" ");
                }
                else
                {
                    sb.Append(yValue[i]);
                }
            }
            return sb.ToString();
		}

		/// <summary>
		/// Names are returned in list order and repeat once per occurrence.
		/// </summary>
		public List<string> GetAllParsedHeaderNames()
		{
			List<string> result = new List<string>();
			foreach(MimeHeader mh in this._innerList)
			{
				result.Add(mh.HeaderName);
			}
			return result;
		}

		/// <summary>
		/// Strips comments such as a trailing zone name in parentheses, then parses with invariant
		/// culture; any text that does not parse, including an empty header, gives
		/// DateTime.MinValue.
		/// </summary>
		public DateTime ConvertToDate(string yHeaderContent)
		{
			DateTime date = DateTime.MinValue;
			DateTime result = DateTime.MinValue;

			yHeaderContent = yHeaderContent.RemoveComments();

			if (DateTime.TryParse(yHeaderContent, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				result = date;

			return result;
		}


		/// <summary>
		/// Returns each distinct group name once, in the order it first appears in the address
		/// collection.
		/// </summary>
		public List<string> GetMimeAddressGroupNames(MimeMailAddressCollection yCollection)
		{
			List<string> result = new List<string>();

			foreach(MimeMailAddress m in yCollection.InnerList)
			{
				if (!result.Contains(m.GroupName))
					result.Add(m.GroupName);
			}
			return result;
		}

		/// <summary>
		/// Appends the value as given, without the decoding and cleanup that parsed headers
		/// receive.
		/// </summary>
		public void CreateHeader(string yName, string yValue)
		{
			MimeHeader hd = new MimeHeader();
			hd.HeaderName = yName;
			hd.HeaderValue = yValue;
			_innerList.Add(hd);
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Empties the header list and disposes both views, which only drop their reference back to
		/// this collection.
		/// </summary>
		private void Dispose(Boolean yInDipose)
		{
			this._innerList.Clear();
			if(_mime != null)
				_mime.Dispose();
			_mime = null;
			if (_rfc822 != null)
				_rfc822.Dispose();
			_rfc822 = null;
		}

		/// <summary>
		/// Enumerates the MimeHeader entries in list order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			   return this.InnerList.GetEnumerator();
		}

		#region Properties for Listings

		/// <summary>
		/// Headers holding mailbox lists; their values get CleanHeaderAdressFields and skip the
		/// final quote and backslash trim.
		/// </summary>
		private static readonly List<string> _adressFields = new List<string>()
		{
			MimeHeader.RFC822StandardNames.Bcc,
			MimeHeader.RFC822StandardNames.Cc,
			MimeHeader.RFC822StandardNames.From,
			MimeHeader.RFC822StandardNames.OriginalFrom,
			MimeHeader.RFC822StandardNames.OriginalRecipient,
			MimeHeader.RFC822StandardNames.ReplyTo,
			MimeHeader.RFC822StandardNames.ResentBcc,
			MimeHeader.RFC822StandardNames.ResentCc,
			MimeHeader.RFC822StandardNames.ResentFrom,
			MimeHeader.RFC822StandardNames.ResentSender,
			MimeHeader.RFC822StandardNames.ResentTo,
			MimeHeader.RFC822StandardNames.Sender,
			MimeHeader.RFC822StandardNames.To
		};

		/// <summary>
		/// Headers whose parenthesized text is kept because it can be part of the value rather than
		/// a comment.
		/// </summary>
		private static readonly List<string> _leaveComments = new List<string>()
		{
			MimeHeader.RFC822StandardNames.ArchivedAt,
			MimeHeader.RFC822StandardNames.Comments,
			MimeHeader.MimeStandardNames.ContentDisposition,
			MimeHeader.RFC822StandardNames.DKIMSignature,
			MimeHeader.RFC822StandardNames.Keywords,
			MimeHeader.RFC822StandardNames.OriginalSubject,
			MimeHeader.RFC822StandardNames.Received,
			MimeHeader.RFC822StandardNames.Subject,
			MimeHeader.RFC822StandardNames.VBRInfo
		};

		#endregion


		#region Helper Classes

		/// <summary>
		/// Read-only typed view of common message headers. Every getter recomputes its result from
		/// the collection on each call. Address getters parse the first matching header into a new
		/// MimeMailAddressCollection, which receives an empty string when the header is missing.
		/// </summary>
		[Serializable()]
		public class RFC822StandardHeaders : IDisposable
		{
			private MimeHeadersCollection _self = null;

			internal RFC822StandardHeaders(MimeHeadersCollection ySelf)
			{
				_self = ySelf;
			}

			public string ArchivedAt
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ArchivedAt);
				}
			}

			public string AuthenticationResults
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.AuthenticationResults);

				}
			}

			public string AutoSubmitted
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.AutoSubmitted);
				}
			}

			public MimeMailAddressCollection Bcc
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.Bcc);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public MimeMailAddressCollection Cc
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.Cc);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string[] Comments
			{
				get
				{
					return _self.GetAllHeadersContent(MimeHeader.RFC822StandardNames.Comments);
				}
			}

			/// <summary>
			/// Falls back to DateTime.MinValue when there is no Date header or it cannot be parsed.
			/// </summary>
			public DateTime Date
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.Date);
					return _self.ConvertToDate(sHeader);
				}
			}

			public DateTime DateUTC
			{
				get { return this.Date.ToUniversalTime(); }
			}

			public string DKIMSignature
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.DKIMSignature);
				}
			}

			public MimeMailAddressCollection From
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.From);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string InReplyTo
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.InReplyTo);
				}
			}

			public string[] Keywords
			{
				get
				{
					return _self.GetAllHeadersContent(MimeHeader.RFC822StandardNames.Keywords);
				}
			}

			public string MessageID
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.MessageID);
				}
			}

			public MimeMailAddressCollection OriginalFrom
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.OriginalFrom);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public MimeMailAddressCollection OriginalRecipient
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.OriginalRecipient);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string OriginalSubject
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.OriginalSubject);
				}
			}

			/// <summary>
			/// Parses all Received headers together into one object, rather than only the first.
			/// </summary>
			public MimeHeaderExtReceived ActualReceived
			{
				get
				{
					MimeHeaderExtReceived result = new MimeHeaderExtReceived();
					string[] receivedHeaders = _self.GetAllHeadersContent(MimeHeader.RFC822StandardNames.Received);
					result.ParseFromStringArray(receivedHeaders);
					return result;
				}
			}

			public string[] AllReceived
			{
				get
				{
					return _self.GetAllHeadersContent(MimeHeader.RFC822StandardNames.Received);
				}
			}

			public string References
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.References);
				}
			}

			public MimeMailAddressCollection ReplyTo
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ReplyTo);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public MimeMailAddressCollection ResentBcc
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentBcc);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public MimeMailAddressCollection ResentCc
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentCc);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public DateTime ResentDate
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentDate);
					return _self.ConvertToDate(sHeader);
				}
			}


			public MimeMailAddressCollection ResentFrom
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentFrom);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string ResentMessageID
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentMessageID);
				}
			}

			public MimeMailAddressCollection ResentSender
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentSender);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public MimeMailAddressCollection ResentTo
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ResentTo);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string ReturnPath
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.ReturnPath);
				}
			}

			public MimeMailAddressCollection Sender
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.Sender);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string Subject
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.Subject);
				}
			}

			public MimeMailAddressCollection To
			{
				get
				{
					string sHeader = _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.To);
					MimeMailAddressCollection col = new MimeMailAddressCollection();
					col.ParseAddresses(sHeader);
					return col;
				}
			}

			public string[] VBRInfo
			{
				get
				{
					return _self.GetAllHeadersContent(MimeHeader.RFC822StandardNames.VBRInfo);
				}
			}

			public string XCALNETECWinCausNetID
			{
				get
				{
					return _self.GetFirstHeaderContent(MimeHeader.RFC822StandardNames.XCALNETECWinCausNetID);
				}
			}

			/// <summary>
			/// Only breaks the link to the collection; any getter called afterwards has no
			/// collection to read from.
			/// </summary>
			public void Dispose()
			{
				_self = null;
			}
		}

		/// <summary>
		/// Typed view of MIME content headers over the same collection. Structured headers such as
		/// Content-Type are parsed into a new object on every read, so changes to a returned object
		/// are not written back to the list.
		/// </summary>
		[Serializable()]
		public class MimeStandardHeaders : IDisposable
		{
			private MimeHeadersCollection _self = null;

			internal MimeStandardHeaders(MimeHeadersCollection ySelf)
			{
				this._self = ySelf;
			}

			/// <summary>
			/// When Content-Type is absent, ParseFromString receives an empty string.
			/// </summary>
			public MimeHeaderExtContentType ContentType
			{
				get
				{
					MimeHeaderExtContentType result = new MimeHeaderExtContentType();
					result.ParseFromString(this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentType));
					return result;
				}
				set
				{
				}
			}

			public string ContentAlternative
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentAlternative);
				}
			}

			public string ContentBase
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentBase);

				}
			}

			public string ContentDescription
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentDescription);
				}
			}

			public MimeHeaderExtContentDisposition ContentDisposition
			{
				get
				{
					MimeHeaderExtContentDisposition result = new MimeHeaderExtContentDisposition();
					result.ParseFromString(this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentDisposition));
					return result;
				}
			}

			public string ContentDuration
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentDuration);
				}
			}

			public string[] ContentFeatures
			{
				get
				{
					return this._self.GetAllHeadersContent(MimeHeader.MimeStandardNames.ContentFeatures);
				}
			}

			public string ContentID
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentID);
				}
			}

			public string ContentLanguage
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentLanguage);
				}
			}

			public MimeHeaderExtContentLocation ContentLocation
			{
				get
				{
					MimeHeaderExtContentLocation result = new MimeHeaderExtContentLocation();
					result.ParseFromString(this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentLocation));
					return result;
				}
			}

			public string ContentMD5
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentMD5);
				}
			}

			public MimeHeaderExtContentTransferEncoding ContentTransferEncoding
			{
				get
				{
					MimeHeaderExtContentTransferEncoding result = new MimeHeaderExtContentTransferEncoding();
					result.ParseFromString(this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.ContentTransferEncoding));
					return result;
				}
			}

			public string MIMEVersion
			{
				get
				{
					return this._self.GetFirstHeaderContent(MimeHeader.MimeStandardNames.MIMEVersion);
				}
			}

			public void Dispose()
			{
				_self = null;
			}
		}

		#endregion
	}
}
