/*
 * Hosts DockPanel children stacked along one edge of a form and lays them out, resizes them and
 * shows collapsed auto-hide panels as a tab bar. Mouse handlers pick a resize mode from where the
 * cursor is. A press creates a HostResizing or PanelResizing helper, moves feed it, and release
 * commits it and drops it. Layout flows from SpreadLayout, which scales each visible panel's
 * docked length to the space available, into LayoutPanel, which places each panel and its splitter
 * strip. Hover over an auto-hide tab drives a 500 ms timer that opens or closes the panel. Sibling
 * hosts on one parent adopt a shared DockLayoutInfo.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

namespace DockingSuite
{
	[System.ComponentModel.DesignerAttribute( typeof( DockHostDesigner ) )]
	public partial class DockHost : Control
	{
		#region  ResizeType enum 

  /// <summary>
  /// Top, Left, Bottom and Right mean that edge of the whole host is being dragged. UpDown and
  /// LeftRight mean the splitter strip after one panel is being dragged.
  /// </summary>
  public enum ResizeType 
  {
   None, 
   Top,
   Left,
   Bottom,
   Right,
   UpDown,
   LeftRight
  }

		#endregion

		#region  Const Declarations 

		/// <summary>
		/// once 4 is hit, then resizeing a panel is allowed
		/// </summary>
		const int RESIZEPADDING = 4;
		/// <summary>
		/// Thickness of the splitter strip that LayoutPanel sets as a panel's ResizeBounds, just
		/// past the panel's end.
		/// </summary>
		const int INNERRESIZEPADDING = 3;

		/// <summary>
		/// Also the smallest value MaximumSize accepts, and the margin around the client area
		/// inside which an open auto-hide panel stays open.
		/// </summary>
		internal const int DOCKTOLERANCE = 20;
		
		#endregion

		#region  Member variables 

		// clever, the method of tieing everything together

		private DockLayoutInfo layoutInfo;

		/// <summary>
		/// stores the type of resizing that is going on
		/// </summary>
		internal ResizeType resizeType = ResizeType.None;

		/// <summary>
		/// stores the panel being resized
		/// </summary>
		internal DockPanel resizingPanel = null;

		// storage during resizing

		private PanelResizing panelResizing = null;
		/// <summary>
		/// Only one of panelResizing and hostResizing is set at a time. Each exists only between a
		/// left mouse-down that found a resize mode and the following mouse-up.
		/// </summary>
		private HostResizing hostResizing = null;

		// don't let this thing get too large
		private int maximumSize = 300;

		// ignore layout changes
		internal bool ignoreLayoutChanges = false;

		// storage during mousedowns within panels
		internal Point dragStart = Point.Empty;


		// good old auto hide

		private bool showAutoHideBar = false;

		/// <summary>
		/// Area filled with the tab strip colour by OnPaint while showAutoHideBar is true.
		/// </summary>
		private Rectangle autoHideBounds = Rectangle.Empty;

		/// <summary>
		/// A Windows Forms timer, so OnAutoHideTick runs on the UI thread and may touch controls
		/// directly.
		/// </summary>
		private Timer autoHideTimer = null;

		/// <summary>
		/// Backing field of VisiblePanel, the auto-hide panel currently opened out of the tab bar.
		/// </summary>
		private DockPanel autoHideShowing = null;

		// after the panel has collapsed, it always tries to get back that desired size
		internal int desiredSize = 200;


		/// <summary>
		/// While collapsed, SetSize shrinks the host to the tab bar thickness, OnResize stops
		/// recording desiredSize and hover no longer changes the resize cursor.
		/// </summary>
		internal bool collapsed = false;
		#endregion

		#region  Constructor 

		public DockHost()
		{
			// ensure that we get optimised painting
			SetStyle( ControlStyles.ResizeRedraw, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			
			// Goes through the overridden Dock setter, so the Fill/None check and CalculateLayout
			// run here too.
			Dock = DockStyle.Right;
			this.AllowDrop = true;

			// Hovering an auto-hide tab restarts this timer. Each tick decides whether to open
			// that tab's panel or close the visible one.
			autoHideTimer = new Timer();
			autoHideTimer.Interval = 500;
			autoHideTimer.Tick += new EventHandler( OnAutoHideTick );
			
			// Starts as this host's own info. OnParentChanged may swap it for a sibling host's
			// shared instance.
			layoutInfo = new DockLayoutInfo();
		}
		#endregion

		#region  Properties 

		
		[Browsable( false )]
		public DockLayoutInfo LayoutInfo
		{
			get
			{
				return layoutInfo;
			}
		}

		/// <summary>
		/// Replaces the standard collection, so every child add and remove on this host goes
		/// through DockHostControlCollection's checks and bookkeeping.
		/// </summary>
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new DockHostControlCollection( this );
		}


		/// <summary>
		/// With the left button held, the move goes to whichever resize helper OnMouseDown created.
		/// Otherwise FindResizeType only updates the cursor and mode for the next press.
		/// </summary>
		internal void DoMouseMove( MouseEventArgs e )
		{
			// are we resizing
			if( ( e.Button & MouseButtons.Left ) == MouseButtons.Left )
			{
				switch( resizeType )
				{
					case ResizeType.UpDown:
					case ResizeType.LeftRight:

						if( null != panelResizing )
							panelResizing.MouseMove( new Point( e.X, e.Y ) );
						break;

					case ResizeType.Top:
					case ResizeType.Left:
					case ResizeType.Bottom:
					case ResizeType.Right:

						if( null != hostResizing )
							hostResizing.MouseMove( new Point( e.X, e.Y ) );
						break;
				}
                  
			}
			else
			{
				// A collapsed host shows only its tab bar, so no edge or splitter cursor is
				// offered.
				if( !collapsed )
					FindResizeType( e );
			}

			// autohide
			DockPanel pnl;
			DockControl ctl;
            // Uses the live cursor position, not e. Turning the timer off and on again restarts
            // its 500 ms interval, so a panel opens only after the cursor rests on a tab for a
            // full interval.
            if( AreWeInAutoHideButton( out pnl, out ctl ) )
			{
				autoHideTimer.Enabled = false;
				autoHideTimer.Enabled = true;
			} 

		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);

			DoMouseMove( e );
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			// Commits the drag in progress and drops the helper, so later moves without a new
			// press can't resize anything.
			switch( resizeType )
			{
				case ResizeType.UpDown:
				case ResizeType.LeftRight:

					if( null != panelResizing )
						panelResizing.Commit();

					panelResizing = null;
					break;

				case ResizeType.Top:
				case ResizeType.Left:
				case ResizeType.Bottom:
				case ResizeType.Right:

					if( null != hostResizing )
						hostResizing.Commit();

					hostResizing = null;
					break;
			}

			// Runs one auto-hide check at once with null arguments, which the handler ignores. A
			// panel can then open or close right after a drag without waiting for the timer.
			OnAutoHideTick( null, null );

			// resizeType is not reset here. FindResizeType sets it again on the next plain move or
			// press.
			resizingPanel = null;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);

			Cursor = Cursors.Default;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);

			if( e.Button == MouseButtons.Left )
			{
				// Works out the mode from the press point first, so the helper below is created
				// for the strip actually under the cursor.
				FindResizeType( e );

				switch( resizeType )
				{
					case ResizeType.UpDown:
					case ResizeType.LeftRight:
						// Ties the drag start point to the panel whose splitter FindResizeType
						// found.
						panelResizing = new PanelResizing( new Point( e.X, e.Y ), this, resizingPanel );
						break;

					case ResizeType.Top:
					case ResizeType.Left:
					case ResizeType.Bottom:
					case ResizeType.Right:
						hostResizing = new HostResizing( new Point( e.X, e.Y ), this );
						break;
				}
			}

			// Pressing anywhere on the host gives focus to an open auto-hide panel. That focus
			// keeps OnAutoHideTick from closing it when the cursor leaves.
			if( null != VisiblePanel )
				VisiblePanel.Focus();
		}
		
		/// <summary>
		/// Reads through the layout info, so hosts sharing one DockLayoutInfo also share one colour
		/// set. Content serialization makes the designer write its sub-properties rather than the
		/// object.
		/// </summary>
		[DescriptionAttribute("Allows customizing of the colors used to draw titlebars and tabstrips."), 
		System.ComponentModel.TypeConverter( typeof( ExpandableObjectConverter ) ),
		System.ComponentModel.DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
		Category ("Appearance")]
		public UIColours Colors
		{
			get
			{
				return layoutInfo.Colors;
			}
		}

		[Category( "Layout" )]
		[DefaultValue( 300 )]
		public int MaximumSize
		{
			get
			{
				return maximumSize;
			}
			set
			{
				// Values below DOCKTOLERANCE are rejected before the field changes.
				if( value < DOCKTOLERANCE )
					throw new ArgumentException( "Minimum value for Maximum Size is " + DOCKTOLERANCE.ToString() + "." );
				else
					maximumSize = value;

				// Clamps the current thickness at once: Width for a Left or Right host, Height
				// otherwise. For example, a right host 350 wide becomes 300 wide when this is set
				// to 300.
				if( IsVertical() )
				{
					if( Width > maximumSize )
						Width = maximumSize;
				}
				else if( Height > maximumSize )
					Height = maximumSize;
			}
		}

		/// <summary>
		/// This and the following overrides only hide base properties from the property grid. Their
		/// behaviour is unchanged.
		/// </summary>
		[Browsable( false )]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		[Browsable( false )]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		[Browsable( false )]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		[Browsable( false )]
		public override Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		[Browsable( false )]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		[DefaultValue( DockStyle.Right)]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				// A host must sit on one edge because its panels are stacked along that edge's
				// length.
				if( DockStyle.Fill == value || DockStyle.None == value )
					throw new ArgumentException( "Must choose Top, Left, Bottom or Right.");

				// can't change these so easily - 
				if( Dock == DockStyle.Right || Dock == DockStyle.Left )
				{
					// Moving from a side to the top or bottom copies the thickness across. A right
					// host 250 wide moved to Top gets Height 250.
					if( value == DockStyle.Top || value == DockStyle.Bottom )
					{
						// swap dimentions
						Height = Width;
					}
				}

				if( Dock == DockStyle.Top || Dock == DockStyle.Bottom )
				{
					if( value == DockStyle.Left || value == DockStyle.Right )
					{
						Width = Height;
					}
				}

				base.Dock = value;

				// Panel geometry depends on the edge, so the layout is redone after the base Dock
				// changes.
				CalculateLayout();
			}
		}
		#endregion
		#region  Drawing 

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			if( showAutoHideBar )
			{
				Brush br;

				// Brush choice follows the shared colour settings, falling back to DockPanel's
				// default tab colour.
				if( layoutInfo.Colors.UseCustomTabStripBackColor )
					br = new SolidBrush( layoutInfo.Colors.TabStripBackColor );
				else
					br = new SolidBrush( DockPanel.GetTabColour() );

				e.Graphics.FillRectangle( br, autoHideBounds );

				// The brush is created on each paint, so it is disposed here. The tabs are drawn
				// over the filled background afterwards.
				br.Dispose();

				DrawAutoHideButtons( e.Graphics );
			}
		}
		#endregion

		#region Custom designer properties

		[Browsable( false )]
		public bool Collapsed
		{
			get
			{
				return collapsed;
			}
		}

		/// <summary>
		/// Follows the Windows Forms ShouldSerialize naming pattern. Returning false keeps the
		/// designer from writing VisiblePanel into generated code.
		/// </summary>
		bool ShouldSerializeVisiblePanel()
		{
			return false; // not designer time
		}

		[Browsable( false )]
		public DockPanel VisiblePanel
		{
			get
			{
				return autoHideShowing;
			}
			set
			{
				// Null is allowed and closes any open panel. A non-null value must be a child of
				// this host with AutoHide set.
				if( null != value )
				{
					if( !Controls.Contains( value ) )
						throw new InvalidOperationException( "Panel must belong to this host.");

					if( !value.AutoHide )
						throw new InvalidOperationException( "Panel must be set to auto-hide.");
				}

				autoHideShowing = value;
				CalculateLayout();

				// only start this process if we are opening up a panel
				if( null != value )
					autoHideTimer.Enabled = true;
			}
		}
		#endregion

		
		#region AutoHide stuff

		private void OnAutoHideTick( object sender, EventArgs e )
		{
			DockPanel pnl;
			DockControl ctl;
			// Client area grown by DOCKTOLERANCE on every side. For a 200 x 600 client this gives
			// (-20, -20, 240, 640), so a small overshoot past the edge doesn't close the panel.
			Rectangle adjusted = ClientRectangle;
			adjusted.Inflate( DOCKTOLERANCE, DOCKTOLERANCE );

            // mouse is outside the client area (+ the tolerance)
			if( !adjusted.Contains( PointToClient( Cursor.Position ) ) )
			{
				// An open panel holding focus stays open with the timer still running, so the
				// check repeats on each tick until focus leaves.
				if( VisiblePanel != null && VisiblePanel.ContainsFocus )
					return;

				autoHideTimer.Enabled = false;
				if( null != VisiblePanel )
					VisiblePanel = null;

				return;
			}

			// Inside the tolerance but not over a tab: the state is left as it is.
			if( !AreWeInAutoHideButton( out pnl, out ctl ) )
				return;
            

			// Selects the hovered tab first, then opens its panel if another one, or none, was
			// showing.
			pnl.SelectedTab = ctl;

			if( VisiblePanel != pnl )
				VisiblePanel = pnl;
		}
		#endregion

		#region DragDrop

		[DefaultValue(true)]
		public override bool AllowDrop
		{
			get
			{
				return base.AllowDrop;
			}
			set
			{
				base.AllowDrop = value;
			}
		}
		#endregion

		#region  Helpers (AutoHide) 

		/// <summary>
		/// During a drag, hovering an auto-hide tab opens its panel at once, without the timer
		/// delay, so the panel can be the drop target.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver (drgevent);

			DockPanel pnl;
			DockControl ctl;
			AreWeInAutoHideButton( out pnl, out ctl );

			// ctl is set only when the hit test succeeded, and then pnl is set too.
			if( null != ctl )
			{
				if( pnl.SelectedTab != ctl )
					pnl.SelectedTab = ctl;

				if( VisiblePanel != pnl )
					VisiblePanel = pnl;
			}
		}


		#endregion

		#region  Paint/Layout helpers 

		/// <summary>
		/// Walks the auto-hide panels in child order, just as DrawAutoHideButtons does. Each tab's
		/// TabBounds is shifted by the running offset along the bar and tested against the cursor
		/// in client coordinates. The two methods must keep the same offset rules or clicks and
		/// hovers will miss the drawn tabs.
		/// </summary>
		private bool AreWeInAutoHideButton( out DockPanel outPanel, out DockControl outControl )
		{
			Point pt = PointToClient( Cursor.Position );
			int offset = 0;
			Rectangle rect = Rectangle.Empty;

			// The foreach casts each child to DockPanel. The custom control collection only admits
			// DockPanels.
			foreach( DockPanel pnl in Controls )
			{
				if( pnl.AutoHide )
				{
                    for (int i = 0; i <= pnl.Controls.Count - 1; i++)
                    {

                        DockControl ctl = (DockControl)pnl.Controls[i];

                        // TabBounds is measured from the start of its own panel's group, so the
                        // running offset shifts it along the bar: down for a side host, right for
                        // a top or bottom host.
                        rect = ctl.TabBounds;

                        if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                            rect.Offset(0, offset);
                        else
                            rect.Offset(offset, 0);


                        if (rect.Contains(pt))
                        {
                            outPanel = pnl;
                            outControl = ctl;
                            return true;
                        }

                        // Resets rect to the unshifted bounds, so after the loop it holds the last
                        // tab's own end position.
                        rect = ctl.TabBounds;
                    }

					// The next panel's group starts after this group's end plus a gap. If the last
					// tab ends at 100, the next group is shifted by 100 + AUTOHIDETABGAP.
					if( Dock == DockStyle.Left || Dock == DockStyle.Right )
						offset += rect.Bottom;
					else
						offset += rect.Right;

					offset += DockPanel.AUTOHIDETABGAP;
				}
			}

			outControl = null;
			outPanel = null;
			return false;
		}

		// re-implement this here for speed ( there's no virtuals to call )
		private void DrawAutoHideButtons( System.Drawing.Graphics g )
		{
			int offset = 0;
			Rectangle rect = Rectangle.Empty;

			foreach( DockPanel pnl in Controls )
			{
				if( pnl.AutoHide )
				{
                    for (int i = 0; i <= pnl.Controls.Count - 1; i++)
                    {

                        DockControl ctl = (DockControl)pnl.Controls[i];

                        rect = ctl.TabBounds;
                        if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                            rect.Offset(0, offset);
                        else
                            rect.Offset(offset, 0);

                        // Each tab is filled and outlined before its icon and text are drawn on
                        // top.
                        g.FillRectangle(SystemBrushes.Control, rect);
                        g.DrawRectangle(SystemPens.ControlDark, rect);

                        // draw the icon 
                        if (null != ctl.TabImage)
                        {
                            // The icon sits 3,4 into the tab on a right host and 2,2 on every
                            // other edge.
                            if (Dock == DockStyle.Right)
                                g.DrawImageUnscaled(ctl.TabImage, rect.X + 3, rect.Y + 4);
                            else if (Dock == DockStyle.Bottom)
                                g.DrawImageUnscaled(ctl.TabImage, rect.X + 2, rect.Y + 2);
                            else if (Dock == DockStyle.Top)
                                g.DrawImageUnscaled(ctl.TabImage, rect.X + 2, rect.Y + 2);
                            else if (Dock == DockStyle.Left)
                                g.DrawImageUnscaled(ctl.TabImage, rect.X + 2, rect.Y + 2);
                        }

                        // now for the text
                        if (Dock == DockStyle.Right || Dock == DockStyle.Left)
                        {
                            // The first AUTOHIDETABSIZE pixels along the tab are left for the
                            // icon, and the text goes in the rest. Side hosts use the vertical
                            // string format.
                            rect.Y += DockPanel.AUTOHIDETABSIZE;
                            rect.Height -= DockPanel.AUTOHIDETABSIZE;
                            g.DrawString(ctl.Text, Font,
                                SystemBrushes.ControlDarkDark, rect, DockingSuite.SharedDrawing.verticalTabStringFormat);
                        }
                        else
                        {
                            rect.X += DockPanel.AUTOHIDETABSIZE;
                            rect.Width -= DockPanel.AUTOHIDETABSIZE;
                            g.DrawString(ctl.Text, Font,
                                SystemBrushes.ControlDarkDark, rect, DockingSuite.SharedDrawing.horizontalTabStringFormat);
                        }

                        // Same reset as in the hit test, so both walks add the same offsets.
                        rect = ctl.TabBounds;
                    }

					if( Dock == DockStyle.Right || Dock == DockStyle.Left )
						offset += rect.Bottom;
					else
						offset += rect.Right;

					offset += DockPanel.AUTOHIDETABGAP;
				}
			}
		}

		/// <summary>
		/// only one resize type is allowed to be set at one time; also sets the matching cursor.
		/// </summary>
		void FindResizeType( MouseEventArgs e )
		{	
			Rectangle rect = Rectangle.Empty;

			// Starts from None, so any cursor away from a strip ends with the default cursor.
			resizeType = ResizeType.None;
	
			// Outer edge drags are skipped at design time. Only the edge facing the form's
			// interior is checked: a right host's left edge, a top host's bottom edge, and so on.
			// Each is RESIZEPADDING pixels wide.
			if( !DesignMode )
			{
				if( Dock == DockStyle.Right )
				{
					if( e.X <= RESIZEPADDING )
                    {
						resizeType = ResizeType.Left;
                    }
				}

				if( Dock == DockStyle.Left )
				{
					if( e.X >= ClientRectangle.Width - RESIZEPADDING )
                    {
						resizeType = ResizeType.Right;
                    }
				}

				if( Dock == DockStyle.Top )
				{
					if( e.Y >= ClientRectangle.Height - RESIZEPADDING )
                    {
						resizeType = ResizeType.Bottom;
                    }
				}

				if( Dock == DockStyle.Bottom )
				{
					if( e.Y <= RESIZEPADDING )
                    {
						resizeType = ResizeType.Top;
                    }
				}
			}

			// If no outer edge matched, the first panel whose splitter strip holds the point is
			// chosen and recorded for OnMouseDown.
			if( resizeType == ResizeType.None )
			{
				// check panels if they can be resized
				foreach( DockPanel pnl in Controls )
				{
					rect = pnl.ResizeBounds;

					if( rect.Contains( e.X, e.Y ) )
					{
						// In a side host the panels are stacked vertically, so their splitters
						// move up and down.
						if( Dock == DockStyle.Left || Dock == DockStyle.Right )
							resizeType = ResizeType.UpDown;
						else
							resizeType = ResizeType.LeftRight;

						resizingPanel = pnl;

						break;
					}
				}
			}

			// HSplit for movement up or down, VSplit for movement left or right.
			switch( resizeType )
			{
				case ResizeType.Top:
				case ResizeType.Bottom:
				case ResizeType.UpDown:
					Cursor = Cursors.HSplit;
					break;

				case ResizeType.Left:
				case ResizeType.Right:
				case ResizeType.LeftRight:
					Cursor = Cursors.VSplit;
					break;

				default:
					Cursor = Cursors.Default;
					break;
			}
		}

		/// <summary>
		/// base.OnLayout isn't called. While ignoreLayoutChanges is set, layout events are dropped
		/// entirely.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if( !ignoreLayoutChanges )
				SpreadLayout();
		}

		/// <summary>
		/// before adding a new panel, we need to make some room
		/// </summary>
		internal void PrepareForPanel( DockPanel panel )
		{
			// Also fills in default lengths for zero-sized panels, through GetTotalControlSize.
			int total = GetTotalControlSize();
			collapsed = false;
			// Keeps OnLayout from spreading the layout while the panels' sizes are only half
			// adjusted.
			ignoreLayoutChanges = true;

			if( Dock == DockStyle.Right || Dock == DockStyle.Left )
			{
				// A new panel with no docked length starts with its floating length.
				if( 0 == panel.DockedHeight )
					panel.DockedHeight = panel.FloatingHeight;
			}
			else
			{
				if( 0 == panel.DockedWidth )
					panel.DockedWidth = panel.FloatingWidth;
			}

			// don't bother with the following block on a first panel addition
			if( total > 0 )
			{
				int adjustment = 0;

				foreach( DockPanel pnl in Controls )
				{
					if( Dock == DockStyle.Right || Dock == DockStyle.Left )
					{
						// proportional heights to adapt
						adjustment = Convert.ToInt32( ( (float)pnl.DockedHeight / (float)total ) * panel.DockedHeight );

						// A panel never gives more than its whole length, so lengths don't go
						// negative.
						if( pnl.DockedHeight - adjustment < 0 )	// check not < 0
							adjustment = pnl.DockedHeight;

						pnl.DockedHeight -= adjustment;
					}
					else
					{
						adjustment = Convert.ToInt32( ( (float)pnl.DockedWidth / (float)total ) * panel.DockedWidth );

						if( pnl.DockedWidth - adjustment < 0 )	// check not < 0
							adjustment = pnl.DockedWidth;

						pnl.DockedWidth -= adjustment;
					}
				}
			}

			ignoreLayoutChanges = false;
		}


		internal void SpreadLayout()
		{
			int total = GetTotalControlSize();
		
			int space;

			// size of the panel available to the panel display areas
			if( Dock == DockStyle.Right || Dock == DockStyle.Left )
				space = ClientRectangle.Height;
			else
				space = ClientRectangle.Width;


			// Skipped while the host has no size, for example before it is first shown.
			if( space > 0 )
			{
				foreach( DockPanel pnl in Controls )
				{
					// Auto-hide panels live in the tab bar and take no share of the edge.
					if( pnl.AutoHide )
						continue;

					if( Dock == DockStyle.Right || Dock == DockStyle.Left )
					{
						// Scales each length to the space. With a total of 600, space of 450 and a
						// panel of 400, the panel gets 300. Rounding can leave the sum a pixel or
						// so off the space. total is zero only when every panel is auto-hide, and
						// those are skipped before the division.
						pnl.SetDockedHeight( Convert.ToInt32( ( (float)pnl.DockedHeight / (float)total ) * space ) );
					}
					else
					{
						pnl.SetDockedWidth( Convert.ToInt32( ( (float)pnl.DockedWidth / (float)total ) * space ) );
					}
				}
			}

			CalculateLayout();
		}


		internal void SetSize( int size )
		{
			// Requests above MaximumSize are clamped before anything else.
			if( size > maximumSize )
				size = maximumSize;

			// when the host get's resized entirely,
			// when we collapse, we want the control to behave as though desired size is maintained

			if( collapsed )
			{
				// Collapsed hosts keep only the tab bar's thickness and leave desiredSize as it
				// was, so the earlier size can be restored.
				if( IsVertical() )
					Width = DockPanel.AUTOHIDETABSIZE;
				else
                    Height = DockPanel.AUTOHIDETABSIZE;
			}
			else
			{
				// compare desired size to current size
				if( size > 0 )
				{
					// don't let us get confused, don't change this value unless controls are in here
					if( !collapsed )
						desiredSize = size;
				}

				// Assigns only on a real change, which avoids a needless resize and the OnResize
				// that follows.
				if( IsVertical() )
				{
					if( Width != size )
						Width = size;
				}
				else
				{
					if( Height != size )
						Height = size;
				}
			}


		}

		/// <summary>
		/// True for Left and Right hosts, whose panels stack top to bottom and whose thickness is
		/// Width.
		/// </summary>
		internal bool IsVertical()
		{
			return Dock == DockStyle.Right || Dock == DockStyle.Left;
		}


		/// <summary>
		/// True when no child after the given index is docked normally, meaning all later panels
		/// are auto-hide.
		/// </summary>
		private bool NoMoreShowingPanels( int offset )
		{
			bool foundMore = false;

			for( int i = offset + 1; i < Controls.Count; i++ )
			{
				if( !( (DockPanel)Controls[i] ).AutoHide )
				{
					foundMore = true;
					break;
				}
			}

			return !foundMore;
		}
		

		/// <summary>
		/// places a docked user panel to reflect the required layout
		/// </summary>
		/// <param name="panel"></param>
		/// <param name="offset"></param>
		/// <param name="size"></param>
		/// <param name="autoHide"></param>
		private void LayoutPanel( DockPanel panel, int offset, int size, int autoHide )
		{
			Rectangle rect;

			// autoHide is the thickness kept clear for the tab bar. A Top or Left host starts its
			// panels after the bar. Bottom and Right hosts start after RESIZEPADDING, so the outer
			// grab strip stays clear and the bar sits on the far side. On a right host 200 wide
			// with autoHide 24, the panel gets X 4 and width 172.
			switch( Dock )
			{
				case DockStyle.Top:
					rect = new Rectangle( offset, autoHide, size, ClientRectangle.Height - (RESIZEPADDING + autoHide) );
					break;

				case DockStyle.Left:
					rect = new Rectangle( autoHide, offset, ClientRectangle.Width - (RESIZEPADDING + autoHide), size );
					break;

				case DockStyle.Bottom:
					rect = new Rectangle( offset, RESIZEPADDING, size, ClientRectangle.Height - (RESIZEPADDING + autoHide) );
					break;

				case DockStyle.Right:
				default:
					rect = new Rectangle( RESIZEPADDING, offset, ClientRectangle.Width - (RESIZEPADDING + autoHide), size );
					break;
			}

			panel.Bounds = rect;

			// The last panel and an open auto-hide panel get no splitter, so FindResizeType never
			// offers a drag there.
			if( Controls.IndexOf( panel ) == Controls.Count - 1 || panel == VisiblePanel )
				panel.ResizeBounds = Rectangle.Empty;
			else
			{
				if( Dock == DockStyle.Right || Dock == DockStyle.Left )
				{
					// The splitter is a thin strip just past the panel's end: below it in a side
					// host, to its right otherwise.
					rect.Y = rect.Bottom;
					rect.Height = INNERRESIZEPADDING; // smaller inner padding
					panel.ResizeBounds = rect;
				}
				else
				{
					rect.X = rect.Right;
					rect.Width = INNERRESIZEPADDING; // smaller inner padding
					panel.ResizeBounds = rect;

				}
			}
		}

		/// <summary>
		/// calculates the total height/width of the panel contents
		/// </summary>
		/// <returns></returns>
		private int GetTotalControlSize()
		{
			int total = 0;

			foreach( DockPanel pnl in Controls )
			{
				if( !pnl.AutoHide )
                {
                    if (Dock == DockStyle.Right || Dock == DockStyle.Left)
                    {
                        // Zero lengths are replaced with 300 for side hosts and 200 otherwise. The
                        // value is written back into the panel, so later proportional sums use it.
                        if (0 == pnl.DockedHeight)
                            pnl.DockedHeight = 300;

                        total += pnl.DockedHeight;
                    }
                    else
                    {
                        if (0 == pnl.DockedWidth)
                            pnl.DockedWidth = 200; // default if always empty!

                        total += pnl.DockedWidth;
                    }
                }
			}

			return total;
		}
		#endregion

		#region  Sharing /multiple hosts 

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);

			if( Parent == null )
				return;

			// When the host sits directly on a form, that form is recorded as the owner in the
			// shared info.
			if( Parent is Form )
				layoutInfo.OwnerForm = (Form)Parent;

			// Merges with every sibling host first, so the side slots filled below are stored in
			// the info this host ends up using.
			foreach( Control child in Parent.Controls )
				if( child is DockHost && child != this )
					DiscoverHost( (DockHost)child );

			foreach( Control child in Parent.Controls )
			{
				if( child is DockHost )
				{
					// Records each sibling host, this one included, by its edge. If two hosts
					// share an edge, the later child wins.
					switch( child.Dock )
					{
						case DockStyle.Left:
							layoutInfo.LeftDock = (DockHost)child;
							break;

						case DockStyle.Right:
							layoutInfo.RightDock = (DockHost)child;
							break;

						case DockStyle.Top:
							layoutInfo.TopDock = (DockHost)child;
							break;

						case DockStyle.Bottom:
							layoutInfo.BottomDock = (DockHost)child;
							break;
					}
				}
			}
		}

		/// <summary>
		/// hook up to an existing host
		/// </summary>
		/// <param name="host"></param>
		private void DiscoverHost( DockHost host )
		{
			// Only hosts holding a different info merge. This host's controls move into the other
			// info without duplicates, its own list is cleared, and it adopts the other info.
			// Across the loop in OnParentChanged, it ends with the info of the last sibling that
			// differed.
			if( host.layoutInfo != this.layoutInfo )
			{
				foreach( DockControl ctl in layoutInfo.Controls )
					if( !host.LayoutInfo.Controls.Contains( ctl ) )
						host.LayoutInfo.Controls.Add( ctl );

				layoutInfo.Controls.Clear();

				layoutInfo = host.layoutInfo;
				
				// Each panel is told about the adopted info too, so panels and host stay on the
				// same instance.
				foreach( DockPanel pnl in Controls )
					pnl.SetLayoutInfo( layoutInfo );
			}
		}


		#endregion

		#region  Resizablity 

		protected override void OnResize(EventArgs e)
		{	
			try
			{
				int size;

				if( IsVertical() )
					size = Width;
				else
					size = Height;

                // Zero sizes and collapsed states are not recorded, so desiredSize keeps the last
                // real expanded thickness.
                if (size <= 0 || collapsed)
                {
                    return;
                }

                desiredSize = size;
			}
			finally
			{
				// Runs after the early return too, so base resize handling always happens.
				base.OnResize (e);
			}
		}
		#endregion


        #region DockHostControlCollection collection class
        /// <summary>
        /// Keeps the host's children limited to DockPanels and keeps the shared layout info in step
        /// with the controls added.
        /// </summary>
        class DockHostControlCollection : ControlCollection
		{
			DockHost owner = null;

			public DockHostControlCollection( Control owner ) : base( owner )
			{
				this.owner = (DockHost)owner;
			}

			public override void Add(Control value)
			{
				if( !( value is DockPanel ) )
					throw new ArgumentException( "Only DockPanel instances can be added to this control." );

				// After adding, each DockControl inside the panel is registered in the shared info
				// once. Add does not call PrepareForPanel, unlike AddRange.
				base.Add (value);

				foreach( DockControl ctl in ((DockPanel)value).Controls )
				{
					if( !owner.layoutInfo.Controls.Contains( ctl ) )
						owner.layoutInfo.Controls.Add( ctl );
				}

				owner.CalculateLayout();
			}

			public override void AddRange(Control[] controls)
			{		
				// Every item is checked before any is added, so one bad item means none get added.
				foreach( Control c in controls )
					if( !( c is DockPanel ) )
						throw new ArgumentException( "Only DockPanel instances can be added to this control." );
			
				// Room is made for each panel before the base add, while ignoreLayoutChanges holds
				// off layout.
				foreach( Control c in controls )
					owner.PrepareForPanel( (DockPanel)c );

				base.AddRange (controls);

				owner.CalculateLayout();
			}


			/// <summary>
			/// Records the panel's index and this host before removal, so the panel knows where it
			/// last sat.
			/// </summary>
			public override void Remove(Control value)
			{
				((DockPanel)value).LastOffset = IndexOf( value );
				((DockPanel)value).LastHost = owner;

				base.Remove (value);
			}
		}

		#endregion
	}


	/// <summary>
	/// Gives the host design-time support as a container and adds an "Add Panel" verb to its menu.
	/// </summary>
	internal class DockHostDesigner : ParentControlDesigner
	{
		DockHost dockHost = null;

		DesignerVerb addPanel = null;

		public DockHostDesigner()
		{
			addPanel = new DesignerVerb( "&Add Panel", new System.EventHandler( this.OnAddPanel ) );
		}

		public override void Initialize ( System.ComponentModel.IComponent component )
		{
			base.Initialize (component);

			// The host this designer edits, used by OnAddPanel.
			dockHost = (DockHost)this.Control;
		}

		public override System.ComponentModel.Design.DesignerVerbCollection Verbs
		{
			get
			{
				// A single verb, created once in the constructor and returned on every read.
				DesignerVerb[] verbs = new DesignerVerb[1];

				verbs[0] = addPanel;
				
				return new DesignerVerbCollection( verbs );
			}
		}


		private void OnAddPanel ( object sender, System.EventArgs e )
		{
			IDesignerHost host = (IDesignerHost)GetService (typeof(IDesignerHost));
			// The transaction groups the creation and the add, so the designer can undo them as
			// one step.
			System.ComponentModel.Design.DesignerTransaction trans =
				host.CreateTransaction ("Add Docked Panel");

			// Created through the designer host, so the panel gets sited and appears in generated
			// code.
			DockPanel panel = (DockPanel)host.CreateComponent (typeof(DockPanel));
			dockHost.Controls.Add ( panel );
			
			trans.Commit ();
		}
	}
}
