namespace PIC
{
	/// <summary>
	/// Stores data concerning a single depth - can be used in Depth, Rotation or combined axes
	/// </summary>
	internal class DepthData
	{
		private string FSymbol;
		private int FDepth;
		private int FRotation;

		public DepthData(string ASymbol, int ADepth, int ARotation)
		{
			FSymbol = ASymbol;
			FDepth = ADepth;
			FRotation = ARotation;
		}

		public string Symbol
		{
			get
			{
				return FSymbol;
			}
		}

		public int Depth
		{
			get
			{
				return FDepth;
			}
		}

		public int Rotation
		{
			get
			{
				return FRotation;
			}
		}
	}
}
