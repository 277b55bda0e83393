using System;
using System.IO;
using System.Text;

namespace PIC
{
	/// <summary>
	/// Covers a single bitting table and handles the reading of the binary (.bdf) files
	/// </summary>
	internal class Bitting
	{

		/// <summary>
		/// This constant is not used here. The real header length is FHeaderSize, which is read
		/// from the table itself.
		/// </summary>
		private const int HeaderSize = 20000;
		private System.IO.FileStream fs;
		private System.IO.BinaryReader br;

		private int FBittingLength;
		private int FScale;
		private PackAlgorithm FPackAlgorithm;
		private int FPackedLength;

		private int TableOffset;

		private byte FHeaderSize;
		private int FNoOfEntries;
		private bool FDataIncludesNullValues;
		private bool FMissingValues;
		private int FIndexCount;

		/// <summary>
		/// The file begins with a 4-byte index count, then 8 bytes for each index entry (an ident
		/// and an offset). The table offset is counted from the end of that index. Example: with 3
		/// entries and offset 100, the table starts at 4+24+100=128.
		/// </summary>
		private int GetTableStartPosition()
		{
			return 4 + (FIndexCount * 8) + TableOffset;
		}

		private int[] FHyphenPosition = new int[4];
		private string FLastBitting = "";

		private int FHyphenCount;

		private enum PackAlgorithm {pa2Bit, pa4Bit, paByte};

		/// <summary>
		/// Opens the bitting file and scans its index for TableNo. It throws if the table is
		/// absent. The stream stays open for later reads.
		/// </summary>
		public Bitting(int TableNo)
		{
			fs = new System.IO.FileStream(DataStore.GetBittingFileName(), System.IO.FileMode.Open,
				System.IO.FileAccess.Read, System.IO.FileShare.Read);
			br = new BinaryReader(fs);

			FIndexCount = br.ReadInt32();
            int BitIdent = 0;
			TableOffset = 0;
			for (int i = 0; i < FIndexCount; i++)
			{
				BitIdent = br.ReadInt32();
				TableOffset = br.ReadInt32();
                if (BitIdent == TableNo)
                {
                    break;//got one, finished loop
                }
            }
			// Also catches an empty index, because BitIdent stays 0. A TableNo of 0 with an empty
			// index would pass this check.
			if (BitIdent != TableNo)
				throw new Exception("Bitting table not found");

			fs.Seek(GetTableStartPosition(), System.IO.SeekOrigin.Begin);

			// Skips 4 bytes at the table start. Entry seeks add the same 4 bytes.
			br.ReadInt32();

			FHeaderSize = br.ReadByte();
			FBittingLength = br.ReadByte();
			FScale = br.ReadChar();
			FPackAlgorithm = (PackAlgorithm)br.ReadByte();
			for (int i = 0; i < 4; i++)
			{
				FHyphenPosition[i] = br.ReadByte();
			}
			FPackedLength = br.ReadByte();
			FNoOfEntries = br.ReadInt32();
			FDataIncludesNullValues = br.ReadBoolean();
			FMissingValues = br.ReadBoolean();

			// A hyphen position of 255 marks an unused slot. Only slots set to other values are
			// counted.
			FHyphenCount = 0;
			for (int i = 0; i < 4; i ++)
			{
				if (FHyphenPosition[i] != 255)
				{
					FHyphenCount++;
				}
			}
		}

		/// <summary>
		/// Returns the cut at the required position in the key
		/// </summary>
		/// <param name="Posn">Position from which to get cut</param>
		/// <param name="IncludeHyphen">True if the hyphens should not be removed from the result</param>
		/// <returns></returns>
        public String GetBitting(int Posn, bool IncludeHyphen)
        {
            // Entries have a fixed size, so entry N starts at table start + 4 + header +
            // FPackedLength*N.
            fs.Seek(GetTableStartPosition() + 4 + FHeaderSize + (FPackedLength * Posn), System.IO.SeekOrigin.Begin);
            return GetNext(IncludeHyphen);
        }

