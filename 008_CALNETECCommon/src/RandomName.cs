/*
 * Generates pronounceable pseudo-German words, sentences and paragraphs of text from weighted
 * random choices over fixed letter-group tables, and passwords from a fixed character set. Word
 * and sentence choices use a per-thread Random kept in a static table keyed by managed thread id.
 * Password characters come from a shared cryptographic generator through rejection sampling.
 * GetSatz joins the SatzWort tokens of a sentence, and GetEssay groups sentences into paragraphs.
 * The password length fields are static and writable, so changing them affects every later call to
 * the matching generator.
 */
using System;
using System.Text;
using System.Collections;
using System.Threading;
using System.Security.Cryptography;

namespace CALNETEC.Common
{
	/// <summary>
	/// Diese (statische) Klasse kann benutzt werden um aussprechbare deutsche Wörter oder Szenen als Platzhalter zu erzeugen.
	/// </summary>
	[Serializable]
	public class RandomName
	{

		/// <summary>
		/// One token of a generated sentence; Art says whether Inhalt is a word, a space separator
		/// or punctuation.
		/// </summary>
		public class SatzWort
		{
			public enum SatzWortArt
			{
				Wort,
				Trennzeichen,
				Satzzeichen
			}

			private SatzWortArt _art = SatzWortArt.Wort;
			private string _inhalt = String.Empty;

			public SatzWort() { }

			public SatzWort(string yInhalt, SatzWortArt yArt)
			{
				_inhalt = yInhalt;
				_art = yArt;
			}


			public bool IsTrennzeichen { get { return _art == SatzWortArt.Trennzeichen; } }
			public bool IsWort { get { return _art == SatzWortArt.Wort; } }

			public string Inhalt { get { return _inhalt; } set { _inhalt = value; } }

			public bool IsSatzZeichen
			{
				get
				{
					return _art == SatzWortArt.Satzzeichen;
				}
			}

			public SatzWortArt Art { get { return _art; } set { _art = value; } }
		}

		public static int PasswordWeakLength = 6;
		public static int PasswordMiddleLength = 10;
		public static int PasswordStrongLength = 16;
		private static string[] selbstlaute = new String[] { "a", "e", "i", "o", "u" };
		private static string[] umlaute = new String[] { "ä", "ö", "ü", "eu", "ai", "ei", "ah", "eh", "ie", "ih", "oh", "uh" };
		private static string[] doppellaute = new String[] { "aa", "ee", "oo" };
		private static string[] mitlauteHaeufig = new String[] { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "n", "p", "q", "r", "s", "t", "v", "w", "z" };
		private static string[] mitlauteSelten = new String[] { "x", "y", "q" };
		private static string[] sonderzeichen = new String[] { "ß" };
		private static string _generatePasswordChars = "abcdefghijkmnopqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ!\"§$%&/()0123456789#+*~";
		private static HashtableEx<int, System.Random> _htexRandomsByThreadKey = new HashtableEx<int, Random>();
		private static readonly RandomNumberGenerator _secureRandom = RandomNumberGenerator.Create();

		#region Zufallsgenerator

		/// <summary>
		/// Each managed thread id gets its own Random, created on first use and kept in the static
		/// table.
		/// </summary>
		private static Random myRandom
		{
			get
			{
				int key = Thread.CurrentThread.ManagedThreadId;
				Random lm_Ret = _htexRandomsByThreadKey[key];
				if (lm_Ret == null)
				{
					lm_Ret = new Random();
					_htexRandomsByThreadKey[key] = lm_Ret;
				}
				return lm_Ret;
			}
		}

		/// <summary>
		/// Returns a uniform value below yMaxExclusive; draws at or above limit are repeated so the
		/// modulo adds no bias. Example: range 10 gives limit 4294967290, so the top six 32-bit
		/// values are redrawn.
		/// </summary>
		private static int SecureNext(int yMaxExclusive)
		{
			// Zero, negative and one all yield 0 without drawing bytes.
			if (yMaxExclusive <= 1)
				return 0;

			uint range = (uint)yMaxExclusive;
			uint limit = uint.MaxValue - (uint.MaxValue % range);
			byte[] buf = new byte[4];
			uint v;
			do
			{
				// Access to the shared static generator is serialized with a lock.
				lock (_secureRandom)
					_secureRandom.GetBytes(buf);
				v = BitConverter.ToUInt32(buf, 0);
			}
			while (v >= limit);

			return (int)(v % range);
		}

		#endregion

		#region Wort erzeugen

		public static string NewSubstantiv()
		{
			return NewWord(0, 0, true, false);
		}

		public static string NewSubstantiv(int yMaxLen)
		{
			return NewWord(0, yMaxLen, true, false);
		}

		public static string NewSubstantiv(int yMinLen, int yMaxLen)
		{
			return NewWord(yMinLen, yMaxLen, true, false);
		}

		public static string NewVerb()
		{
			return NewWord(0, 0, false, true);
		}

		public static string NewWort()
		{
			return NewWord(0, 0, false, false);
		}

		public static string NewWort(int yMaxLen)
		{
			return NewWord(0, yMaxLen, false, false);
		}

