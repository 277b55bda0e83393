using System;
using System.Text;
using System.Data;
using System.Data.Common;

namespace PIC
{
    /// <summary>
    /// Covers a single ICCrd record with a smattering of data from the key code spreadsheet
    /// </summary>
    internal sealed class Card
	{
		private AxisDataCollection FAxes;
		private int FCardID;
		private string FICCardNumber;
		private string FSilcaCardNumber;
		private string FHPCDSDCardNumber;
		private string FHPCCardNumber;
		private string FHPCPunchCardNumber;
		private string FNotes;
		private KeyBlankType.KeyType FKeyType;
		private string FKeyAlignment;
		private string FSymmetry;

		/// <summary>
		/// Loads the axes, then reads the single ICCrd2 row for this card together with its
		/// optional note. Null columns become "" or 0.
		/// </summary>
		public Card(int ACardID)
		{
			FCardID = ACardID;
			FAxes = new AxisDataCollection();
			FAxes.BuildFromCard(ACardID);
			int i;

            using(DbCommand cmd = DataStore.Singleton.Conn.CreateCommand())
			{

				cmd.CommandText =
					"select ICCrd2.*, ICCnt.Notes from ICCrd2 left join ICCnt on ICCnt.CardNoteID = ICCrd2.CardNoteID where ICCrd2.CardID = " + FCardID;

                using (DbDataReader rdr = cmd.ExecuteReader())
                {

                    // Assumes the row exists. If no row is found, the GetString calls throw.
                    rdr.Read();

                    i = rdr.GetOrdinal("ICCardNumber");
                    FICCardNumber = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("HPCCardNumber");
                    FHPCCardNumber = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("SilcaCardNumber");
                    FSilcaCardNumber = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("HCPunchCardNumber");
                    FHPCPunchCardNumber = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("HPCDSDCardNumber");
                    FHPCDSDCardNumber = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("Notes");
                    FNotes = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("KeyType");
                    FKeyType = KeyBlankType.KeyTypeFromValue(rdr.IsDBNull(i) ? 0 : rdr.GetInt32(i));

                    i = rdr.GetOrdinal("KeyAlignment");
                    FKeyAlignment = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    i = rdr.GetOrdinal("Symmetry");
                    FSymmetry = rdr.IsDBNull(i) ? "" : rdr.GetString(i);

                    // "N/A" stands for no card number and is shown as blank. For punch cards, "-"
                    // is treated the same way.
                    FSilcaCardNumber = FSilcaCardNumber == "N/A" ? "" : FSilcaCardNumber;
                    FHPCCardNumber = FHPCCardNumber == "N/A" ? "" : FHPCCardNumber;
                    FHPCPunchCardNumber = FHPCPunchCardNumber == "N/A" ? "" : FHPCPunchCardNumber;
                    FHPCPunchCardNumber = FHPCPunchCardNumber == "-" ? "" : FHPCPunchCardNumber;

                    rdr.Close();
                }
			}
		}
		
		/// <summary>
		/// Gets the key identifier for this card
		/// </summary>
		public int CardID
		{
			get
			{
				return FCardID;
			}
		}

		/// <summary>
		/// Gets the IC card number for the current card
		/// </summary>
		public string ICCardNumber
		{
			get
			{
				return FICCardNumber;
			}
		}

		/// <summary>
		/// Gets the HPC card number for the current card
		/// </summary>
		public string HPCCardNumber
		{
			get
			{
				return FHPCCardNumber;
			}
		}

		/// <summary>
		/// Gets the Silca card number for the current card
		/// </summary>
		public string SilcaCardNumber
		{
			get
			{
				return FSilcaCardNumber;
			}
		}

		/// <summary>
		/// Gets the HPC punch card number for the current card
		/// </summary>
		public string HPCPunchCardNumber
		{
			get
			{
				return FHPCPunchCardNumber;
			}
		}

		/// <summary>
		/// Gets the HPC DSD card number for the current card
		/// </summary>
		public string HPCDSDCardNumber
		{
			get
			{
				return FHPCDSDCardNumber;
			}
		}

		/// <summary>
		/// Gets the notes associated with ths card
		/// </summary>
		public string Notes
		{
			get
			{
				return FNotes;
			}
		}

		/// <summary>
		/// Gets the key type of blank for this card
		/// </summary>
		public KeyBlankType.KeyType KeyType
		{
			get
			{
				return FKeyType;
			}
		}

		/// <summary>
		/// Gets the key alignment type (i.e. Shoulder or tip align) for this card
		/// </summary>
		public string KeyAlignment
		{
			get
			{
				return FKeyAlignment;
			}
		}

		/// <summary>
		/// Gets the key symmetry for this card
		/// </summary>
		public string Symmetry
		{
			get
			{
				return FSymmetry;
			}
		}

		/// <summary>
		/// Gets the collection of axes (of cuts) for this card
		/// </summary>
		public AxisDataCollection Axes
		{
			get
			{
				return FAxes;
			}
		}

		/// <summary>
		/// Gets a friendly description of the currrent key alignment
		/// </summary>
		public string KeyAlignmentDesc
		{
			get
			{
				switch (FKeyAlignment)
				{
					case "0": //Shoulder
						return "Shoulder Align";
					case "1": //Tip
						return "Tip Align";
					default:
						return "N/A";
				}
			}
		}

		/// <summary>
		/// Adds codes to the key code for padlock key codes
		/// </summary>
		/// <param name="ABitting">The key code before the codes have been added</param>
		/// <param name="ACutsDesc">A description of the number of cuts of each type. A list of number, separated by hyphens</param>
		/// <returns></returns>
		public string PadDirectCodeBitting(string ABitting, string ACutsDesc)
		{
			StringBuilder sb = new StringBuilder();
			switch (FKeyType)
			{
				case KeyBlankType.KeyType.BitSingleSided:
				case KeyBlankType.KeyType.BitDoubleSided:
				case KeyBlankType.KeyType.BitFront:
				case KeyBlankType.KeyType.BitSingleSidedPipe:
				case KeyBlankType.KeyType.BitDoubleSidedPipe:
                case KeyBlankType.KeyType.BitDoubleSidedSquareStem:
					{
						int BitNo = 0;
						for (int ax = 0; ax < this.Axes.Count; ax++)
						{
							for (int sp = 0; sp < this.Axes.Item(ax).Spaces.Count; sp++)
							{
								if (this.Axes.Item(ax).Spaces.Item(sp).CutType == SpaceData.CutTypeDepth)
								{
									sb.Append(ABitting.Substring(BitNo, 1));
									BitNo ++;
								}
								else
								{
									sb.Append(ICConst.BittingNotAvailable);
								}
							}
							if (ax < this.Axes.Count - 1)
							{
								sb.Append(ICConst.BittingSeparator);
							}
						}
						break;
					}
				case KeyBlankType.KeyType.QuadSided:
				default:
					{
						string[] AxisCuts = ACutsDesc.Split('-');
						int BitNo = 0;
						for (int ax = 0; ax < this.Axes.Count; ax++)
						{
							// AxisCuts needs an entry for every axis, or indexing throws.
							for (int sp = 0; sp < int.Parse(AxisCuts[ax]); sp++)
							{
								sb.Append(ABitting.Substring(BitNo, 1));
								BitNo ++;
							}

							if (ax < this.Axes.Count - 1)
							{
								sb.Append(ICConst.BittingSeparator);
							}
						}
						break;
					}
			}

			return sb.ToString();
		}


	}
}
