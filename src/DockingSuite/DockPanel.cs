namespace DockingSuite
{
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;

	public enum CloseAction {
		RemovedFromHost,
		FloatingFormClosed,
		RemovedFromPanel
	} //enum
} //namespace
