using System;
using System.Drawing;
using System.Windows.Forms;

namespace DockingSuite
{
	public partial class DockHost
	{
		#region  Layout 

		/// <summary>
		/// sizes the host and places its panels and its auto hide strip
		/// </summary>
		internal void CalculateLayout()
		{
			if( ignoreLayoutChanges )
				return;

			bool anyAutoHide = false;
			bool anyDocked = false;

			foreach( DockPanel pnl in Controls )
			{
				if( pnl.AutoHide )
					anyAutoHide = true;
				else
					anyDocked = true;
			}

			// Recomputed on every pass, so the strip goes away as soon as no panel is auto hidden.
			showAutoHideBar = anyAutoHide;

			// only auto hidden panels, none of them showing: keep just the strip
			collapsed = anyAutoHide && !anyDocked && null == VisiblePanel;

			// an empty host takes no room
			if( 0 == Controls.Count )
				SetSize( 0 );
			else
				SetSize( desiredSize );

			// Thickness of the auto hide strip. It is zero without a strip, so docked panels then
			// start at the host's edge.
			int autoHide = showAutoHideBar ? DockPanel.AUTOHIDETABSIZE : 0;

			switch( Dock )
			{
				case DockStyle.Left:
					autoHideBounds = new Rectangle( 0, 0, autoHide, ClientRectangle.Height );
					break;

				case DockStyle.Top:
					autoHideBounds = new Rectangle( 0, 0, ClientRectangle.Width, autoHide );
					break;

				case DockStyle.Bottom:
					autoHideBounds = new Rectangle( 0, ClientRectangle.Height - autoHide, ClientRectangle.Width, autoHide );
					break;

				case DockStyle.Right:
				default:
					autoHideBounds = new Rectangle( ClientRectangle.Width - autoHide, 0, autoHide, ClientRectangle.Height );
					break;
			}

			int length = IsVertical() ? ClientRectangle.Height : ClientRectangle.Width;
			int offset = 0;

			for( int i = 0; i < Controls.Count; i++ )
			{
				DockPanel pnl = (DockPanel)Controls[i];

				if( pnl == VisiblePanel )
				{
					// the panel slid out covers the whole host
					LayoutPanel( pnl, 0, length, autoHide );
					pnl.Visible = true;
				}
				else if( pnl.AutoHide || null != VisiblePanel )
				{
					pnl.Visible = false;
				}
				else
				{
					int size = IsVertical() ? pnl.DockedHeight : pnl.DockedWidth;

					// The last docked panel takes whatever length remains, which absorbs rounding
					// from SpreadLayout; a length of 400 and an offset of 203 give it 197.
					if( NoMoreShowingPanels( i ) )
						size = length - offset;

					LayoutPanel( pnl, offset, size, autoHide );
					pnl.Visible = true;

					// This INNERRESIZEPADDING gap is the same band that LayoutPanel hands out as
					// the panel's ResizeBounds.
					offset += size + INNERRESIZEPADDING;
				}

				pnl.CalculateLayout();
			}

			Invalidate();
		}

		/// <summary>
		/// an empty host's window is made one pixel deep; keep the size it wants for its first panel
		/// </summary>
		protected override void CreateHandle()
		{
			// base.CreateHandle can raise OnResize, which copies the new thickness into
			// desiredSize; saving the value and restoring it afterwards undoes that.
			int size = desiredSize;

			base.CreateHandle();

			desiredSize = size;
		}

		/// <summary>
		/// erases the last resize bar shown on the screen and shows the next one (host coordinates)
		/// </summary>
		/// <returns>the bar now shown, in screen coordinates</returns>
		private Rectangle ShowResizeBar( Rectangle last, Rectangle next )
		{
			// 'last' is already in screen coordinates from the previous call, so it is drawn again
			// unconverted to erase it.
			SharedDrawing.DrawReversibleHatchedRectangle( null, last );

			if( next != Rectangle.Empty )
			{
				next = RectangleToScreen( next );
				SharedDrawing.DrawReversibleHatchedRectangle( null, next );
			}

			return next;
		}

		#endregion

		#region  Resizing 

		/// <summary>
		/// drags the inner edge of a host to resize it
		/// </summary>
		internal class HostResizing
		{
			private Point start;
			private DockHost host;
			private int startSize;
			private int size;
			private Rectangle bar = Rectangle.Empty;

