using System;
using System.Collections.Generic;

namespace PIC
{
	internal class DepthDataCollection : System.Collections.CollectionBase
	{

		public void Add(DepthData dp)
		{
			List.Add(dp);
		}

		public DepthData Item(int Index)
		{
			return (DepthData)List[Index];
		}

		/// <summary>
		/// Sets up a collection of depths based on data from a Card record
		/// </summary>
		/// <param name="Symbols"></param>
		/// <param name="Depths"></param>
		/// <param name="Rotations"></param>
		public void BuildFromCard(string Symbols, string Depths, string Rotations)
		{
			Clear();
			string[] aSymbols = Symbols.TrimEnd(';').Split(';');
			string[] aDepths = Depths.TrimEnd(';').Split(';');
			string[] aRotations = Rotations.TrimEnd(';').Split(';');

			for (int i = 0; i < aSymbols.Length; i ++)
			{
				Add(new DepthData(aSymbols[i], int.Parse(aDepths[i]), int.Parse(aRotations[i])));
			}
		}

		/// <summary>
		/// Determines whether any of the cuts in the current bitting has a variation in depth
		/// (and is not flat)
		/// </summary>
		/// <returns></returns>
		public bool HasDepthValues()
		{
			bool result = false;
			int FirstLvl = -1;
			// A single depth returns true, unlike the rule for many depths where true means the
			// depths differ. An empty collection returns false.
			if (this.Count == 1) //Only one cut, then implies no depth
			{ 
				return true;
			}
			else
			{
				foreach (DepthData dp in this)
				{

					if (FirstLvl == -1)
					{
						FirstLvl = dp.Depth;
				}
				else
				{
					result = result || dp.Depth != FirstLvl;
				}
				if (result)
				{
					break; //No point in continuing through our foreach
				}
			}
			}
			return result;
		}

		/// <summary>
		/// Determines whether any of the cuts in the current bitting has a variation in rotation
		/// </summary>
		/// <returns></returns>
		public bool HasRotationalValues()
		{
			bool result = false;
			int FirstLvl = -1;
			foreach (DepthData dp in this)
			{
				if (FirstLvl == -1)
				{
					FirstLvl = dp.Rotation;
				}
				else
				{
					result = result || dp.Rotation != FirstLvl;
				}
				if (result)
				{
					break;
				}
			}
			return result;
		}

			/// <summary>
			/// Returns the first character of each symbol, in collection order. An empty symbol
			/// throws.
			/// </summary>
			public char[] GetValidChars()
		{
			char[] tempChars = new char[this.Count];
			for (int i = 0; i < this.Count; i++)
			{
				tempChars[i] =this.Item(i).Symbol[0];
			}
			return tempChars;
		}
	}
}