		public static string NewWort(int yMinLen, int yMaxLen)
		{
			return NewWord(yMinLen, yMaxLen, false, false);
		}

		/// <summary>
		/// liefert ein zufällig erzeugtes deutsches Wort
		/// </summary>
		/// <returns>ein zufällig erzeugtes deutsches Wort (String)</returns>
		private static string NewWord(int yMinLen, int yMaxLen, bool yGroß, bool yKlein)
		{
			// r picks a length band, and Next's upper bound is exclusive. About half of the draws
			// (r 261..760) give 4 or 5 letters, and r equal to 0 gives 16 to 49.
			int r = myRandom.Next(0, 999);
			int ret = 0;
			if (r > 998)
				ret = 1;
			else if (r > 760)
				ret = myRandom.Next(2, 3);
			else if (r > 260)
				ret = myRandom.Next(4, 6);
			else if (r > 30)
				ret = myRandom.Next(7, 10);
			else if (r > 0)
				ret = myRandom.Next(11, 15);
			else
				ret = myRandom.Next(16, 50);

			int yNewMaxLen = yMaxLen;
			// A maximum below a positive minimum is raised to the minimum, and a bound of zero
			// means no limit. Example: min 8, max 5 and a drawn 12 give 8.
			if (yMinLen > 0 && yNewMaxLen > 0 && yNewMaxLen < yMinLen)
				yNewMaxLen = yMinLen;

			if (yNewMaxLen > 0 && ret > yNewMaxLen)
				ret = yNewMaxLen;
			if (yMinLen > 0 && ret < yMinLen)
				ret = yMinLen;

			return GetName(ret, yGroß, yKlein);
		}

		#endregion

		/// <summary>
		/// Builds the word from alternating letter groups. After a vowel-like group a consonant
		/// follows; after a consonant, usually a vowel-like group. The loop stops as soon as the
		/// length reaches yLen - 1, and since some groups have two letters the result can be one
		/// longer.
		/// </summary>
		private static string GetName(int yLen, bool yGroß, bool yKlein)
		{
			// Länge abzüglich eines Zeichens
			int l = yLen - 1;
			StringBuilder sb = new StringBuilder();
			bool isVJustDone = false;
			int r = myRandom.Next(0, 99);

			// Ersten Buchstaben wählen
			if (r > 95)
			{
				sb.Append(GetLaut(umlaute));
				isVJustDone = true;
			}
			else if (r > 70)
			{
				sb.Append(GetLaut(selbstlaute));
				isVJustDone = true;
			}
			else if (r <= 5)
			{
				sb.Append(GetLaut(mitlauteSelten));
				isVJustDone = false;
			}
			else
			{
				sb.Append(GetLaut(mitlauteHaeufig));
				isVJustDone = false;
			}

			// es muß ein großes Wort entstehen
			if ((myRandom.Next(0, 100) < 30 && !yKlein) | yGroß)
			{
				string sb1 = sb.ToString();
				sb1 = String.Empty + Char.ToUpper(sb1[0]);
				sb = new StringBuilder(sb1);
			}

			// restliche Buchstaben wählen
			int j = 1;
			while (sb.Length < l)
			{
				j++;
				// isVJustDone records whether the last group was vowel-like; that decides which
				// tables the next group comes from.
				if (isVJustDone)
				{
					// es muß ein Mitlaut sein
					r = myRandom.Next(0, 1000);
					if (r > 10)
					{
						if (r > 900)
						{
							sb.Append(GetLaut(mitlauteSelten));
							isVJustDone = false;
						}
						else
						{
							sb.Append(GetLaut(mitlauteHaeufig));
							isVJustDone = false;
						}
					}
					else
					{
						sb.Append(GetLaut(sonderzeichen));
						isVJustDone = false;
					}
				}
				else if (j > 2)
				{
					//	 vorher ein Mitlaut
					r = myRandom.Next(0, 100);
					if (r > 50)
					{
						sb.Append(GetLaut(selbstlaute));
						isVJustDone = true;
					}
					else if (r > 45)
					{
						sb.Append(GetLaut(umlaute));
						isVJustDone = true;
					}
					else if (r > 42)
					{
						sb.Append(GetLaut(doppellaute));
						isVJustDone = true;
					}
					else if (r > 38)
					{
						sb.Append(GetLaut(mitlauteSelten));
						isVJustDone = false;
					}
					else if (r > 1)
					{
						sb.Append(GetLaut(mitlauteHaeufig));
						isVJustDone = false;
					}
					else
					{
						sb.Append(GetLaut(sonderzeichen));
						isVJustDone = false;
					}
				}
				else
				{
					// This branch is reached only for the second group after a consonant start. It
					// reuses r from the first-letter draw, which is at most 70 here: r 16..70
					// gives an umlaut group and 0..15 a double vowel.
					if (r > 70)
					{
						sb.Append(GetLaut(selbstlaute));
						isVJustDone = true;
					}
					else if (r > 15)
					{
						sb.Append(GetLaut(umlaute));
						isVJustDone = true;
					}
					else
					{
						sb.Append(GetLaut(doppellaute));
						isVJustDone = true;
					}
				}
			}
			return sb.ToString();
		}