        /// <summary>
        /// Returns the cut at the required position in the key, including hyphens
        /// </summary>
        /// <param name="Posn">Position from which to get cut</param>
        /// <returns></returns>
        public string GetBitting(int Posn)
		{
			return GetBitting(Posn, true);
		}


		/// <summary>
		/// Returns the next cut along in this table, 
		/// </summary>
		/// <param name="IncludeHyphen">True if the hyphens should not be removed from the result</param>
		/// <returns></returns>
		public string GetNext(bool IncludeHyphen)
		{
			StringBuilder result = new StringBuilder();
			byte[] BytesRead = br.ReadBytes(FPackedLength);
			// When the table holds null entries, a last byte of 1 marks the entry as empty, and ""
			// is returned.
			if (FDataIncludesNullValues && BytesRead[FPackedLength - 1] == 1)
				return ""; //null bitting
			for (int i = 0; i < BytesRead.Length; i++)
			{
				byte b = BytesRead[i];
				switch(FPackAlgorithm)
				{
					// Each byte holds four 2-bit cuts, high bits first, and each is offset by
					// FScale. Example: with FScale '1', byte 0x1B gives "1234".
					case PackAlgorithm.pa2Bit: //doesn't go from 0..
						result.Append((char)(FScale + ((b & 0xC0) >> 6)));
						result.Append((char)(FScale + ((b & 0x30) >> 4)));
						result.Append((char)(FScale + ((b & 0x0C) >> 2)));
						result.Append((char)(FScale + (b & 0x03)));
						break;
					case PackAlgorithm.pa4Bit:
						result.Append((char)(FScale + ((b & 0xF0) >> 4)));
						result.Append((char)(FScale + (b & 0x0F)));
						break;
					case PackAlgorithm.paByte:
                        result.Append((char)(b + FScale));
						break;
					default:
						break;
				}
			}

			// Keeps a hyphenated copy for display, whatever IncludeHyphen is. The result is
			// trimmed to FBittingLength, which includes the hyphens.
			StringBuilder TempResult = new StringBuilder(result.ToString());
			if (FHyphenCount > 0)
			{
				for (int i = 0; i < 4; i++)
				{
					if (FHyphenPosition[i] != 255)
					{
						// Positions are applied in slot order, so each one must already allow for
						// hyphens inserted before it.
						TempResult.Insert(FHyphenPosition[i], "-");
					}
				}
			}
			TempResult.Length = FBittingLength;
			FLastBitting = TempResult.ToString();

			if (IncludeHyphen && FHyphenCount > 0)
			{
                for (int i = 0; i < 4; i++)
				{
					if (FHyphenPosition[i] != 255)
					{

						result.Insert(FHyphenPosition[i], "-");
					}
				}
				result.Length = FBittingLength;
			}
			else
			{
				// Without hyphens, the length is the full bitting length minus the hyphen count.
				// Packing padding is cut off.
				result.Length = FBittingLength-FHyphenCount;
			}
			return result.ToString();
		}

		/// <summary>
		/// Gets next cut for this table with hyphens
		/// </summary>
		/// <returns></returns>
		public string GetNext()
		{
			return GetNext(true);
		}

        /// <summary>
		/// Returns the last bitting as read, including the hyphens
		/// </summary>
		/// <returns></returns>
		public string GetLastForDisplay()
		{
			return FLastBitting;
		}

		/// <summary>
		/// Sets the cut pointer to the first cut in the table
		/// </summary>
		public void Reset()
		{
			fs.Seek(GetTableStartPosition() + 4 + FHeaderSize, System.IO.SeekOrigin.Begin);
		}

        /// <summary>
        /// Returns the 'first' cut in the stream by avoiding all the '-----' cuts
        /// </summary>
        /// <returns></returns>
        public string GetFirstExisting()
        {
            string bitting = "";
            Reset();
            while (bitting == "")
            {
                bitting = GetNext();
            }
            return bitting;
        }
	}
}
