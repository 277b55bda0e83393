/*
 * Splits a bitting string at each '-' into axes, keeps the whole string, and formats one axis for
 * display with spaces between cuts.
 */
using System;
using System.Text;

namespace PIC
{
	internal class BittingSplitter
	{
		private string FBitting;
        private string[] FAxes;

		public BittingSplitter(string ABitting)
		{
            FBitting = ABitting;
            FAxes = FBitting.Split('-');
		}

		public string Axis(int AxisNo)
		{
            return FAxes[AxisNo];
		}

        /// <summary>
        /// Blanks become '.', then a space follows every character, or every pair in Medeco mode,
        /// and the trailing space is trimmed: "12 4" gives "1 2 . 4", and Medeco "1A2B" gives "1A
        /// 2B".
        /// </summary>
        public string AxisPadded(int AxisNo, bool IsMedeco)
        {
            String temp = Axis(AxisNo).Replace(' ', '.');
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < temp.Length; i++)
            {
                s.Append(temp[i]);
                if (IsMedeco)
                {
                    if (i % 2 == 1)
                        s.Append(' ');
                }
                else
                    s.Append(' ');
            }
            return s.ToString().TrimEnd();
        }

		public int Count
		{
			get
			{
				return FAxes.Length;
			}
		}
		
		public string Bitting
		{
			get
			{
				return FBitting;
			}
		}
		
	}
}
