using System;
using System.Collections.Generic;
using System.Text;
using PICBase;

namespace PIC
{
    /// <summary>
    /// Finds the codes of a series, and optionally of its linked series, whose bitting fits the
    /// known cuts. The whole search runs in the constructor.
    /// </summary>
    internal class BittingSearchEngine
    {
        /// <summary>
        /// BittingSearchResultCollection.FKeyCount holds this many groups.
        /// </summary>
        public const int MaxResults = 1000;

        private BittingSearchResultCollection FResults = new BittingSearchResultCollection();
        private bool FSearchAssociated;
        private bool FTooManyResults;
        private IBittingSearchProgressReceiver FProgress;
        private string FMatch, FIgnore, FOneUp;
        // The axis symbols of each position, for the one-up rule.
        private string[] FSymbols;

        public BittingSearchResultCollection Results { get { return FResults; } }
        public bool SearchAssociated { get { return FSearchAssociated; } }
        public bool TooManyResults { get { return FTooManyResults; } }

        /// <summary>
        /// Match, ignore and one-up hold one character per cut of the bitting without hyphens,
        /// axes in order; ' ' is a position with nothing set.
        /// </summary>
        public BittingSearchEngine(Series ASeries, bool ASearchAssociated, string AMatch, string AIgnore, string AOneUp, IBittingSearchProgressReceiver AProgress)
        {
            FSearchAssociated = ASearchAssociated;
            FMatch = AMatch;
            FIgnore = AIgnore;
            FOneUp = AOneUp;
            FProgress = AProgress;
            FResults.IsMedeco = ASeries.IsMedeco();

            List<string> symbols = new List<string>();
            for (int axis = 0; axis < ASeries.Card2.Axes.Count; axis++)
                for (int i = 0; i < ASeries.BittingLength[axis]; i++)
                    symbols.Add(new string(ASeries.Card2.Axes.Item(axis).Depths.GetValidChars()));
            FSymbols = symbols.ToArray();

            bool go = Search(ASeries);
            if (ASearchAssociated)
                for (int i = 0; go && i < ASeries.LinkedSeries.Count; i++)
                    go = Search(new Series(ASeries.LinkedSeries[i].SeriesID));
        }

        /// <summary>
        /// False once the search must end: stopped, or past the cap.
        /// </summary>
        private bool Search(Series ASeries)
        {
            if (ASeries.IsDirectCode)
                return SearchDirectCode(ASeries);
            if (!ASeries.IsDualTable())
            {
                List<string[]> found = new List<string[]>();
                if (!SearchTable(ASeries, ASeries.Bitting1, Code.BittingSplitAction.Table1, Positions(0, 1, FMatch.Length), found, ASeries.CodeCount()))
                    return false;
                foreach (string[] f in found)
                    if (!AddResult(ASeries, ASeries.ReconstructCode(f[0]), f[1], f[2]))
                        return false;
                return true;
            }

            // Two tables: each table's part of the match, one after the other, or interleaved for
            // Medeco.
            int length1 = ASeries.Bitting1.GetFirstExisting().Replace("-", "").Length;
            long count = new Code(ASeries, Code.BittingSplitAction.Table1).CodeCount() + new Code(ASeries, Code.BittingSplitAction.Table2).CodeCount();
            List<string[]> found1 = new List<string[]>();
            List<string[]> found2 = new List<string[]>();
            bool medeco = ASeries.IsMedeco();
            if (!SearchTable(ASeries, ASeries.Bitting1, Code.BittingSplitAction.Table1, medeco ? Positions(0, 2, FMatch.Length) : Positions(0, 1, length1), found1, count)
                || !SearchTable(ASeries, ASeries.Bitting2, Code.BittingSplitAction.Table2, medeco ? Positions(1, 2, FMatch.Length) : Positions(length1, 1, FMatch.Length), found2, 0))
                return false;
            foreach (string[] f1 in found1)
                foreach (string[] f2 in found2)
                    if (!AddResult(ASeries, ASeries.CombineCodes(f1[0], f2[0]), ASeries.CombineBittings(f1[1], f2[1]), ASeries.CombineBittings(f1[2], f2[2])))
                        return false;
            return true;
        }

        private static int[] Positions(int AStart, int AStep, int AEnd)
        {
            List<int> positions = new List<int>();
            for (int p = AStart; p < AEnd; p += AStep)
                positions.Add(p);
            return positions.ToArray();
        }

