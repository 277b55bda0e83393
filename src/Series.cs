/*
 * Loads one lock series record by ID from the data store, joining note and description tables,
 * into private fields exposed as read-only properties. Once the fields are read, the constructor
 * builds a Bitting table for each nonzero table number and works out the bitting length of each
 * axis. It takes those lengths from the card's axes, capped by CutsDesc, or else from the first
 * existing bitting records. The card and the linked series are loaded on first access only. Codes
 * become bittings through Code helpers, and BittingSplit drives how two table codes are merged and
 * how fixed series-start characters are put back.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;
using Microsoft.WindowsCE.Forms;
using System.Windows.Forms;

using PICBase;

namespace PIC
{
	sealed class Series
	{
		/// <summary>
		/// Set when BittingSplit holds a '0', marking code positions that come from the series
		/// start rather than from either table code.
		/// </summary>
		bool FNeedsCodeReconstruction;
		int FSeriesID;
		string FSeriesDescription;
		int FCardIDA;
		LockApplication.LockType FSeriesType;
		string FSeriesStart;
		/// <summary>
		/// Kept as read, so ReconstructCode can walk it position by position against BittingSplit.
		/// </summary>
		string FUnsplitSeriesStart;
		string FSeriesEnd;
		string FMask;
		string FBittingSplit;
		string FValidCharacters;
		string FSpecialBittingData;
		string FStorageType;
		bool FDirectCodeReverse;
		int FTableNumber1;
		int FTableNumber2;
		string FManufacturingNotes;
		string FNotes;
		string FCutsDesc;
		string FStorageIcon;

		string FFramonBlock;
		string FFramonCutter;
		string FCurtisCamSet;
		string FCurtisCarriage;
		string FCurtisCutter;
		string FA1QuickChangeKit;
		string FA1PunchAndDie;
		int FSSN;

		/// <summary>
		/// Lengths in cuts, indexed by axis; up to ten axes, and unused slots stay zero.
		/// </summary>
		int[] FBittingLength = new int[10];

		Bitting FBitting1;
		Bitting FBitting2;

		/// <summary>
		/// Separate from FCard2 because FCard2 stays null when CardIDA is 0, and without this flag
		/// each access would retry the load.
		/// </summary>
		bool FFetchedCards = false;
		Card FCard2;

		/// <summary>
		/// Null until the LinkedSeries property is first read.
		/// </summary>
		LinkedSeriesCollection FLinkedSeries;

		/// <summary>
		/// Loads an existing series record
		/// </summary>
		/// <param name="ASeriesID"></param>
		public Series(int ASeriesID)
		{
			// Stored before the query so that FetchLinkedSeries can reuse it later.
			this.FSeriesID = ASeriesID;

			using (DbCommand qPrimary = DataStore.Singleton.Conn.CreateCommand())
			{
				qPrimary.CommandText = "select ICSer.*, ICSnt.Notes, ICSma.Notes as ManufacturingNotes, ICMis1.Description as FramonBlock, "
					+ "ICMis2.Description as FramonCutter, ICMis3.Description as CurtisCamSet, ICMis4.Description as CurtisCarriage, "
					+ "ICMis5.Description as CurtisCutter, ICMis6.Description as A1QuickChangeKit, ICMis7.Description as A1PunchAndDie from ICSer " +
					"left join ICSnt on ICSnt.SeriesNoteID = ICSer.SeriesNoteID left join ICSma on ICSma.SeriesManufacturingID = ICSer.SeriesManufacturingID " +
					"left join ICMis ICMis1 on ICMis1.MiscID = ICSer.FramonBlockID left join ICMis ICMis2 on ICMis2.MiscID = ICSer.FramonCutterID " +
					"left join ICMis ICMis3 on ICMis3.MiscID = ICSer.CurtisCamSetID left join ICMis ICMis4 on ICMis4.MiscID = ICSer.CurtisCarriageID " +
					"left join ICMis ICMis5 on ICMis5.MiscID = ICSer.CurtisCutterID left join ICMis ICMis6 on ICMis6.MiscID = ICSer.A1QuickChangeKitID " +
					"left join ICMis ICMis7 on ICMis7.MiscID = ICSer.A1PunchAndDieID where ICSer.SeriesID = @SeriesID";
				DbParameter lSeriesIDParam = qPrimary.CreateParameter();
				lSeriesIDParam.ParameterName = "@SeriesID";
				lSeriesIDParam.Value = ASeriesID;
				qPrimary.Parameters.Add(lSeriesIDParam);
				using (DbDataReader qrPrimary = qPrimary.ExecuteReader())
				{
					// Only the first row is read; SeriesID is expected to select one record.
					qrPrimary.Read();
					try
					{
						int ii;
						FSeriesDescription = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("SeriesDescription")) ? "" : qrPrimary.GetString(ii);
						FCardIDA = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("CardIDA")) ? 0 : qrPrimary.GetInt32(ii);
						// SeriesType is the one column read with no null check.
						FSeriesType = (LockApplication.LockType)qrPrimary.GetInt32(ii = qrPrimary.GetOrdinal("SeriesType"));
						FSeriesStart = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("SeriesStart")) ? "" : qrPrimary.GetString(ii);
						FUnsplitSeriesStart = FSeriesStart;
						FSeriesEnd = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("SeriesEnd")) ? "" : qrPrimary.GetString(ii);
						FMask = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("Mask")) ? "" : qrPrimary.GetString(ii);
						FBittingSplit = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("BittingSplit")) ? "" : qrPrimary.GetString(ii);
						FValidCharacters = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("ValidCharacters")) ? "" : qrPrimary.GetString(ii);
						FSpecialBittingData = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("SpecialBittingData")) ? "" : qrPrimary.GetString(ii);
						FStorageType = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("StorageType")) ? "" : qrPrimary.GetString(ii);
						// Stored as text; only "T" counts as true, and null or any other value
						// gives false.
						FDirectCodeReverse = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("DirectCodeReverse")) ? false : qrPrimary.GetString(ii) == "T";
						FTableNumber1 = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("TableNumber1")) ? 0 : qrPrimary.GetInt32(ii);
						FTableNumber2 = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("TableNumber2")) ? 0 : qrPrimary.GetInt32(ii);
						FManufacturingNotes = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("ManufacturingNotes")) ? "" : qrPrimary.GetString(ii);
						FNotes = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("Notes")) ? "" : qrPrimary.GetString(ii);
						FCutsDesc = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("CutsDesc")) ? "" : qrPrimary.GetString(ii);
						FStorageIcon = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("StorageIcon")) ? "" : qrPrimary.GetString(ii);
						FFramonBlock = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("FramonBlock")) ? "" : qrPrimary.GetString(ii);
						FFramonCutter = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("FramonCutter")) ? "" : qrPrimary.GetString(ii);
						FCurtisCamSet = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("CurtisCamSet")) ? "" : qrPrimary.GetString(ii);
						FCurtisCarriage = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("CurtisCarriage")) ? "" : qrPrimary.GetString(ii);
						FCurtisCutter = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("CurtisCutter")) ? "" : qrPrimary.GetString(ii);
						FA1QuickChangeKit = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("A1QuickChangeKit")) ? "" : qrPrimary.GetString(ii);
						FA1PunchAndDie = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("A1PunchAndDie")) ? "" : qrPrimary.GetString(ii);
						FSSN = qrPrimary.IsDBNull(ii = qrPrimary.GetOrdinal("SSN")) ? 0 : qrPrimary.GetInt32(ii);
					}
					finally
					{
						qrPrimary.Close();
					}
				}
			}

			// Null BittingSplit was read as "", so such a series never needs reconstruction.
			FNeedsCodeReconstruction = FBittingSplit.IndexOf('0') >= 0;
			// A failure while building tables or lengths is shown and swallowed, so the object
			// still exists, possibly with null bitting tables and zero lengths.
			try
			{
				if (FTableNumber1 != 0)
					FBitting1 = new Bitting(FTableNumber1);
				if (FTableNumber2 != 0)
					FBitting2 = new Bitting(FTableNumber2);
				// Must follow the Bitting construction, because the table path calls
				// GetFirstExisting on both tables.
				FetchBittingLength();
			}
			catch (Exception error)
			{
				MessageBox.Show("Fatal error loading bitting: " + error.Message, ICConst.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Loads the card at most once; Card2 calls this on every read.
		/// </summary>
		private void FetchCards()
		{
			if (!FFetchedCards)
			{
				if (FCardIDA != 0)
					FCard2 = new Card(FCardIDA);
				FFetchedCards = true;
			}
		}
		private void FetchBittingLength()
		{
			/* functionality for obtaining the bitting length for a series.
			 * The length is measured in cuts and axes
			 * for direct codes and series with CutsDesc, the length comes from the card's axes
			 * for other types, the first existing bitting is taken
			 * CutsDesc takes ratio of actual cuts
			 * (all other definitions of bitting length use the full defined length)*/
			if (IsDirectCode || (FCutsDesc != "" && !IsMedeco()))
			{
				/*in this case, CutsDesc is used to indicate the effective length of the code in each axis
				 * (the actual number of cuts encoded)*/
				string[] lCutsDescs = FCutsDesc.Split('-');
				// Each axis starts at its full cut count and drops to its CutsDesc entry when that
				// entry is smaller; for example, axes of 6 and 5 cuts with CutsDesc "5-6" give 5
				// and 5. Axes past the last entry keep their full count.
				for (int i = 0; i < Card2.Axes.Count; i++)
				{
					FBittingLength[i] = Card2.Axes.Item(i).NoOfCuts;
					if (lCutsDescs.Length > i && Int32.Parse(lCutsDescs[i]) < FBittingLength[i])
						FBittingLength[i] = Int32.Parse(lCutsDescs[i]);
				}
				return;
			}

			//we have to derive this from the existing bitting records
			string lBitting1 = "";
			// Both stay "" when their table number is 0, so CombineBittings then returns only the
			// first.
			string lBitting2 = "";
			if (FTableNumber1 != 0)
				lBitting1 = FBitting1.GetFirstExisting();
			if (FTableNumber2 != 0)
				lBitting2 = FBitting2.GetFirstExisting();
			//get rid of "(N)" suffixes, if any
			int lSpacePos = lBitting1.IndexOf(' ');
			if (lSpacePos != -1)
				lBitting1 = lBitting1.Substring(0, lSpacePos);
			lSpacePos = lBitting2.IndexOf(' ');
			if (lSpacePos != -1)
				lBitting2 = lBitting2.Substring(0, lSpacePos);

			// Combined by the same rule GetBitting uses, so the splitter sees the same axis layout
			// as a full bitting of this series.
			string lDualBitting = CombineBittings(lBitting1, lBitting2);
			BittingSplitter lSplitter = new BittingSplitter(lDualBitting);
			for (int i = 0; i < lSplitter.Count; i++)
				FBittingLength[i] = lSplitter.Axis(i).Length;
			return;
		}
		/// <summary>
		/// Called only from the LinkedSeries getter, after it has created the collection; rows are
		/// added in description order.
		/// </summary>
		private void FetchLinkedSeries()
		{
			using (DbCommand qCommand = DataStore.Singleton.Conn.CreateCommand())
			{
				qCommand.CommandText =
					"select ICLnk.LinkedSeriesID, ICSer.SeriesDescription from ICSer join ICLnk on ICLnk.LinkedSeriesID = ICSer.SeriesID where ICLnk.SeriesID = @SeriesID order by ICSer.SeriesDescription";
				DbParameter lSeriesIDParam = qCommand.CreateParameter();
				lSeriesIDParam.ParameterName = "@SeriesID";
				lSeriesIDParam.Value = FSeriesID;
				qCommand.Parameters.Add(lSeriesIDParam);
				using (DbDataReader qrCommand = qCommand.ExecuteReader())
				{
					try
					{
						while (qrCommand.Read())
						{
							FLinkedSeries.Add(new LinkedSeries(qrCommand.GetInt32(0), qrCommand.GetString(1)));
						}
					}
					finally
					{
						qrCommand.Close();
					}
				}
			}
		}
	
		public int SeriesID
		{
			get { return FSeriesID; }
		}
		public string SeriesDescription
		{
			get { return FSeriesDescription; }
		}
		public int CardIDA
		{
			get { return FCardIDA; }
		}
		public LockApplication.LockType SeriesType
		{
			get { return FSeriesType; }
		}
		public string SeriesStart
		{
			get { return FSeriesStart; }
		}
		public string SeriesEnd
		{
			get { return FSeriesEnd; }
		}
		public string Mask
		{
			get { return FMask; }
		}
		public string BittingSplit
		{
			get { return FBittingSplit; }
		}
		public string ValidCharacters
		{
			get { return FValidCharacters; }
		}
		public string SpecialBittingData
		{
			get { return FSpecialBittingData; }
		}
		public string StorageType
		{
			get { return FStorageType; }
		}
		public bool DirectCodeReverse
		{
			get { return FDirectCodeReverse; }
		}
		public int TableNumber1
		{
			get { return FTableNumber1; }
		}
		public int TableNumber2
		{
			get { return FTableNumber2; }
		}
		public string ManufacturingNotes
		{
			get { return FManufacturingNotes;}
		}
		public string Notes
		{
			get { return FNotes; }
		}
		public string FramonBlock
		{
			get { return FFramonBlock; }
		}
		public string FramonCutter
		{
			get { return FFramonCutter; }
		}
		public string CurtisCamSet
		{
			get { return FCurtisCamSet; }
		}
		public string CurtisCarriage
		{
			get { return FCurtisCarriage; }
		}
		public string CurtisCutter
		{
			get { return FCurtisCutter; }
		}
		public string A1QuickChangeKit
		{
			get { return FA1QuickChangeKit; }
		}
		public string A1PunchAndDie
		{
			get { return FA1PunchAndDie; }
		}
		public int SSN
		{
			get { return FSSN; }
		}
		public string StorageIcon
		{
			get
			{
				return FStorageIcon;
			}
		}
		/// <summary>
		/// Decides both how FetchBittingLength derives lengths and which path GetBitting takes.
		/// </summary>
		public bool IsDirectCode
		{
			get
			{
				return FStorageType == ICConst.StorageTypeDirectCode || FStorageType == ICConst.StorageTypeDirectCodeLookup ||
					FStorageType == ICConst.StorageTypeDirectCodeLookupPositional || FStorageType == ICConst.StorageTypeDirectCodeLookupDoubleSided;
			}
		}
		public int[] BittingLength
		{
			get { return FBittingLength; }
		}

		/// <summary>
		/// Once the collection exists, even if empty, the query is not run again.
		/// </summary>
		internal LinkedSeriesCollection LinkedSeries
		{
			get
			{
				if (FLinkedSeries == null)
				{
					FLinkedSeries = new LinkedSeriesCollection();
					FetchLinkedSeries();
				}
				return FLinkedSeries;
			}
		}

		public Bitting Bitting1 { get { return FBitting1; } }
		public Bitting Bitting2 { get { return FBitting2; } }
		/// <summary>
		/// Null when CardIDA is 0.
		/// </summary>
		public Card Card2 
		{
			get 
			{ 
				FetchCards();
				return FCard2; 
			} 
		}
	
		/// <summary>
		/// Collects leading characters where the mask is '0' and start and end agree, and stops at
		/// the first position that fails either test; mask "00111", start "AB100" and end "AB999"
		/// give "AB".
		/// </summary>
		public string SeriesPrefix
		{
			get
			{
				StringBuilder lPrefix = new StringBuilder();
				for (int i = 0; i < FMask.Length && FMask[i] == '0' && FSeriesStart[i] == FSeriesEnd[i]; i++)
				{
					lPrefix.Append(FSeriesStart[i]);
				}
				return lPrefix.ToString();
			}
		}

		/// <summary>
		/// An empty result means no bitting was found for the code.
		/// </summary>
		public string GetBitting(string ACode)
		{
			if (IsDirectCode)
			{
				Code lCode = new Code(this);
				return lCode.MakeDirectCodeBitting(ACode, DirectCodeReverse, FCutsDesc);
			}
			else
			{
				Code lCode = new Code(this, Code.BittingSplitAction.Table1);
				// Splits out the table-1 part of the code, turns it into a table position and
				// looks that position up.
				string lBitting = Bitting1.GetBitting((int)lCode.CodePosition(lCode.Split(ACode, Code.BittingSplitAction.Table1).ToString()));
				// The second table is consulted only when the first one found a bitting.
				if (TableNumber2 != 0 && lBitting != "")
				{
					lCode = new Code(this, Code.BittingSplitAction.Table2);
					string lBitting2 = Bitting2.GetBitting((int)lCode.CodePosition(lCode.Split(ACode, Code.BittingSplitAction.Table2).ToString()));
					// A miss in either table makes the whole result empty.
					if (lBitting2 == "")
						lBitting = "";
					else if (IsMedeco())
					{
						// Medeco bittings are interleaved: "123" and "abc" give "1a2b3c". The
						// second bitting must be at least as long as the first.
						StringBuilder lDualBitting = new StringBuilder();
						for (int i = 0; i < lBitting.Length; i++)
						{
							lDualBitting.Append(lBitting[i]);
							lDualBitting.Append(lBitting2[i]);
						}
						lBitting = lDualBitting.ToString();
					}
					else
						lBitting += lBitting2;
				}
				return lBitting;
			}
		}

		/// <summary>
		/// When b2 is empty, b1 is returned unchanged whatever the storage type.
		/// </summary>
		public string CombineBittings(string b1, string b2)
		{
			//combines bittings
			//T bittings are simply put after each other.
			//M bittings are intercalated
			StringBuilder lDualBitting = new StringBuilder();
			if (b2 == "")
				lDualBitting.Append(b1);
			else if (IsMedeco())
			{
				for (int i = 0; i < b1.Length; i++)
				{
					lDualBitting.Append(b1[i]);
					lDualBitting.Append(b2[i]);
				}
			}
			else
			{
				lDualBitting.Append(b1);
				lDualBitting.Append(b2);
			}
			return lDualBitting.ToString();
		}

		public string CombineCodes(string c1, string c2)
		{
			//combines codes to one single full code
			StringBuilder lCode = new StringBuilder();
			int pos1 = 0, pos2 = 0;
			// A '1' takes the next character of c1, a '0' is left for ReconstructCode to fill from
			// the series start, and any other character takes the next of c2. For example, split
			// "1212" with "ab" and "cd" gives "acbd". Each code must hold enough characters for
			// its positions.
			for (int i = 0; i < FBittingSplit.Length; i++)
			{
				if (FBittingSplit[i] == '1')
				{
					lCode.Append(c1[pos1]);
					pos1++;
				}
				else if (FBittingSplit[i] != '0')
				{
					lCode.Append(c2[pos2]);
					pos2++;
				}
			}
			// Characters skipped for '0' split positions are filled back in here.
			return ReconstructCode(lCode.ToString());
		}

		/// <summary>
		/// Table2 and both Medeco types draw codes from two tables.
		/// </summary>
		public bool IsDualTable()
		{
			return FStorageType == ICConst.StorageTypeTable2 || FStorageType == ICConst.StorageTypeMedecoBiaxial || FStorageType == ICConst.StorageTypeMedecoStandard;
		}
		public bool IsMedeco()
		{
			return FStorageType == ICConst.StorageTypeMedecoBiaxial || FStorageType == ICConst.StorageTypeMedecoStandard;
		}
		/// <summary>
		/// Counts multiply across tables: 1000 table-1 codes and 50 table-2 codes give 50000, held
		/// in a long.
		/// </summary>
		public long CodeCount()
		{
			long lCount = new Code(this, Code.BittingSplitAction.Table1).CodeCount();
			if (IsDualTable())
				lCount *= new Code(this, Code.BittingSplitAction.Table2).CodeCount();
			return lCount;
		}
		public bool IsCombinationPadlock()
		{
			return FSeriesType == LockApplication.LockType.Combination;
		}

		/// <summary>
		/// Walks the unsplit series start: a '0' split position copies the start character, and any
		/// other takes the next character of Code. Split "0011", start "AB12" and code "34" give
		/// "AB34".
		/// </summary>
		public string ReconstructCode(string Code)
		{
			if (!FNeedsCodeReconstruction)
				return Code;

			StringBuilder lCode = new StringBuilder();
			int codeIndex = 0;
			for (int i = 0; i < FUnsplitSeriesStart.Length; i++)
			{
				if (FBittingSplit[i] == '0')
					lCode.Append(FUnsplitSeriesStart[i]);
				else
				{
					lCode.Append(Code[codeIndex]);
					codeIndex++;
				}
			}
			return lCode.ToString();
		}
	}
}
