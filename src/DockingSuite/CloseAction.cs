namespace DockingSuite
{
	using System;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// How a control left the layout; ControlClosedEventArgs carries exactly one of these, fixed at
	/// construction.
	/// </summary>
	public enum CloseAction {
		RemovedFromHost,
		FloatingFormClosed,
		RemovedFromPanel
	} //enum

	/// <summary>
	/// The data of the DockControl.Closed event: how the control was closed.
	/// </summary>
	public class ControlClosedEventArgs : EventArgs {
		private CloseAction closeAction;

		public ControlClosedEventArgs(CloseAction closeAction) {
			this.closeAction = closeAction;
		}

		public CloseAction CloseAction {
			get { return closeAction; }
		} //proc
	} //class
} //namespace