			public HostResizing( Point start, DockHost host )
			{
				this.start = start;
				this.host = host;
				// Thickness across the docked edge: the width for Left or Right hosts, the height
				// for Top or Bottom.
				startSize = size = host.IsVertical() ? host.Width : host.Height;
			}

			public void MouseMove( Point pt )
			{
				int moved;

				// the host grows as its edge goes toward the middle of the form
				switch( host.Dock )
				{
					case DockStyle.Left:
						moved = pt.X - start.X;
						break;

					case DockStyle.Top:
						moved = pt.Y - start.Y;
						break;

					case DockStyle.Bottom:
						moved = start.Y - pt.Y;
						break;

					case DockStyle.Right:
					default:
						moved = start.X - pt.X;
						break;
				}

				// Clamped to DOCKTOLERANCE..MaximumSize; starting at 200 and dragging 250 toward
				// the form gives 450, which the default maximum cuts to 300.
				size = Math.Min( Math.Max( startSize + moved, DOCKTOLERANCE ), host.MaximumSize );

				Rectangle edge;

				switch( host.Dock )
				{
					case DockStyle.Left:
						edge = new Rectangle( size - RESIZEPADDING, 0, RESIZEPADDING, host.Height );
						break;

					case DockStyle.Top:
						edge = new Rectangle( 0, size - RESIZEPADDING, host.Width, RESIZEPADDING );
						break;

					case DockStyle.Bottom:
						// For Bottom and Right the bar can fall outside the host: a height of 200
						// and a size of 260 put it 60 pixels above the host.
						edge = new Rectangle( 0, host.Height - size, host.Width, RESIZEPADDING );
						break;

					case DockStyle.Right:
					default:
						edge = new Rectangle( host.Width - size, 0, RESIZEPADDING, host.Height );
						break;
				}

				bar = host.ShowResizeBar( bar, edge );
			}

			public void Commit()
			{
				bar = host.ShowResizeBar( bar, Rectangle.Empty );
				host.SetSize( size );
			}
		}

		/// <summary>
		/// drags the bar between a panel and the next one shown to move the split between them
		/// </summary>
		internal class PanelResizing
		{
			private Point start;
			private DockHost host;
			private DockPanel panel;
			private DockPanel next = null;
			private int moved = 0;
			private Rectangle bar = Rectangle.Empty;

			public PanelResizing( Point start, DockHost host, DockPanel panel )
			{
				this.start = start;
				this.host = host;
				this.panel = panel;

				// The split partner is the next panel that is not auto hidden; with none, a drag
				// only erases the bar.
				for( int i = host.Controls.IndexOf( panel ) + 1; i < host.Controls.Count && null == next; i++ )
				{
					if( !( (DockPanel)host.Controls[i] ).AutoHide )
						next = (DockPanel)host.Controls[i];
				}
			}

			public void MouseMove( Point pt )
			{
				if( null == next )
					return;

				Rectangle rect = panel.ResizeBounds;

				// neither panel gets smaller than its caption
				if( host.IsVertical() )
				{
					// A drag of -200 on a 150 high panel stops at CAPTIONHEIGHT - 150, which
					// leaves that panel exactly caption high; the upper bound does the same for
					// next.
					moved = Math.Min( Math.Max( pt.Y - start.Y, DockPanel.CAPTIONHEIGHT - panel.DockedHeight ), next.DockedHeight - DockPanel.CAPTIONHEIGHT );
					rect.Offset( 0, moved );
				}
				else
				{
					moved = Math.Min( Math.Max( pt.X - start.X, DockPanel.CAPTIONHEIGHT - panel.DockedWidth ), next.DockedWidth - DockPanel.CAPTIONHEIGHT );
					rect.Offset( moved, 0 );
				}

				bar = host.ShowResizeBar( bar, rect );
			}

			public void Commit()
			{
				bar = host.ShowResizeBar( bar, Rectangle.Empty );

				if( null == next )
					return;

				if( host.IsVertical() )
				{
					// What one panel gains the other loses, so the pair's total and the position
					// of every later panel stay the same.
					panel.SetDockedHeight( panel.DockedHeight + moved );
					next.SetDockedHeight( next.DockedHeight - moved );
				}
				else
				{
					panel.SetDockedWidth( panel.DockedWidth + moved );
					next.SetDockedWidth( next.DockedWidth - moved );
				}

				host.CalculateLayout();
			}
		}

		#endregion
	}
}
