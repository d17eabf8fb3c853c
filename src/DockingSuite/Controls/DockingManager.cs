/*
 * Runs one drag of a dock panel: it finds the empty host edge, panel caption, tab strip or panel
 * half under the mouse, outlines that drop spot on screen, and records whether the drag was
 * cancelled. The constructor raises DockStart and installs the instance as an application message
 * filter. MouseMove is called with each mouse position and redraws the outline only when the
 * target rectangle changes. Commit erases the outline, raises DockStop and removes the filter;
 * Cancelled and Target expose the outcome to the caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DockingSuite
{
	/// <summary>
	/// Manages dock state of a docking suite panel.
	/// </summary>
	internal partial class DockingManager : IMessageFilter
	{
		private const int WM_KEYDOWN = 0x100;
		private const int WM_KEYUP = 0x101;
		private const int WM_SYSKEYDOWN = 0x104;
		private const int WM_PAINT = 0xF;

		private DockHost source = null;

		private DockPanel panel = null;
		private DockLayoutInfo layoutInfo = null;
		private Rectangle sourceCaptionBounds = Rectangle.Empty;
		private int floatingWidth = 200;
		private int floatingHeight = 300;

		private DockTarget target = null;
		/// <summary>
		/// lastRectangle is the outline currently on screen, or Empty when none; lastDrawTab keeps
		/// the mode it was drawn in, because erasing repeats the same call with the same arguments.
		/// </summary>
		private Rectangle lastRectangle = Rectangle.Empty;
		private bool lastDrawTab = false;

		private bool cancelled = false;
	
		public DockingManager(DockHost source, DockPanel panel, DockLayoutInfo layoutInfo, int floatingWidth, int floatingHeight)
		{
			this.source = source;
			this.panel = panel;
			this.layoutInfo = layoutInfo;
			this.floatingWidth = floatingWidth;
			this.floatingHeight = floatingHeight;

			// The fields are assigned before the null check, but the exception stops construction
			// before the event is raised or the filter is installed.
			if (layoutInfo == null)
			{
				throw new ArgumentNullException();
			}

			// The caption's screen rectangle is captured only when there is a source host, and
			// panel must then be non-null.
			if (source != null)
			{
				sourceCaptionBounds = RectangleToScreen(panel, new Rectangle(0, 0, panel.ClientRectangle.Width, DockPanel.CAPTIONHEIGHT));
			}

			layoutInfo.RaiseDockStart();

			// From here on, messages pumped by the application's loop pass through
			// PreFilterMessage until Commit removes the filter.
			Application.AddMessageFilter(this);
		}

		public bool Cancelled
		{
			get
			{
				return cancelled;
			}
		}

		public DockTarget Target
		{
			get
			{
				return target;
			}
		}

		/// <summary>
		/// Ends the drag; PreFilterMessage also calls it when a key press cancels the drag.
		/// </summary>
		public void Commit()
		{
			EraseLastRectangle();
			layoutInfo.RaiseDockStop();
			Application.RemoveMessageFilter(this);
		}

		public void EraseLastRectangle()
		{
			if (lastRectangle != Rectangle.Empty)
			{
				SharedDrawing.DrawReversibleHollowRectangle(null, lastRectangle, lastDrawTab);
				lastRectangle = Rectangle.Empty;
			}
		}

		/// <summary>
		/// The outline is drawn reversibly, so drawing the same rectangle again removes it; the old
		/// outline is redrawn to erase it before the new one is drawn, and nothing is drawn when
		/// the target bounds are unchanged.
		/// </summary>
		public void MouseMove(Point mousePosition)
		{
			target = FindDockTarget(mousePosition);

			if (target == null)
			{
				if (lastRectangle != Rectangle.Empty)
				{
					SharedDrawing.DrawReversibleHollowRectangle(null, lastRectangle, lastDrawTab);
					lastRectangle = Rectangle.Empty;
				}
				return;
			}

			if (target.Bounds != lastRectangle)
			{
				if (lastRectangle != Rectangle.Empty)
				{
					SharedDrawing.DrawReversibleHollowRectangle(null, lastRectangle, lastDrawTab);		
				}

				// Tab mode is used only for a target panel with exactly one control; a host
				// target, whose Panel is null, or a panel with three tabs is drawn without it.
				lastDrawTab = target.Panel != null && target.Panel.Controls.Count == 1 ? true : false;
				lastRectangle = target.Bounds;
				SharedDrawing.DrawReversibleHollowRectangle(null, lastRectangle, lastDrawTab);
			}
		}

		/// <summary>
		/// Returns null when the host is missing, collapsed or already showing a panel. An empty
		/// host is targeted when the mouse is within DOCKTOLERANCE of its edge; a non-empty one is
		/// targeted through the panel under the mouse.
		/// </summary>
		private DockTarget CheckHostForDock(DockHost host, Point mousePosition)
		{
			if (host == null)
			{
				return null;
			}

			if (host.Collapsed || host.VisiblePanel != null)
			{
				// not a valid dock destination...
				return null;
			}

			if (host.Controls.Count == 0)
			{
				Rectangle targetRectangle;
				Point corner;

				// Builds a zero-thickness line in screen coordinates: for Left and Top it starts
				// at the host's client origin, for Right and Bottom at its far client edge.
				switch (host.Dock)
				{
					case DockStyle.Left:
						corner = host.PointToScreen(new Point(0, 0));
						targetRectangle = new Rectangle(corner.X, corner.Y, 0, host.ClientRectangle.Height);
						break;

					case DockStyle.Top:
						corner = host.PointToScreen(new Point(0, 0));
						targetRectangle = new Rectangle(corner.X, corner.Y, host.ClientRectangle.Width, 0);
						break;

					case DockStyle.Right:
						corner = host.PointToScreen(new Point(host.ClientRectangle.Width, 0));
						targetRectangle = new Rectangle(corner.X, corner.Y, 0, host.ClientRectangle.Height);
						break;

					default:
					case DockStyle.Bottom:
						corner = host.PointToScreen(new Point(0, host.ClientRectangle.Height));
						targetRectangle = new Rectangle(corner.X, corner.Y, host.ClientRectangle.Width, 0);
						break;
				}

				// Inflating by DOCKTOLERANCE on every side turns the line into a hit zone twice
				// that thick.
				targetRectangle.Inflate(DockHost.DOCKTOLERANCE, DockHost.DOCKTOLERANCE);

				if (targetRectangle.Contains(mousePosition))
				{
					// The outline is the host's screen bounds resized to desiredSize along the
					// docking axis; Right and Bottom hosts are shifted back so the outline grows
					// inward. For example, a right host at screen X 800 with desiredSize 200 gives
					// X 600, Width 200.
					targetRectangle = RectangleToScreen(host.Parent, host.Bounds);

					switch (host.Dock)
					{
						case DockStyle.Left:
							targetRectangle.Width = host.desiredSize;
							break;

						case DockStyle.Top:
							targetRectangle.Height = host.desiredSize;
							break;

						case DockStyle.Right:
							targetRectangle.X -= host.desiredSize;
							targetRectangle.Width = host.desiredSize;
							break;

						default:
						case DockStyle.Bottom:
							targetRectangle.Y -= host.desiredSize;
							targetRectangle.Height = host.desiredSize;
							break;
					}

					DockTarget target = new DockTarget();
					target.Host = host;
					target.Bounds = targetRectangle;
					return target;
				}
			}
			else
			{
				foreach (DockPanel panel in host.Controls)
				{
					Rectangle targetRectangle = panel.Bounds;
					targetRectangle = RectangleToScreen(host, targetRectangle);

					if (targetRectangle.Contains(mousePosition))
					{
						// if we find our panel, check to see if the
						// mouse hovers near it...

						DockTarget target = CheckPanelForDock(panel, mousePosition);

						if (target != null)
						{
							return target;
						}

						// see if mouse hovers either above or below
						DockTarget target2 = new DockTarget();
						target2.Host = host;

						// Otherwise the panel is halved along the host's stacking axis and Offset
						// is the insertion index. For a left host, a panel at screen Y 100 with
						// Height 300 and the mouse at Y 300 gives Offset index + 1 and bounds Y
						// 250, Height 150.
						if (host.Dock == DockStyle.Right || host.Dock == DockStyle.Left)
						{
							if (mousePosition.Y < targetRectangle.Y + targetRectangle.Height/2)
							{
								target2.Offset = host.Controls.IndexOf(panel);
							}
							else
							{
								target2.Offset = host.Controls.IndexOf(panel) + 1;
								targetRectangle.Y += targetRectangle.Height/2;
							}
							targetRectangle.Height /= 2;
						}
						else
						{
							if (mousePosition.X < targetRectangle.X + targetRectangle.Width/2)
							{
								target2.Offset = host.Controls.IndexOf(panel);
							}
							else
							{
								target2.Offset = host.Controls.IndexOf(panel) + 1;
								targetRectangle.X += targetRectangle.Width/2;
							}
							targetRectangle.Width /= 2;
						}

						target2.Bounds = targetRectangle;
						return target2;
					}

				}
			}

			return null;
		}

		/// <summary>
		/// Returns a tab-into-panel target, or null when the mouse is outside the panel, over the
		/// panel being dragged, or in the body away from caption and tab strip.
		/// </summary>
		private DockTarget CheckPanelForDock(DockPanel panel, Point mousePosition)
		{
			Rectangle panelBounds = RectangleToScreen(panel, panel.ClientRectangle);

			if (!panelBounds.Contains(mousePosition))
			{
				return null;
			}

			if (this.panel == panel)
			{
				return null;
			}

			Point clientPoint = panel.PointToClient(mousePosition);

			// Over the caption, a panel with several controls highlights its bottom 21-pixel tab
			// strip, while a single-control panel is outlined whole; the new tab goes to position
			// 0.
			if (clientPoint.Y <= DockPanel.CAPTIONHEIGHT) // docking onto the panel's caption area
			{
				DockTarget target = new DockTarget();
				target.Panel = panel;

				if (panel.Controls.Count > 1)
				{
					panelBounds.Y = panelBounds.Bottom - 21;
					panelBounds.Height = 21;
				}

				target.Offset = 0;
				target.Bounds = panelBounds;
				return target;
			}

			// The tab strip is a target only when the panel holds more than one control; a
			// position of -1 from GetPotentialExternalTabPosition falls back to 0.
			if (mousePosition.Y >= panelBounds.Bottom - 21) // docking in tab zone of panel
			{
				if (panel.Controls.Count > 1)
				{
					DockTarget target = new DockTarget();
					target.Panel = panel;

					panelBounds.Y = panelBounds.Bottom - 21;
					panelBounds.Height = 21;
				
					target.Offset = panel.GetPotentialExternalTabPosition(mousePosition);
					if (target.Offset == -1)
					{
						target.Offset = 0;
					}

					target.Bounds = panelBounds;
					return target;
				}
			}

			return null;
		}

		/// <summary>
		/// Only the top-left corner is translated to screen coordinates; the size is copied
		/// unchanged.
		/// </summary>
		private Rectangle RectangleToScreen(Control control, Rectangle source)
		{
			Point topLeft = control.PointToScreen(new Point(source.X, source.Y));
			return new Rectangle(topLeft.X, topLeft.Y, source.Width, source.Height);
		}

		#region IMessageFilter Members

		/// <summary>
		/// A paint message erases the outline and still passes through. The Ctrl test comes before
		/// the cancel test, so pressing or releasing Ctrl only re-runs MouseMove and never cancels,
		/// while any other key-down or system key-down ends the drag as cancelled and is swallowed
		/// by returning true.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{		
			// If we're being told to paint, erase last rectangle...
			if (m.Msg == WM_PAINT)
			{
				EraseLastRectangle();
			}
			
			// If CTRL key pressed or released, force a re-evaluation of dock target bounds
			// by moving the mouse to the current one...
			if (m.Msg == WM_KEYDOWN || m.Msg == WM_KEYUP)
			{
				// For key messages WParam carries the virtual-key code, compared here with the
				// Ctrl key code.
				if (((int)m.WParam) == ((int)Keys.ControlKey))
				{
					MouseMove(Cursor.Position);
					return false;				
				}
			}
			
			// If a key has gone down, then we should abort drag and drop operation...
			if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
			{
				Commit();
				// cancelled is set after Commit, so DockStop handlers run before Cancelled reports
				// true.
				cancelled = true;
				return true;
			}

			// not handled...
			return false;
		}

		#endregion

		/// <summary>
		/// A drop destination: either a Host with an insertion Offset among its panels, or a Panel
		/// with a tab Offset; Bounds is the screen rectangle outlined during the drag.
		/// </summary>
		public class DockTarget
		{
			public DockHost Host = null;
			public DockPanel Panel = null;
			public int Offset = 0;
			public Rectangle Bounds = Rectangle.Empty;
		}
	}
}