        /// <summary>
        /// Entry N of a table is the Nth code of its part of the series. Adds { code, bitting for
        /// display, bitting without hyphens } for each entry that fits the match at APositions.
        /// A count above 0 starts the progress.
        /// </summary>
        private bool SearchTable(Series ASeries, Bitting ATable, Code.BittingSplitAction AAction, int[] APositions, List<string[]> AFound, long AProgressCount)
        {
            Code code = new Code(ASeries, AAction);
            if (AProgressCount > 0)
                FProgress.ProgressStart(AProgressCount, ASeries.SeriesDescription);
            ATable.Reset();
            return EachCode(code, delegate(string ACode)
            {
                string bitting = ATable.GetNext(false);
                if (bitting != "" && Matches(bitting, APositions))
                    AFound.Add(new string[] { ACode, ATable.GetLastForDisplay(), bitting });
                return true;
            });
        }

        /// <summary>
        /// Steps through every code from the start, with a progress step for each, until the
        /// search is stopped or AEach answers false.
        /// </summary>
        private bool EachCode(Code ACode, Func<string, bool> AEach)
        {
            string lastCode = "";
            for (long n = ACode.CodeCount(); n > 0; n--)
            {
                FProgress.ProgressStep();
                if (FProgress.SearchStopped())
                    return false;
                lastCode = ACode.NextCode(lastCode);
                if (!AEach(lastCode))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Where every cut is known and nothing is ignored or one-up, the one code is made from the
        /// bitting; otherwise every code of the series is tried.
        /// </summary>
        private bool SearchDirectCode(Series ASeries)
        {
            Code code = new Code(ASeries);
            if (FMatch.IndexOf(' ') < 0 && FIgnore.Trim() == "" && FOneUp.Trim() == "")
            {
                StringBuilder bitting = new StringBuilder();
                int p = 0;
                for (int axis = 0; axis < ASeries.Card2.Axes.Count; axis++)
                {
                    if (axis > 0)
                        bitting.Append(ICConst.BittingSeparator);
                    bitting.Append(FMatch.Substring(p, ASeries.BittingLength[axis]));
                    p += ASeries.BittingLength[axis];
                }
                string fitted;
                string made = code.MakeDirectCodeCode(bitting.ToString(), ASeries.DirectCodeReverse);
                if (made != "" && code.MakeCodeFitSeries(made, out fitted))
                {
                    string found = ASeries.GetBitting(fitted);
                    return AddResult(ASeries, fitted, found, found.Replace(ICConst.BittingSeparator, ""));
                }
                return true;
            }

            FProgress.ProgressStart(code.CodeCount(), ASeries.SeriesDescription);
            int[] positions = Positions(0, 1, FMatch.Length);
            return EachCode(code, delegate(string ACode)
            {
                string bitting = ASeries.GetBitting(ACode);
                string masked = bitting.Replace(ICConst.BittingSeparator, "");
                return !Matches(masked, positions) || AddResult(ASeries, ACode, bitting, masked);
            });
        }

        /// <summary>
        /// Cut i of the bitting stands at position APositions[i] of the match. It fits when it is
        /// not the ignored symbol, and nothing is known there, or it is the known symbol, or one-up
        /// is set and it is the symbol after the known one.
        /// </summary>
        private bool Matches(string ABitting, int[] APositions)
        {
            for (int i = 0; i < ABitting.Length && i < APositions.Length; i++)
            {
                int p = APositions[i];
                char c = ABitting[i];
                if (FIgnore[p] == c)
                    return false;
                if (FMatch[p] == ' ' || c == FMatch[p])
                    continue;
                int s = FSymbols[p].IndexOf(FMatch[p]);
                if (FOneUp[p] == ' ' || s < 0 || s + 1 >= FSymbols[p].Length || FSymbols[p][s + 1] != c)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A bitting already found is not added again. False once the cap is passed.
        /// </summary>
        private bool AddResult(Series ASeries, string ACode, string ABitting, string AMaskedBitting)
        {
            if (FResults.IndexOfMaskedBitting(AMaskedBitting) >= 0)
                return true;
            if (FResults.Count >= MaxResults)
            {
                FTooManyResults = true;
                return false;
            }
            FResults.Add(new BittingSearchResult(ASeries.SeriesID, ASeries.SeriesDescription, ACode, ABitting, AMaskedBitting));
            return true;
        }
    }
}
