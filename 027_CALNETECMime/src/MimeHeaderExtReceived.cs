/*
 * Splits Received header lines into their from, by, via, with, id and for clauses and the
 * timestamp after the semicolon. ParseFromStringArray lets the base class parse first and then
 * walks every line. A line overwrites the properties only if its date parses and is later than the
 * one stored so far, so the fields end up describing the newest hop. FindPosition finds keywords
 * outside parenthesised comments, and GetNextPosition picks the nearest following keyword before
 * the semicolon to end each clause.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Mime
{
    [Serializable]
    public class MimeHeaderExtReceived : MimeHeader
    {
        #region  Variablendeklaration 

        private string _from = string.Empty;
        private string _by = string.Empty;
        private string _via = string.Empty;
        private string _with = string.Empty;
        private string _id = string.Empty;
        private string _for = string.Empty;
        /// <summary>
        /// MinValue means no line's date has been accepted yet, and the first parsed date must be
        /// later than it to be taken.
        /// </summary>
        private DateTime _receivedLocalTime = DateTime.MinValue;
        #endregion

        #region  öffentliche Eigenschaften 
        /// <summary>
        /// From 
        /// </summary>
        public string From
        {
            get { return _from; }
            set { _from = value; }
        }

        /// <summary>
        /// By 
        /// </summary>
        public string By
        {
            get { return _by; }
            set { _by = value; }
        }

        /// <summary>
        /// Via 
        /// </summary>
        public string Via
        {
            get { return _via; }
            set { _via = value; }
        }

        /// <summary>
        /// With 
        /// </summary>
        public string With
        {
            get { return _with; }
            set { _with = value; }
        }

        /// <summary>
        /// Id 
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// For 
        /// </summary>
        public string For
        {
            get { return _for; }
            set { _for = value; }
        }

        /// <summary>
        /// Erhaltungsdatum
        /// </summary>
        public DateTime ReceivedLocalTime
        {
            get { return _receivedLocalTime; }
            set { _receivedLocalTime = value; }
        }

        /// <summary>
        /// Erhaltungsdatum in ZULU-Zeit
        /// </summary>
        public DateTime ReceivedUTC
        {
            get { return DataHelpers.ToUniversalTime(_receivedLocalTime); }
        }
        #endregion

        #region Konstruktoren/Destruktoren

        /// <summary>
        /// Konstruktur
        /// </summary>
        public MimeHeaderExtReceived()
        {
            HeaderName = "Received";
        }
        #endregion

        #region  öffentliche Methoden 
        /// <summary>
        /// füllt die Instanz nach den Werten aus dem übergebenen Text
        /// </summary>
        public override void ParseFromStringArray(string[] yTextLines)
        {
            base.ParseFromStringArray(yTextLines);

            // An empty array leaves every property unchanged.
            if (yTextLines.Length > 0)
            {
                // Any exception inside the loop is recorded here instead of propagating. Because
                // the try block wraps the whole loop, it also stops the processing of all
                // remaining lines.
                ExceptionListener listen = new ExceptionListener("ParseReceived");
                try
                {
                    foreach (string txt in yTextLines)
                    {
                        DateTime realTimeLocal = DateTime.MinValue;
                        DateTime tempLocal = DateTime.MinValue;
                        // The first semicolon separates the route clauses from the date. A line
                        // without one, or whose date text (with comments removed) does not parse,
                        // is skipped.
                        int semicolon = txt.IndexOf(';');
                        int posSemicolon = 0;
                        int offset = 0;
                        if (semicolon > -1 && DateTime.TryParse(MimeHelpers.RemoveComments(txt.Substring(semicolon + 1).Trim()), out realTimeLocal))
                        {
                            tempLocal = realTimeLocal;
                            // Only a strictly newer date wins, so of two lines with equal
                            // timestamps the earlier one in the array keeps its values. A newer
                            // line overwrites From and By but only the optional clauses it
                            // contains.
                            if (tempLocal > this.ReceivedLocalTime)
                            {
                                this.ReceivedLocalTime = tempLocal;
                                posSemicolon = semicolon;
                                // Clause parsing needs a ' by ' outside comments; without one only
                                // the timestamp is taken from this line. Example: in the line
                                // 'from a by b with c;' followed by a valid date, it is found at
                                // index 6.
                                semicolon = FindPosition(txt, " by ", offset);
                                if (semicolon >= 0)
                                {
                                    offset = semicolon;
                                    // Everything before ' by ' is the from clause; in the example
                                    // 'from a' becomes 'a'.
                                    From = txt.Substring(0, semicolon).Trim();
                                    if (From.StartsWith("from ", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        From = From.Remove(0, 5);
                                    }
                                    // Each keyword is searched from the ' by ' position onward and
                                    // is -1 when absent.
                                    int[] posTags = new int[4];
                                    posTags[0] = FindPosition(txt, " via ", offset);
                                    posTags[1] = FindPosition(txt, " with ", offset);
                                    posTags[2] = FindPosition(txt, " id ", offset);
                                    posTags[3] = FindPosition(txt, " for ", offset);
                                    // In the example ' with ' sits at 11, so By is cut from
                                    // characters 6 to 11 as ' by b', then trimmed and stripped to
                                    // 'b'.
                                    int next = GetNextPosition(posSemicolon, offset, posTags);
                                    this.By = txt.Substring(offset, next - offset).Trim();
                                    if (By.StartsWith("by ", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        By = By.Remove(0, 3);
                                    }
                                    offset = next;
                                    // Each pass takes one clause up to the next keyword or the
                                    // semicolon. In the example the block from 11 to 18, ' with
                                    // c', sets With to 'c' and leaves offset at 18, which ends the
                                    // loop.
                                    while (offset < posSemicolon)
                                    {
                                        next = GetNextPosition(posSemicolon, offset, posTags);
                                        string blockDetails = txt.Substring(offset, next - offset).Trim();
                                        blockDetails = MimeHelpers.RemoveComments(blockDetails);
                                        // Clauses are told apart by their first three letters, and
                                        // 'id ' keeps its blank because that keyword is two
                                        // letters long. A block shorter than three characters
                                        // makes Substring throw into the catch, and unknown
                                        // prefixes are dropped.
                                        switch (blockDetails.Substring(0, 3).ToLowerInvariant())
                                        {
                                            case "via":
                                                this.Via = blockDetails;
                                                if (Via.StartsWith("via ", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    Via = Via.Remove(0, 4);
                                                }
                                                break;
                                            case "wit":
                                                this.With = blockDetails;
                                                if (With.StartsWith("with ", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    With = With.Remove(0, 5);
                                                }
                                                break;
                                            case "id ":
                                                this.Id = blockDetails;
                                                if (Id.StartsWith("id ", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    Id = Id.Remove(0, 3);
                                                }
                                                break;
                                            case "for":
                                                this.For = blockDetails;
                                                if (For.StartsWith("for ", StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    For = For.Remove(0, 4);
                                                }
                                                break;
                                        }
                                        offset = next;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    listen.AddExceptionInfo(new ExceptionInfo(ex));
                }
                listen.DebugLogIfCatchedExceptions();
            }
        }

        /// <summary>
        /// Returns the first case-insensitive match at or after yOffset that lies outside a
        /// parenthesised comment, or -1. Scanning back, ')' reached first means outside and '('
        /// first means inside, in which case the search restarts one character after the match.
        /// Example: in 'a (x by y) by b' the match at 4 reaches '(' and is rejected, and the match
        /// at 10 reaches ')' and is returned.
        /// </summary>
        private int FindPosition(string yStringToSearch, string yStringToFind, int yOffset)
        {
            int retValue = -1;

            retValue = yStringToSearch.IndexOf(yStringToFind, yOffset, StringComparison.InvariantCultureIgnoreCase);

            if (retValue > -1)
            {
                for (int i = retValue - 1; i >= 0; i--)
                {
                    if (yStringToSearch[i] == ')')
                    {
                        break;
                    }
                    else if (yStringToSearch[i] == '(')
                    {
                        yOffset = retValue + 1;
                        retValue = FindPosition(yStringToSearch, yStringToFind, yOffset);
                        break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns the smallest keyword position strictly after offset and before the semicolon, or
        /// the semicolon position if none qualifies. Entries of -1 and keywords past the semicolon
        /// never qualify. The strict comparison passes over the keyword at the current offset,
        /// which moves the loop on to the following clause.
        /// </summary>
        private int GetNextPosition(int posSemicolon, int offset, int[] positions)
        {
            int next = posSemicolon;
            foreach (int position in positions)
            {
                if (position > offset && position < next)
                {
                    next = position;
                }
            }
            return next;
        }
        #endregion
    }
}
