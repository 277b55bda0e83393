using System;
using System.Data.Common;

namespace PIC
{
	/// <summary>
	/// Stores data relevant to a single space on an Axis
	/// </summary>
	internal class SpaceData
	{
		private string FSpacingCode;
		private int FSpace;
		private int FFlat;
		private char FCutMode;
		private char FCutType;
		private int FFixedDepth;

		/// <summary>
		/// Cut type codes stored in the card data. Depth spaces take a bitting character, while
		/// movement and fixed spaces count as fixed values.
		/// </summary>
		public static char CutTypeDepth = 'D';
		public static char CutTypeMovement = 'M';
		public static char CutTypeFixed = 'F';

		/// <summary>
		/// Holds one space's values exactly as parsed. The cut mode and cut type are '\0' when the
		/// card does not give them.
		/// </summary>
		public SpaceData(string ASpacingCode, int ASpace, int AFlat, Char ACutMode, char ACutType, int AFixedDepth)
		{
			FSpacingCode = ASpacingCode;
			FSpace = ASpace;
			FFlat = AFlat;
			FCutMode = ACutMode;
			FCutType = ACutType;
			FFixedDepth = AFixedDepth;
		}

		/// <summary>
		/// Gets the code of the space, i.e. A, B, 10, 11, 12 etc
		/// </summary>
		public string SpacingCode
		{
			get
			{
				return FSpacingCode;
			}
		}

		public int Space
		{
			get
			{
				return FSpace;
			}
		}

		public int Flat
		{
			get
			{
				return FFlat;
			}
		}

		public char CutMode
		{
			get
			{
				return FCutMode;
			}
		}

		public char CutType
		{
			get
			{
				return FCutType;
			}
		}

		public int FixedDepth
		{
			get
			{
				return FFixedDepth;
			}
		}

	}
}
