/*
 * Models a series of key codes between a start and an end code, described position by position by
 * a mask, and steps through, counts and validates codes in that series. It also converts codes to
 * and from bitting strings for the direct-code storage types. Each constructor except the default
 * one calls SetParams. SetParams stores the parameters, can cut each per-position string down to
 * one table of the bitting split, parses per-position alphabets and builds the lookup table, and
 * every other method reads this shared state. NextCode advances a code like an odometer from its
 * rightmost position, and CodePosition reads a code as a mixed-radix number counted from the
 * series start. CodeCount and MakeCodeFitSeries build on CodePosition, and ReconstructCode
 * restores positions that the split removed.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace PIC
{
    /// <summary>
    /// Start, end and mask are indexed in parallel by position, so they are expected to have equal
    /// length. MakeCodeFitSeries checks this, while the other methods index them directly.
    /// </summary>
    internal sealed class Code
    {
        #region Enumerations

        /// <summary>
        /// Chooses which positions Split keeps: NoSplit keeps all of them, Table1 keeps positions
        /// whose bitting split character is '1', and Table2 keeps those marked '2'.
        /// </summary>
        public enum BittingSplitAction
        {
            NoSplit,
            Table1,
            Table2
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Leaves every builder field null, so SetParams must be called before any other member is
        /// used.
        /// </summary>
        public Code()
        {
        }

        /// <summary>
        /// Keeps the Series so that MakeDirectCodeBitting can hand its result to the series' Card2,
        /// and uses the whole code without a split.
        /// </summary>
        public Code(Series ASeries)
        {
            FSeries = ASeries;
            SetParams(ASeries.SeriesStart, ASeries.SeriesEnd, ASeries.Mask, ASeries.ValidCharacters, ASeries.BittingSplit, BittingSplitAction.NoSplit, ASeries.IsDirectCode, ASeries.SpecialBittingData, ASeries.StorageType);
        }

        /// <summary>
        /// A direct-code series still ends up with NoSplit, because SetParams overrides the
        /// requested action.
        /// </summary>
        public Code(Series ASeries, BittingSplitAction Action)
        {
            FSeries = ASeries;
            SetParams(ASeries.SeriesStart, ASeries.SeriesEnd, ASeries.Mask, ASeries.ValidCharacters, ASeries.BittingSplit, Action, ASeries.IsDirectCode, ASeries.SpecialBittingData, ASeries.StorageType);
        }

        /// <summary>
        /// With no Series stored, MakeDirectCodeBitting returns its result without padding.
        /// </summary>
        public Code(string ASeriesStart, string ASeriesEnd, string AMask, string AValidChars, string ABittingSplit, BittingSplitAction Action, bool AIsDirectCode, string ASpecialBittingData, string AStorageType)
        {
            SetParams(ASeriesStart, ASeriesEnd, AMask, AValidChars, ABittingSplit, Action, AIsDirectCode, ASpecialBittingData, AStorageType);
        }

        /// <summary>
        /// FStorageType, FAction and FBittingSplit are assigned before Split and BuildValidCharsAdv
        /// run, because both read them. If they were assigned later, Split would index a null
        /// builder and the alphabet stripping would be skipped.
        /// </summary>
        public void SetParams(string ASeriesStart, string ASeriesEnd, string AMask, string AValidChars, string ABittingSplit, BittingSplitAction Action, bool AIsDirectCode, string ASpecialBittingData, string AStorageType)
        {
            FStorageType = AStorageType;
            FIsDirectCode = AIsDirectCode;
            // A direct code always uses the whole string, whatever split was requested.
            if (FIsDirectCode) Action = BittingSplitAction.NoSplit;
            FAction = Action;
            // A '0' in the split marks a position that belongs to neither table. ReconstructCode
            // refills such positions from the unsplit start kept on the next line.
            FNeedsCodeReconstruction = ABittingSplit.IndexOf('0') >= 0;
            FUnsplitSeriesStart = new StringBuilder(ASeriesStart);
            FBittingSplit = new StringBuilder(ABittingSplit);
            // For example, a start of "AB12" with split "0012" becomes "1" under Table1 and "2"
            // under Table2.
            FSeriesStart = Split(ASeriesStart, Action);
            FSeriesEnd = Split(ASeriesEnd, Action);
            FMask = Split(AMask, Action);
            FValidChars = new StringBuilder(AValidChars);
            BuildValidCharsAdv();

            FSpecialBittingData = ASpecialBittingData;
            if (FStorageType == ICConst.StorageTypeDirectCodeLookup || FStorageType == ICConst.StorageTypeDirectCodeLookupPositional || FStorageType == ICConst.StorageTypeDirectCodeLookupDoubleSided)
            {
                // Adding a key that is already present keeps both values, and Get then returns
                // them joined with a comma. Keys compare case-insensitively by default.
                nvcSpecialBittingData = new NameValueCollection();
                // Lookup data is a space or CRLF separated list of key=value pairs. Empty entries
                // between separators are skipped, and an entry without '=' throws IndexOutOfRange.
                string[] entries = FSpecialBittingData.Trim().Replace("\r\n", " ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string Entry in entries)
                {
                    string[] entry = Entry.Split('=');
                    // Only the text between the first and second '=' is stored, so "A=1=2" maps A
                    // to "1".
                    nvcSpecialBittingData.Add(entry[0], entry[1]);
                }
            }
        }

        /// <summary>
        /// Per-position alphabets for the '!' format, with slot 0 holding position 1. Slots that no
        /// entry names stay null.
        /// </summary>
        private string[] FValidCharsAdv = new string[100];

        /// <summary>
        /// For example, "!1-3=ABC,4=0123" puts "ABC" in slots 0 to 2 and "0123" in slot 3. Entries
        /// without '=' are ignored. An entry whose position is outside 1 to 100, or whose range
        /// runs backwards, ends parsing at that point: slots already filled are kept and the
        /// stripping below is skipped. Non-numeric positions make Int32.Parse throw.
        /// </summary>
        private void BuildValidCharsAdv()
        {
            int p;
            if (FValidChars.Length == 0 || FValidChars[0] != '!')
            {
                return;
            }
            // The flag is set before any entry is parsed, so even a bare "!" switches NextChar,
            // ItemsAtPosn, ItemPosn and MakeCodeFitSeries over to the per-position slots.
            FUseValidCharsAdv = true;
            string[] entries = FValidChars.ToString(1, FValidChars.Length - 1).Split(',');
            foreach (string entry in entries)
            {
                int equalPos = entry.IndexOf('=');
                if (equalPos != -1)
                {
                    string characters = entry.Substring(equalPos + 1);
                    string positions = entry.Substring(0, equalPos);
                    int dashPos = positions.IndexOf('-');
                    int currPos;
                    int lastPos;
                    if (dashPos == -1)
                    {
                        currPos = Int32.Parse(positions);
                        lastPos = currPos;
                    }
                    else
                    {
                        string[] poss = positions.Split('-');
                        currPos = Int32.Parse(poss[0]);
                        lastPos = Int32.Parse(poss[1]);
                    }
                    if (currPos < 1 || currPos > 100 || lastPos < 1 || lastPos > 100 || lastPos < currPos)
                    {
                        return;
                    }
                    for (int i = currPos; i <= lastPos; i++)
                    {
                        FValidCharsAdv[i - 1] = characters;
                    }
                }
            }

            // Strip characters off right hand end of valid characters where this is a BS Pos 1\2 split                
            if (FAction == BittingSplitAction.NoSplit)
            {
                return;
            }
            if (FStorageType == ICConst.StorageTypeDirectCodeLookup || FStorageType == ICConst.StorageTypeDirectCodeLookupPositional || FStorageType == ICConst.StorageTypeDirectCodeLookupDoubleSided)
            {
                return;
            }
            // Walking right to left means each removal only shifts slots above it, so lower slots
            // not yet visited keep their places. With split "1212" and Table2, p=2 and then p=0
            // are removed, which leaves the alphabets for positions 2 and 4 in slots 0 and 1.
            for (p = FBittingSplit.Length - 1; p >= 0; p--)
            {
                if (FAction == BittingSplitAction.Table1 && FBittingSplit[p] != '1')
                {
                    StripVC(p);
                }
                else if (FAction == BittingSplitAction.Table2 && FBittingSplit[p] != '2')
                {
                    StripVC(p);
                }
            }
        }

        /// <summary>
        /// Moves every slot above Posn down by one, and the last slot keeps its previous value.
        /// </summary>
        private void StripVC(int Posn)
        {
            for (int i = Posn; i < FValidCharsAdv.Length - 1; i++)
            {
                FValidCharsAdv[i] = FValidCharsAdv[i + 1];
            }
        }

        /// <summary>
        /// Mask '1' marks a position that cycles through the valid characters.
        /// </summary>
        private bool IsMasked(int Posn)
        {
            return FMask[Posn] == '1';
        }

        /// <summary>
        /// Mask 'P' marks a position that runs 0 to 9 or A to Z, depending on whether the series
        /// start character there is a digit. Any other mask character means a range from the start
        /// character to the end character.
        /// </summary>
        private bool IsNatural(int Posn)
        {
            return FMask[Posn] == 'P';
        }

        /// <summary>
        /// An incoming Carry means this position must advance. An outgoing Carry means it wrapped,
        /// so the position to its left must advance too. With the alphabet "ABC", 'C' gives 'A'
        /// with carry and 'A' gives 'B' without carry. A character missing from the alphabet has
        /// index -1, so it becomes the first character with no carry.
        /// </summary>
        private char NextChar(string LastCode, int Posn, ref bool Carry)
        {
            char C = LastCode[Posn];
            int Pos;
            string FToUseValidChars;
            // Without a carry a position to the right has absorbed the increment, so this position
            // and everything to its left stay unchanged.
            if (!Carry) return C;
            if (FUseValidCharsAdv)
            {
                FToUseValidChars = FValidCharsAdv[Posn];
            }
            else
            {
                // Dashes are removed from a copy of the plain valid characters before it is used
                // as the cycling alphabet.
                FToUseValidChars = FValidChars.ToString().Replace("-", "");
            }
            if (IsMasked(Posn))
            {
                Pos = FToUseValidChars.IndexOf(C);
                Carry = Pos == FToUseValidChars.Length - 1;
                return Carry ? FToUseValidChars[0] : FToUseValidChars[Pos + 1];
            }
            if (IsNatural(Posn))
            {
                if (IsNumeric(FSeriesStart[Posn]))
                {
                    Carry = C == '9';
                    return Carry ? '0' : (char)(C + 1);
                }
                else
                {
                    Carry = C == 'Z';
                    return Carry ? 'A' : (char)(C + 1);
                }
            }
            // Range positions step toward the end character and then wrap to the start character.
            // For start '5' and end '3' the values run 5, 4, 3, then back to 5 with carry.
            Carry = C == FSeriesEnd[Posn];
            if (Carry) return FSeriesStart[Posn];
            return (char)(FSeriesEnd[Posn] > FSeriesStart[Posn] ? C + 1 : C - 1);
        }

        /// <summary>
        /// Gives the radix that CodePosition uses for this position; a dash position counts as 1.
        /// </summary>
        private int ItemsAtPosn(int Posn)
        {
            if (FSeriesStart[Posn] == '-') return 1;
            if (IsMasked(Posn)) return !FUseValidCharsAdv ? FValidChars.ToString().Replace("-", "").Length : FValidCharsAdv[Posn].Length;
            if (IsNatural(Posn)) return IsNumeric(FSeriesStart[Posn]) ? 10 : 26;
            // For example, start '3' and end '5' give 3, and so does a downward range from '5' to
            // '3'.
            return Math.Abs(FSeriesEnd[Posn] - FSeriesStart[Posn]) + 1;
        }

        /// <summary>
        /// Gives the digit value of a code's character at a position within its radix from
        /// ItemsAtPosn.
        /// </summary>
        private int ItemPosn(string Code, int Posn)
        {
            char c = Code[Posn];
            if (c == '-') return 1;
            if (IsMasked(Posn))
            {
                // The -1 shifts the code and the series start by the same amount inside
                // CodePosition, so it cancels in the difference as long as both have dashes in the
                // same places.
                return !FUseValidCharsAdv ? FValidChars.ToString().Replace("-", "").IndexOf(c) - 1 : FValidCharsAdv[Posn].IndexOf(c) - 1;
            }
            if (IsNatural(Posn)) return c - FSeriesStart[Posn];
            return Math.Abs(c - FSeriesStart[Posn]);
        }

        private bool IsNumeric(char c)
        {
            return c >= '0' && c <= '9';
        }

        private bool IsAlpha(char c)
        {
            return c >= 'A' && c <= 'Z';
        }

        /// <summary>
        /// With a table selected, FBittingSplit is indexed by each position of s, so the split
        /// string must be at least as long as s.
        /// </summary>
        public StringBuilder Split(string s, BittingSplitAction Action)
        {
            StringBuilder FResult = new StringBuilder();
            if (Action == BittingSplitAction.NoSplit) FResult.Append(s);
            else
            {
                for (int i = 0; i < s.Length; i++)
                    if ((Action == BittingSplitAction.Table1 && FBittingSplit[i] == '1') ||
                        (Action == BittingSplitAction.Table2 && FBittingSplit[i] == '2'))
                        FResult.Append(s[i]);
            }
            return FResult;
        }

        /// <summary>
        /// Example: for series "10" to "99" with mask "00", last code "19" wraps its right position
        /// from '9' to '0', and the carry turns '1' into '2', giving "20".
        /// </summary>
        public string NextCode(string LastCode)
        {
            StringBuilder FResult = new StringBuilder();
            bool FCarry;
            // Reaching the end throws instead of wrapping. The comparison is against the split
            // end, so LastCode must be in split form.
            if (LastCode == FSeriesEnd.ToString()) throw new Exception("MsgNextCodePastEnd");
            // An empty last code yields the series start. Only a string copy of the start builder
            // is returned, so callers cannot change it.
            if (LastCode == "")
                FResult = FSeriesStart;
            else
            {
                int Count = FSeriesStart.Length;
                // The length is set first so that each index can be assigned from right to left.
                // LastCode needs at least this many characters.
                FResult.Length = Count;
                // The carry starts as true so that the rightmost position is the one incremented.
                FCarry = true;
                // Dashes are copied without touching the carry, so a carry passes across a
                // separator to the next position on the left.
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (LastCode[i] == '-')
                        FResult[i] = '-';
                    else FResult[i] = NextChar(LastCode, i, ref FCarry);
                }
            }
            return FResult.ToString();
        }

        /// <summary>
        /// Example: for series "10" to "99" with mask "00" the radices are 9 and 10, so code "25"
        /// gives (1*10)+5=15 and the start gives 0, which makes the position 15. The code must be
        /// at least as long as the series start.
        /// </summary>
        public long CodePosition(string Code)
        {
            int i;
            int Count = FSeriesStart.Length;
            long CalculatedPos = 0;
            long CurrentSeriesPos = 0;
            for (i = 0; i < Count; i++)
                if (Code[i] != '-')
                    CalculatedPos = (CalculatedPos * ItemsAtPosn(i)) + ItemPosn(Code, i);
            // Subtracting the start's own value makes the series start position 0.
            for (i = 0; i < Count; i++)
                if (FSeriesStart[i] != '-')
                    CurrentSeriesPos = (CurrentSeriesPos * ItemsAtPosn(i)) + ItemPosn(FSeriesStart.ToString(), i);

            return (CalculatedPos - CurrentSeriesPos);
        }

        /// <summary>
        /// For series "10" to "99" the end sits at position 89, which gives 90 codes.
        /// </summary>
        public Int64 CodeCount()
        {
            return CodePosition(FSeriesEnd.ToString()) + 1;
        }

        public string MakeDirectCodeBitting(string Code, bool Reverse, string ACutsDesc)
        {
            StringBuilder FResult = new StringBuilder();
            int i;
            // Example: with mask "0110", code "A12B" gives "12", or "21" when Reverse is set.
            if (FStorageType == ICConst.StorageTypeDirectCode)
            {
                if (Reverse)
                {
                    for (i = FSeriesStart.Length - 1; i >= 0; i--)
                    {
                        if (FMask[i] == '1') FResult.Append(Code[i]);
                    }
                }
                else
                {
                    for (i = 0; i < FSeriesStart.Length; i++)
                    {
                        if (FMask[i] == '1') FResult.Append(Code[i]);
                    }
                }
            }
            // Each masked character is looked up as a key, and its value may be several characters
            // long. Keys with no entry add nothing. Reverse reverses the whole joined string, so
            // with A=12 and B=3 the code "AB" gives "123", or "321" when reversed.
            if (FStorageType == ICConst.StorageTypeDirectCodeLookup)
            {
                for (i = 0; i < Code.Length; i++)
                {
                    if (FMask[i] == '1')
                    {
                        string s = nvcSpecialBittingData.Get(Code.Substring(i, 1));
                        if (s != null) FResult.Append(s);
                    }
                }
                if (Reverse)
                {
                    StringBuilder FTemp = new StringBuilder();
                    for (i = FResult.Length - 1; i >= 0; i--)
                    {
                        FTemp.Append(FResult[i]);
                    }
                    FResult = FTemp;
                }

            }
            // The first character of each value goes to side one and the second to side two. With
            // A=35 and B=47, code "AB" gives "34-57". A value shorter than two characters makes
            // Substring throw.
            if (FStorageType == ICConst.StorageTypeDirectCodeLookupDoubleSided)
            {
                StringBuilder FSide2 = new StringBuilder();
                for (i = 0; i < Code.Length; i++)
                {
                    if (FMask[i] == '1')
                    {
                        string s = nvcSpecialBittingData.Get(Code.Substring(i, 1));
                        if (s != null)
                        {
                            FResult.Append(s.Substring(0, 1));
                            FSide2.Append(s.Substring(1, 1));
                        }
                    }
                }
                if (Reverse)
                {
                    StringBuilder FTemp = new StringBuilder();
                    for (i = FResult.Length - 1; i >= 0; i--)
                    {
                        FTemp.Append(FResult[i]);
                    }
                    FResult = FTemp;
                    FTemp = new StringBuilder();
                    for (i = FSide2.Length - 1; i >= 0; i--)
                    {
                        FTemp.Append(FSide2[i]);
                    }
                    FSide2 = FTemp;
                }
                FResult.Append('-');
                FResult.Append(FSide2);
            }
            // The masked characters are collected, reversed if asked, and the i-th of them
            // contributes the i-th character of its own value. With A="135" and B="246", "AB"
            // gives "14". A value shorter than i+1 characters throws.
            if (FStorageType == ICConst.StorageTypeDirectCodeLookupPositional)
            {
                StringBuilder FMaskedCode = new StringBuilder();
                for (i = 0; i < Code.Length; i++)
                {
                    if (IsMasked(i))
                    {
                        FMaskedCode.Append(Code.Substring(i, 1));
                    }
                }
                if (Reverse)
                {
                    StringBuilder FTemp = new StringBuilder();
                    for (i = FMaskedCode.Length; i > 0; i--)
                    {
                        FTemp.Append(FMaskedCode.ToString(i - 1, 1));
                    }
                    FMaskedCode = FTemp;
                }
                Code = FMaskedCode.ToString();
                for (i = 0; i < Code.Length; i++)
                {
                    string s = nvcSpecialBittingData.Get(Code.Substring(i, 1));
                    if (s != null) FResult.Append(s[i]);
                }
            }

            // The double-sided result is returned as it is. Other types go through
            // Card2.PadDirectCodeBitting when a Series with a Card2 is present.
            if (FStorageType != ICConst.StorageTypeDirectCodeLookupDoubleSided)
                if (FSeries != null && FSeries.Card2 != null)
                    return FSeries.Card2.PadDirectCodeBitting(FResult.ToString(), ACutsDesc);
            return FResult.ToString();
        }

        /// <summary>
        /// Rebuilds a full-length code from a bitting. Unmasked positions take the series start
        /// character, and the method returns "" when the bitting runs out before all masked
        /// positions are filled.
        /// </summary>
        public string MakeDirectCodeCode(string Bitting, bool Reverse)
        {
            StringBuilder FResult = new StringBuilder();
            int i, j;
            if (FStorageType == ICConst.StorageTypeDirectCode)
            {
                // Example: with mask "0110", start "X00Y" and bitting "1-2", the result is "X12Y",
                // or "X21Y" when Reverse is set. Bitting characters left over are ignored.
                Bitting = Bitting.Replace("#", "").Replace("-", "");
                j = Reverse ? (Bitting.Length - 1) : 0;
                for (i = 0; i < FSeriesStart.Length; i++)
                {
                    if (IsMasked(i))
                    {
                        if (j < 0 || j > (Bitting.Length - 1)) return "";
                        FResult.Append(Bitting[j]);
                        if (Reverse) j--;
                        else j++;
                    }
                    else FResult.Append(FSeriesStart[i]);
                }
            }
            if (FStorageType == ICConst.StorageTypeDirectCodeLookup)
            {
                Bitting = Bitting.Replace("#", "").Replace("-", "");
                j = 0;
                if (Reverse)
                {
                    StringBuilder FSB = new StringBuilder();
                    for (i = Bitting.Length - 1; i >= 0; i--)
                    {
                        FSB.Append(Bitting[i]);
                    }
                    Bitting = FSB.ToString();
                }
                for (i = 0; i < FSeriesStart.Length; i++)
                {
                    if (IsMasked(i))
                    {
                        if (j < 0 || j > (Bitting.Length - 1)) return "";
                        // The first entry whose whole value equals the single bitting character
                        // wins, so only one-character values can match. With no match nothing is
                        // appended, and the code comes out shorter than the series.
                        for (int k = 0; k < nvcSpecialBittingData.Count; k++)
                        {
                            if (nvcSpecialBittingData.Get(k) == Bitting[j].ToString())
                            {
                                FResult.Append(nvcSpecialBittingData.GetKey(k));
                                break;
                            }
                        }
                        j++;
                    }
                    else FResult.Append(FSeriesStart[i]);
                }
            }
            if (FStorageType == ICConst.StorageTypeDirectCodeLookupDoubleSided)
            {
                string[] sides;
                Bitting = Bitting.Replace("#", "");
                sides = Bitting.Split('-');
                // Fewer than two sides returns "", and any sides after the second are ignored.
                if (sides.Length < 2) return "";
                if (Reverse)
                {
                    StringBuilder FSB = new StringBuilder();
                    for (int i1 = sides[0].Length - 1; i1 >= 0; i1--)
                    {
                        FSB.Append(sides[0][i1]);
                    }
                    sides[0] = FSB.ToString();
                    FSB = new StringBuilder();
                    for (int i1 = sides[1].Length - 1; i1 >= 0; i1--)
                    {
                        FSB.Append(sides[1][i1]);
                    }
                    sides[1] = FSB.ToString();
                }
                j = 0;
                for (i = 0; i < FSeriesStart.Length; i++)
                {
                    if (IsMasked(i))
                    {
                        if (j < 0 || j > (sides[0].Length - 1) || j > (sides[1].Length - 1)) return "";
                        for (int k = 0; k < nvcSpecialBittingData.Count; k++)
                        {
                            // The two side characters are joined and compared with the whole
                            // value, so '3' and '5' match an entry whose value is "35".
                            if (nvcSpecialBittingData.Get(k) == sides[0][j].ToString() + sides[1][j].ToString())
                            {
                                FResult.Append(nvcSpecialBittingData.GetKey(k));
                                break;
                            }
                        }
                        j++;
                    }
                    else FResult.Append(FSeriesStart[i]);
                }
            }
            if (FStorageType == ICConst.StorageTypeDirectCodeLookupPositional)
            {
                Bitting = Bitting.Replace("#", "").Replace("-", "");
                // For bitting index j, the key of the first entry whose value has that character
                // at index j is taken. A value shorter than j+1 characters throws. The keys are
                // found first, then reversed if asked, then placed into the masked positions.
                for (j = 0; j < Bitting.Length; j++)
                {
                    for (int k = 0; k < nvcSpecialBittingData.Count; k++)
                    {
                        string s = nvcSpecialBittingData.Get(k);
                        if (s[j] == Bitting[j])
                        {
                            FResult.Append(nvcSpecialBittingData.GetKey(k));
                            break;
                        }

                    }
                }
                if (Reverse)
                {
                    StringBuilder FSB = new StringBuilder();
                    for (i = FResult.Length - 1; i >= 0; i--)
                    {
                        FSB.Append(FResult[i]);
                    }
                    FResult = FSB;
                }
                string Code = FResult.ToString();
                FResult.Length = 0;

                j = 0;
                for (i = 0; i < FSeriesStart.Length; i++)
                {
                    if (IsMasked(i))
                    {
                        // Keys beyond the number of masked positions are dropped, and too few of
                        // them return "".
                        if (j > (Code.Length - 1)) return "";
                        FResult.Append(Code[j]);
                        j++;
                    }
                    else FResult.Append(FSeriesStart[i]);
                }
            }

            return FResult.ToString();
        }

        /// <summary>
        /// Returns true only when the padded code passes the per-position checks and its
        /// CodePosition lies in 0 to CodeCount()-1.
        /// </summary>
        public bool MakeCodeFitSeries(string Code, out string FittedCode)
        {
            // Partial codes being fitted are filled in with preceding zeroes when necessary
            FittedCode = "";
            try
            {
                if (Code.Length > FSeriesStart.Length) return false;
                // A direct code is never padded, so it must already be the full length.
                if (FIsDirectCode && Code.Length != FSeriesStart.Length) return false;
                // Shows a message box and returns false instead of indexing strings of different
                // lengths.
                if (FSeriesStart.Length != FSeriesEnd.Length || FSeriesStart.Length != FMask.Length)
                {
                    System.Windows.Forms.MessageBox.Show(String.Format("Debug: Series error different lengths.  Start={0}, End={1}, Mask={2}", FSeriesStart.ToString(), FSeriesEnd.ToString(), FMask.ToString()));
                    return false;
                }
                int i;
                StringBuilder FResult = new StringBuilder();
                StringBuilder LCode = new StringBuilder(Code);

                // Where partial code pad out with zeroes if first positions are numeric or masked. 9876 5-->0000 9875
                if (LCode.Length < FSeriesStart.Length)
                {
                    // Find any common digits at end of series numbers.  eg 10-99 -->(9) or 3600 to 4299 -->(99)  or 1-999999 --> (999999)
                    StringBuilder FEndMatch;
                    FEndMatch = new StringBuilder();
                    // Collects trailing unmasked positions where start and end agree. For "0010"
                    // to "9990" this is "0".
                    for (i = FSeriesStart.Length - 1; i >= 0; i--)
                    {
                        if (FMask[i] == '0' && FSeriesStart[i] == FSeriesEnd[i])
                            FEndMatch.Insert(0, FSeriesStart[i].ToString());
                        else break;
                    }
                    int COZBefore = 0;
                    // Counts the positions just left of the end match that can hold a zero,
                    // meaning unmasked digits or masked positions whose alphabet contains '0'. For
                    // "0010" to "9990" the count is 3.
                    for (i = FSeriesStart.Length - FEndMatch.Length - 1; i >= 0; i--)
                    {
                        if ((FMask[i] != '1' && IsNumeric(FSeriesStart[i])) || (FUseValidCharsAdv == false && FMask[i] == '1' && FValidChars.ToString().IndexOf('0') > -1)
                            || (FUseValidCharsAdv == true && FMask[i] == '1' && FValidCharsAdv[i].IndexOf('0') > -1))
                            COZBefore++;
                        else break;
                    }
                    // Strip any common end match off the Code
                    if (FEndMatch.Length > 0)
                    {
                        // If the code does not end with the match, the match is cleared and is not
                        // appended later.
                        if (LCode.ToString().EndsWith(FEndMatch.ToString()))
                            LCode.Length = LCode.Length - FEndMatch.Length;
                        else FEndMatch.Length = 0;
                    }
                    // Find any numeric/masked items at end of seqeunce
                    int NumericEnd;
                    NumericEnd = 0;
                    // Counts the code's trailing digits, which are kept together at the right end.
                    for (i = LCode.Length - 1; i >= 0; i--)
                    {
                        if (!IsNumeric(LCode[i])) break;
                        NumericEnd++;
                    }
                    FResult.Append(LCode.ToString(), 0, LCode.Length - NumericEnd);
                    // Insert any required COZ before the end of the code

                    // Fix May 2006:  If code being fitted contains numerics at end, need to adjust the COZBefore amount
                    if (COZBefore > NumericEnd)
                        FResult.Append('0', COZBefore - NumericEnd);
                    // Example: for "0000" to "9999" with code "98", COZBefore is 4 and NumericEnd
                    // is 2, so two zeros go in front, giving "0098". For "0010" to "9990", code
                    // "250" loses its trailing "0", gains one zero and gets the "0" back, giving
                    // "0250".
                    FResult.Append(LCode.ToString(), LCode.Length - NumericEnd, NumericEnd);
                    // Add on the common matching digits at end of sequence
                    FResult.Append(FEndMatch);
                    // If still short then 
                    if (FResult.Length < FSeriesStart.Length)
                    {
                        // Work out how many zeroes are required to make the code fit the series
                        // eg Series 0001-9999  Code=1A and Masked = yes
                        // We want to have (3) 000 to pad out code to 0001A
                        // All other instances just pad out with a single zero
                        for (i = 0; FResult.Length < FSeriesStart.Length && i < FSeriesStart.Length
                                && (((!IsMasked(i) && IsNumeric(FSeriesStart[i])))
                                || (IsMasked(i) && !FUseValidCharsAdv && FValidChars.ToString().IndexOf('0') > -1)
                                || (IsMasked(i) && FUseValidCharsAdv && FValidCharsAdv[i].IndexOf('0') > -1)); i++)
                            FResult.Insert(0, "0");

                        // Even after front padding, any length other than the full one is
                        // rejected.
                        if (FResult.Length != FSeriesStart.Length)
                            return false;
                    }
                }
                else FResult.Append(Code);

                for (i = 0; i < FSeriesStart.Length; i++)
                {
                    // Range positions require the character to lie between the start and end
                    // characters inclusive.
                    if (FMask[i] == '0' && (FResult[i] < FSeriesStart[i] || FResult[i] > FSeriesEnd[i])) return false;
                    if (FMask[i] == '1')
                    {
                        if (FUseValidCharsAdv)
                        {
                            if (FValidCharsAdv[i].IndexOf(FResult[i]) == -1) return false;
                        }
                        else
                        {
                            if (FValidChars.ToString().IndexOf(FResult[i]) == -1) return false;
                        }
                    }
                    if (FMask[i] == 'P')
                    {
                        char CSeries = FSeriesStart[i];
                        char CCode = FResult[i];
                        if (IsNumeric(CSeries) && !IsNumeric(CCode)) return false;
                        if (IsAlpha(CSeries) && !IsAlpha(CCode)) return false;
                    }
                }
                FittedCode = FResult.ToString();
                // FittedCode is already assigned, so a false return below still leaves the padded
                // code in the out value.
                long CodePos = CodePosition(FittedCode);
                if (CodePos < 0) return false;
                if (CodePos >= CodeCount()) return false;
                return true;
            }
            catch (Exception e)
            {
                // Any exception during fitting shows a message box with the application title and
                // counts as not fitting.
                System.Windows.Forms.MessageBox.Show("Debug: MakeCodeFitSeries Error: " + e.Message, ICConst.AppTitle);
                return false;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the split form, which is what NextCode and CodePosition work on.
        /// </summary>
        public string SeriesStart
        {
            get { return FSeriesStart.ToString(); }
        }

        public string SeriesEnd
        {
            get { return FSeriesEnd.ToString(); }
        }

        /// <summary>
        /// Example: with unsplit start "AB12", split "0011" and code "34", the result is "AB34".
        /// Every non-'0' position consumes the next code character in order, whichever table it
        /// belongs to.
        /// </summary>
        public string ReconstructCode(string Code)
        {
            if (!FNeedsCodeReconstruction)
                return Code;
            else
            {
                StringBuilder FResult = new StringBuilder();
                int CodePos = 0;
                for (int i = 0; i < FUnsplitSeriesStart.Length; i++)
                {
                    if (FBittingSplit[i] == '0')
                    {
                        FResult.Append(FUnsplitSeriesStart[i]);
                    }
                    else
                    {
                        FResult.Append(Code[CodePos]);
                        CodePos++;
                    }
                }
                return FResult.ToString();
            }
        }

        #endregion

        #region Private Fields

        private string FSpecialBittingData;
        private string FStorageType;
        /// <summary>
        /// Created only for the lookup storage types, and all lookup branches of the direct-code
        /// methods read it.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection nvcSpecialBittingData;
        private StringBuilder FSeriesStart;
        private StringBuilder FSeriesEnd;
        private StringBuilder FMask;
        private StringBuilder FValidChars;
        private StringBuilder FBittingSplit;
        private bool FIsDirectCode;
        private Series FSeries;
        private bool FNeedsCodeReconstruction;
        /// <summary>
        /// Holds the start before splitting, so ReconstructCode can refill the '0' positions.
        /// </summary>
        private StringBuilder FUnsplitSeriesStart;
        /// <summary>
        /// Set by a '!' prefix on the valid characters. It makes the masked-position logic read
        /// FValidCharsAdv instead of FValidChars.
        /// </summary>
        private bool FUseValidCharsAdv;
        /// <summary>
        /// BuildValidCharsAdv reads this to decide whether, and for which table, to strip the
        /// alphabets.
        /// </summary>
        private BittingSplitAction FAction;
        #endregion
    }
}