		private static string GetLaut(string[] yLaute)
		{
			return yLaute[myRandom.Next(0, yLaute.Length - 1)];
		}

		#region Satz erzeugen


		/// <summary>
		/// Draws a word count by band (mostly 6 to 9) and starts with a capitalized noun. Words are
		/// joined by spaces, and ", " replaces the space once the word index reaches nntk, up to
		/// max commas. Example: 9 words give max = Next(0, 3), so at most two commas.
		/// </summary>
		public static SatzWort[] GetSatzWorte()
		{
			int r = myRandom.Next(0, 99);
			int ret = 0;
			if (r > 95)
				ret = 2;
			else if (r > 85)
				ret = myRandom.Next(3, 5);
			else if (r > 10)
				ret = myRandom.Next(6, 10);
			else if (r > 3)
				ret = myRandom.Next(11, 20);
			else
				ret = myRandom.Next(20, 40);

			ArrayList resL = new ArrayList();
			int cWort = 0;
			int nntk = myRandom.Next(3, 15);
			int max = myRandom.Next(ret / 15, ret / 3);
			int curKommas = 0;
			while (cWort < ret)
			{
				cWort++;
				if (cWort >= nntk && curKommas < max)
				{
					resL.Add(new SatzWort(", ", SatzWort.SatzWortArt.Satzzeichen));
					// The next comma comes 3 to 14 words later.
					nntk = myRandom.Next(cWort + 3, cWort + 15);
					curKommas++;
				}
				else
					if (cWort > 1)
					resL.Add(new SatzWort(" ", SatzWort.SatzWortArt.Trennzeichen));
				if (cWort > 1)
					resL.Add(new SatzWort(NewWort(), SatzWort.SatzWortArt.Wort));
				else
					resL.Add(new SatzWort(NewSubstantiv(), SatzWort.SatzWortArt.Wort));

			}
			// Repeated entries weight the final mark; full stops are the most frequent.
			string[] sz = new String[] { ".", ".", "!", ".", "!", "?", ".", "?", "!" };
			resL.Add(new SatzWort(sz[myRandom.Next(0, sz.Length - 1)], SatzWort.SatzWortArt.Satzzeichen));

			SatzWort[] resA = new SatzWort[0];

			if (resL.Count > 0)
			{
				resA = new SatzWort[resL.Count];
				resL.CopyTo(resA);
			}
			return resA;
		}

		public static string GetSatz()
		{
			SatzWort[] wrt = GetSatzWorte();
			StringBuilder ret = new StringBuilder();
			foreach (SatzWort s in wrt)
			{
				ret.Append(s.Inhalt);
			}
			return ret.ToString();
		}

		/// <summary>
		/// Appends space-separated sentences until their own lengths sum to at least yMinSizeChars;
		/// separators are not counted. A paragraph ends with CRLF after a number of sentences
		/// averaged from two draws of 5..14, and an unfinished last paragraph also gets a CRLF. A
		/// size of zero or less returns an empty string.
		/// </summary>
		public static string GetEssay(int yMinSizeChars)
		{
			StringBuilder sb = new StringBuilder();
			int isize = 0;
			int cSatz = 0;
			int nmSa = 0;
			while (isize < yMinSizeChars)
			{
				string s = GetSatz();
				isize += s.Length;
				sb.Append(s);
				cSatz++;
				if (nmSa <= 0)
					nmSa = ((myRandom.Next(5, 15) + myRandom.Next(5, 15)) / 2);
				if (cSatz >= nmSa)
				{
					sb.Append("\r\n");
					cSatz = 0;
					nmSa = 0;
				}
				else
					sb.Append(' ');
			}
			if (cSatz > 0)
				sb.Append("\r\n");

			return sb.ToString();
		}

		#endregion

		public static string GeneratePasswordWeak()
		{
			return GeneratePassword(PasswordWeakLength);
		}

		public static string GeneratePasswordMiddle()
		{
			return GeneratePassword(PasswordMiddleLength);
		}

		public static string GeneratePasswordStrong()
		{
			return GeneratePassword(PasswordStrongLength);
		}

		public static string GeneratePassword(int yLength)
		{
			return GeneratePassword(yLength, yLength);
		}

		/// <summary>
		/// A negative minimum becomes 1. Equal bounds give exactly that length; otherwise the
		/// length runs from yMinLen to yMaxLen - 1, and a minimum above the maximum makes
		/// Random.Next throw.
		/// </summary>
		public static string GeneratePassword(int yMinLen, int yMaxLen)
		{
			int len = 0;
			if (yMinLen < 0)
				yMinLen = 1;

			if (yMinLen == yMaxLen)
				len = yMinLen;
			else
				len = myRandom.Next(yMinLen, yMaxLen);

			string base1 = _generatePasswordChars + _generatePasswordChars + _generatePasswordChars;
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < len; i++)
			{
				int r = SecureNext(base1.Length - 1);
				sb.Append(base1[r]);
			}
			return sb.ToString();
		}
	}
}
