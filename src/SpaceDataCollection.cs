using System;
using System.Collections.Generic;

namespace PIC
{
	/// <summary>
	/// A set of SpaceData objects - one for each space of an Axis
	/// </summary>
	internal class SpaceDataCollection : System.Collections.CollectionBase
	{

		public void Add(SpaceData sp)
		{
			List.Add(sp);
		}

		public SpaceData Item(int Index)
		{
			return (SpaceData)List[Index];
		}

		/// <summary>
		/// Sets up a collection of spaces based on data retrieved from a Card record
		/// </summary>
		/// <param name="SpaceSymbols">Semi colon separated list of space symbols</param>
		/// <param name="Spaces">Semi colon separated list of spaces</param>
		/// <param name="Flats">Semi colon separated list of flats</param>
		/// <param name="CutModes">Semi colon separated list of cut modes</param>
		/// <param name="CutTypes">Semi colon separated list of cut types</param>
		public void BuildFromCard(string SpaceSymbols, string Spaces, string Flats,
			string CutModes, string CutTypes, string FixedDepths)
		{
			Clear();

			string[] aSpaceSymbols = SpaceSymbols.TrimEnd(';').Split(';');
			string[] aSpaces = Spaces.TrimEnd(';').Split(';');
			string[] aFlats = Flats.TrimEnd(';').Split(';');
			string[] aCutModes = new string[0];
			if (CutModes != "")
			{
				aCutModes = CutModes.TrimEnd(';').Split(';');
			}
			string[] aCutTypes = new string[0];
			if (CutTypes != "")
			{
				aCutTypes = CutTypes.TrimEnd(';').Split(';');
			}
			string[] aFixedDepths = new string[0];
			if (FixedDepths != "")
			{
				aFixedDepths = FixedDepths.TrimEnd(';').Split(';');
			}
			for (int i = 0; i < aSpaceSymbols.Length; i ++)
			{

				char CurrentCutMode = '\0';
				if (i < aCutModes.Length)
				{
					// Only the first character of each cut mode is kept. An empty item between two
					// semicolons would throw.
					CurrentCutMode = aCutModes[i][0];
				}
				char CurrentCutType = '\0';
				if (i < aCutTypes.Length)
				{
					CurrentCutType = aCutTypes[i][0];
				}
				else
				{
					// A single cut type applies to every space. Cut types shorter than the space
					// list get '\0' for the missing spaces.
					if (aCutTypes.Length == 1)
					{
						CurrentCutType = aCutTypes[0][0];
					}
				}
				int CurrentFixedDepth = 0;
				if (i < aFixedDepths.Length)
				{
					CurrentFixedDepth = int.Parse(aFixedDepths[i]);
				}
				Add(new SpaceData(aSpaceSymbols[i], int.Parse(aSpaces[i]), int.Parse(aFlats[i]),
					CurrentCutMode, CurrentCutType, CurrentFixedDepth));
			}
		}

		/// <summary>
		/// Determines whether any of the cuts in the current bitting are fixed (i.e. not variable)
		/// </summary>
		/// <returns>True if there is a fixed value</returns>
		public bool HasFixedValues()
		{
			bool result = false;
			foreach (SpaceData sp in this)
			{
				result = result || sp.CutType == SpaceData.CutTypeMovement
					|| sp.CutType == SpaceData.CutTypeFixed;
			}
			return result;
		}

		/// <summary>
		/// Determines whether any of the cuts in the current bitting a flat - and so can not have any
		/// variations
		/// </summary>
		/// <returns></returns>
		public bool HasFlatValues()
		{
			bool result = false;
			foreach (SpaceData sp in this)
			{
				result = result || sp.Flat != 0;
			}
			return result;
		}
	}
}
