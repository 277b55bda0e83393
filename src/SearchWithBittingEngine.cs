/*
 * Declares the callbacks a bitting search uses: one receiver takes finished results or a chosen
 * bitting, and the other takes progress updates and reports whether to stop.
 */
using System.Data.Common;
using System.Windows.Forms;

namespace PIC
{
	public interface IBittingSearchReceiver
	{
		void ShowCuttingTree(BittingSearchResultCollection ABSRC);
		void SetNewBitting(int ASeriesID, string ACode);
	}
	public interface IBittingSearchProgressReceiver
	{
		void ProgressStart(long AProgressMaximum, string ASearchDescription);
		void ProgressStep();
		void ProgressStep(long Step);
		void ProgressFinished();
		bool SearchStopped();
	}
}
