/*
 * Hosts a tabbed group of DockControl children under a caption bar with close and auto-hide
 * buttons, either inside a DockHost or alone on a FloatForm. CalculateLayout gives every child the
 * area between the caption and the tab strip, shows only SelectedTab, and then computes each
 * child's TabBounds, which painting, hit testing and reordering all read. A mouse down on the
 * caption or on a tab starts a DockingManager drag, mouse moves feed it the cursor, and mouse up
 * commits it through CommitPanelTear or CommitTabTear, which move the whole panel or one tab to a
 * host, another panel or a new floating form. Pop and Push move the panel between a host and a
 * floating form, and layoutInfo supplies colours, the floating-panel list and the close behaviour.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;

namespace DockingSuite
{
	/// <summary>
	/// An instance of this object or a derived type is required to host DockControl instances.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(DockPanelDesigner))]
	public class DockPanel : Control
	{
		/// <summary>
		/// Typed list of panels whose Add and Remove are internal, so only this assembly changes
		/// it; the indexer casts each stored item back to DockPanel.
		/// </summary>
		public class DockPanelCollection : CollectionBase
		{
			internal void Add(DockPanel panel)
			{
				List.Add(panel);
			}

			internal void Remove(DockPanel panel)
			{
				List.Remove(panel);
			}

			public DockPanel this[int index]
			{
				get
				{
					return (DockPanel)List[index];
				}
			}
		}

		/// <summary>
		/// Shared layout settings, taken from the host in OnParentChanged when still null, or
		/// copied from the source panel when a tab is torn off; it must be set before the panel
		/// paints, since OnPaint and DrawCaption read their colours from it.
		/// </summary>
		internal DockLayoutInfo layoutInfo;
		/// <summary>
		/// Caption bar height; also the height of a normal tab and the thickness of an auto-hide
		/// tab across its strip.
		/// </summary>
		internal const int CAPTIONHEIGHT = 20;
		/// <summary>
		/// Upper limit, in pixels, on the caption length added to the selected auto-hide tab, so
		/// one long title cannot crowd out the other tabs.
		/// </summary>
		private const int MAXAUTOHIDECAPTIONSIZE = 150;
		/// <summary>
		/// Length of an unselected auto-hide tab along the strip: 20 + 2 = 22, and tabs are laid
		/// out at 23 with the extra pixel.
		/// </summary>
		internal const int AUTOHIDETABSIZE = CAPTIONHEIGHT + 2;
		internal const int AUTOHIDETABGAP = 12;

		internal Rectangle ResizeBounds = Rectangle.Empty;
		/// <summary>
		/// Child index handed to Push when a double-click on the caption of a floating panel docks
		/// it back into LastHost.
		/// </summary>
		internal int LastOffset = 0;
		/// <summary>
		/// Host that a floating panel returns to on a caption double-click; a new panel made from a
		/// torn-off tab takes it from this panel's host or from this panel's own LastHost.
		/// </summary>
		internal DockHost LastHost = null;

		private bool autoHide = false;
		/// <summary>
		/// Close and auto-hide button rectangles in client coordinates, recomputed on every
		/// CalculateLayout; mouse handling and DrawCaption both test against them.
		/// </summary>
		internal Rectangle CloseBounds = Rectangle.Empty;
		internal Rectangle AutoHideBounds = Rectangle.Empty;
		/// <summary>
		/// Hover flags set by DoMouseMove and cleared by OnMouseLeave; OnMouseUp treats a release
		/// with CloseHover set as a click on the close button.
		/// </summary>
		internal bool CloseHover = false;
		internal bool AutoHideHover = false;
		internal bool AreWeSelected = false;
		/// <summary>
		/// Set by a mouse down on a caption button and cleared on mouse up; while set, DrawCaption
		/// shifts the hovered glyph and draws its border sunken.
		/// </summary>
		private bool buttonPressed = false;
		/// <summary>
		/// Size the panel takes while docked; the public properties clamp negatives to 0 and
		/// relayout the host, while SetDockedWidth and SetDockedHeight only store the value.
		/// </summary>
		internal int dockedWidth = 0;
		internal int dockedHeight = 0;
		/// <summary>
		/// Set while the panel floats and cleared when it is docked again; Pop and Push test it to
		/// refuse a call made in the wrong state.
		/// </summary>
		internal FloatForm floatForm = null;
		private StringFormat tabStringFormat = null;
		private DockControl selectedTab = null;
		/// <summary>
		/// Set when a mouse down lands on a tab; it sends mouse moves to TestTear and the mouse up
		/// to the tab-tear path instead of the whole-panel drag.
		/// </summary>
		internal bool draggingTab = false;
		/// <summary>
		/// Drag in progress; each new mouse down commits any earlier one before replacing it, and
		/// it is dropped on mouse up or once it reports Cancelled.
		/// </summary>
		private DockingManager dockingManager = null;

		public DockPanel()
			: base()
		{
			// OnPaint draws the caption and tab strip itself, so painting is fully owner-drawn and
			// double buffered.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);

			Text = "Docked Panel";
			AllowDrop = true;
			// Single-line, ellipsis-trimmed, vertically centred format used both to measure and to
			// draw normal tabs, so a measured width matches the drawn text.
			tabStringFormat = new StringFormat(StringFormatFlags.NoWrap);
			tabStringFormat.Trimming = StringTrimming.EllipsisCharacter;
			tabStringFormat.LineAlignment = StringAlignment.Center;
		}

		[Browsable(false)]
		public DockControl SelectedTab
		{
			get
			{
				return selectedTab;
			}
			set
			{
				// Null is allowed and means no tab; any non-null value must already be one of this
				// panel's children.
				if (value != null && !Controls.Contains(value))
				{
					throw new ArgumentException("Tab does not belong to this Panel.");
				}

				IComponentChangeService iccs = null;
				// In the designer the change is wrapped in changing and changed notifications so
				// the designer host records the property change.
				if (DesignMode)
				{
					iccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
					iccs.OnComponentChanging(this, TypeDescriptor.GetProperties(this)["SelectedTab"]);
				}

				selectedTab = value;

				if (DesignMode)
				{
					iccs.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["SelectedTab"], null, null);
				}

				// A floating panel's window title follows the selected tab.
				if (Parent is FloatForm)
				{
					if (SelectedTab == null)
					{
						Parent.Text = "Empty Panel";
					}
					else
					{
						Parent.Text = SelectedTab.Text;
					}
				}

				// Auto-hide tabs are positioned against the host's client area, so the host is
				// repainted as well to show the new selection.
				if (AutoHide && Parent is DockHost)
				{
					Parent.Invalidate();
				}

				if (value != null)
				{
					// Called each time a non-null tab is selected, before CalculateLayout makes it
					// the visible child.
					value.OnBeforeFirstShown();
				}

				CalculateLayout();
			}
		}

		/// <summary>
		/// Places every child in the area under the caption, leaving 23 pixels at the bottom for
		/// the tab strip when the panel is not auto-hidden and has more than one tab, or always in
		/// the designer (the || binds last). For a 200x300 client area that gives Y 20 and height
		/// 280, or 257 with the strip. Only SelectedTab stays visible; the close and auto-hide
		/// buttons and the tab bounds are recomputed before a repaint is requested.
		/// </summary>
		internal void CalculateLayout()
		{
			Rectangle childrenBounds = ClientRectangle;
			childrenBounds.Y += CAPTIONHEIGHT;
			childrenBounds.Height -= CAPTIONHEIGHT;

			CloseBounds = CalculateCloseBounds(this);
			AutoHideBounds = CalculateAutoHideBounds(this);

			if (!AutoHide && Controls.Count > 1 || DesignMode)
			{
				childrenBounds.Height -= 23;
			}

			foreach (DockControl dock in Controls)
			{
				dock.Bounds = childrenBounds;

				if (dock == SelectedTab)
				{
					dock.Visible = true;
				}
				else
				{
					dock.Visible = false;
				}
			}

			CalculateTabBounds();

			Invalidate();
		}

		/// <summary>
		/// Measuring text needs a Graphics, so one is created here, passed to the auto-hide or
		/// normal tab layout, and disposed afterwards.
		/// </summary>
		internal void CalculateTabBounds()
		{
			Graphics g = CreateGraphics();

			if (AutoHide && Parent is DockHost)
			{
				CalculateAutoHideTabBounds(g);
			}
			else
			{
				CalculateNormalTabBounds(g);
			}

			g.Dispose();
		}

		/// <summary>
		/// Lays the tabs along the host's edge: each one is 23 pixels long and the selected one
		/// also gets the longest measured caption, capped at 150. With the host docked Left and
		/// captions of 40, 90 and 200 pixels, maxsize becomes 150 and, starting at 2, the tabs get
		/// Y 2 (height 23), Y 25 (selected, height 173) and Y 198, each then shifted 1 pixel left.
		/// </summary>
		private void CalculateAutoHideTabBounds(Graphics g)
		{
			int position = 2;

			// Get the largest width if we are horizontal (so all are the same length) or,
			// the largest height if we are vertical.
			int maxsize = 0;
			foreach (DockControl dock in Controls)
			{
				SizeF sizef;
				int size;

				// Left and right hosts show vertical text, so the text height is the caption
				// length; top and bottom hosts use the width. Both use the host's font.
				if (Parent.Dock == DockStyle.Left || Parent.Dock == DockStyle.Right)
				{
					sizef = g.MeasureString(dock.Text, Parent.Font, new SizeF(999, 999), SharedDrawing.verticalTabStringFormat);
					size = (int)Math.Ceiling(sizef.Height);
				}
				else
				{
					sizef = g.MeasureString(dock.Text, Parent.Font, new SizeF(999, 999), SharedDrawing.horizontalTabStringFormat);
					size = (int)Math.Ceiling(sizef.Width);
				}

				if (size > maxsize)
				{
					maxsize = size;
				}
			}

			// Limit the size to our maximum size if we must!
			if (maxsize > MAXAUTOHIDECAPTIONSIZE)
			{
				maxsize = MAXAUTOHIDECAPTIONSIZE;
			}

			// Now we know the size of *all* the captions, we can position all the tabs again.
			Rectangle bounds;
			foreach (DockControl dock in Controls)
			{
				if (Parent.Dock == DockStyle.Left || Parent.Dock == DockStyle.Right)
				{
					bounds = new Rectangle(0, position, CAPTIONHEIGHT, AUTOHIDETABSIZE + 1);

					if (dock == SelectedTab)
					{
						bounds.Height += maxsize;
					}
				}
				else
				{
					bounds = new Rectangle(position, 0, AUTOHIDETABSIZE + 1, CAPTIONHEIGHT);

					if (dock == SelectedTab)
					{
						bounds.Width += maxsize;
					}
				}
				// Right and bottom hosts put the strip against their far edge, at client width or
				// height minus 20; top and left hosts shift it 1 pixel outwards.
				if (Parent.Dock == DockStyle.Right)
				{
					bounds.Offset(Parent.ClientRectangle.Width - AUTOHIDETABSIZE + 2, 0);
				}
				else if (Parent.Dock == DockStyle.Bottom)
				{
					bounds.Offset(0, Parent.ClientRectangle.Height - AUTOHIDETABSIZE + 2);
				}
				else if (Parent.Dock == DockStyle.Top)
				{
					bounds.Offset(0, -1);
				}
				else if (Parent.Dock == DockStyle.Left)
				{
					bounds.Offset(-1, 0);
				}
				dock.TabBounds = bounds;
				if (Parent.Dock == DockStyle.Right || Parent.Dock == DockStyle.Left)
				{
					position += bounds.Height;
				}
				else
				{
					position += bounds.Width;
				}
			}
		}

		/// <summary>
		/// First adds up the width all tabs would need (text, image plus 2, 6 for borders, 2 for
		/// the gap); when that exceeds the client width, each tab is capped at an equal share. With
		/// a 200-pixel client and four tabs needing 260, the cap is (194 / 4) - 2 = 46, and
		/// narrower tabs keep their own width.
		/// </summary>
		private void CalculateNormalTabBounds(Graphics g)
		{
			// Get the *total* width of the tabs
			int totalWidthNeeded = 0;
			foreach (DockControl dock in Controls)
			{
				totalWidthNeeded += (int)Math.Ceiling(g.MeasureString(dock.Text, Font, 999, tabStringFormat).Width);
				if (dock.TabImage != null)
				{
					totalWidthNeeded += dock.TabImage.Width + 2;
				}

				totalWidthNeeded += (3 * 2); /* Left + right borders */
				totalWidthNeeded += 2; /* Spacing between next tab */
			}

			int position = 3;
			for(int i = 0; i < Controls.Count; i++)
			{	
				DockControl dock = (DockControl)Controls[i];

				// Each tab starts 6 wide for its borders, sits 21 pixels above the bottom and is
				// one caption height tall; the next one starts 2 pixels after it.
				Rectangle bounds = new Rectangle(position, ClientRectangle.Height - 21, 3 * 2, CAPTIONHEIGHT);

				if (dock.TabImage != null)
				{
					bounds.Width += dock.TabImage.Width + 3;
				}
			
				bounds.Width += (int)Math.Ceiling(g.MeasureString(dock.Text, Font, 999, tabStringFormat).Width);

				if (totalWidthNeeded > ClientRectangle.Width)
				{
					if (bounds.Width > (((ClientRectangle.Width - (3 * 2))/ Controls.Count)-2))
					{
						bounds.Width = (((ClientRectangle.Width - (3 * 2))/ Controls.Count)-2);
					}
				}
				dock.TabBounds = bounds;

				position += bounds.Width + 2;
			}
		}

		/// <summary>
		/// Every layout pass ends in CalculateLayout, which places the DockControl children itself.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			CalculateLayout();
		}

		[Browsable(false)]
		public bool AutoHide
		{
			get
			{
				return autoHide;
			}
			// Turning auto-hide off while the host shows this panel as its VisiblePanel clears
			// that first; the host then respreads its panels in either case.
			set
			{
				autoHide = value;

				if (Parent is DockHost)
				{
					DockHost host = (DockHost)Parent;
					if (!value && host.VisiblePanel == this)
					{
						host.VisiblePanel = null;
					}
					host.SpreadLayout();
				}
			}
		}

		/// <summary>
		/// Stores the size without clamping or host relayout; CommitTabTear uses these on a new
		/// panel that has no host yet.
		/// </summary>
		internal void SetDockedWidth(int value)
		{
			this.dockedWidth = value;
		}

		internal void SetDockedHeight(int value)
		{
			this.dockedHeight = value;
		}

		[Category("Docking")]
		[Browsable(true)]
		public int DockedWidth
		{
			get
			{
				return dockedWidth;
			}
			// Negative widths clamp to 0, and the parent, cast to DockHost, relayouts to apply the
			// new size.
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				dockedWidth = value;

				if (Parent != null)
				{
					((DockHost)Parent).CalculateLayout();
				}
			}
		}

		[Browsable(true)]
		[Category("Docking")]
		public int DockedHeight
		{
			get
			{
				return dockedHeight;
			}
			// Same clamping and host relayout as DockedWidth.
			set
			{
				if (value < 0)
				{
					value = 0;
				}
				dockedHeight = value;

				if (Parent != null)
				{
					((DockHost)Parent).CalculateLayout();
				}
			}
		}

		/// <summary>
		/// Takes a docked panel out of its host, adds it to the host layout's FloatingPanels and
		/// puts it on a new FloatForm under the cursor, sized from FloatingWidth and
		/// FloatingHeight, which at that point come from the selected tab or the 200 by 300
		/// default.
		/// </summary>
		public void Pop()
		{
			// Read while the panel is still in the host, before removal changes the font it
			// inherits.
			Font font = this.Font;
			DockLayoutInfo info = null;

			if (floatForm != null)
			{
				throw new InvalidOperationException("Panel is not docked.");
			}

			if (Parent is DockHost)
			{
				info = ((DockHost)Parent).LayoutInfo;
			}
			info.FloatingPanels.Add(this);

			Parent.Focus();
			Parent.Controls.Remove(this);

			floatForm = CreateFloatingForm(info.OwnerForm, info, this, font, this.FloatingWidth, this.FloatingHeight);

			FocusSelectedTab();
		}

		/// <summary>
		/// Close button in the caption's right corner: for a 200-wide panel X is 180, width 19, Y 0
		/// + (10 - 7) + 1 = 4 and height 15; the auto-hide button is the same rectangle one caption
		/// height further left, at X 160.
		/// </summary>
		internal static Rectangle CalculateCloseBounds(DockPanel panel)
		{
			Rectangle returnval = panel.ClientRectangle;
			returnval.X = returnval.Right - DockPanel.CAPTIONHEIGHT;
			returnval.Width = CAPTIONHEIGHT - 1;
			returnval.Y = returnval.Y + ((CAPTIONHEIGHT / 2) - 7) + 1;
			returnval.Height = 15;
			return returnval;
		}
		internal static Rectangle CalculateAutoHideBounds(DockPanel panel)
		{
			Rectangle returnval = CalculateCloseBounds(panel);
			returnval.X -= DockPanel.CAPTIONHEIGHT;
			return returnval;
		}

		/// <summary>
		/// A floating panel reports its form's outer width; a docked one reports the selected tab's
		/// floating width, or 200 with no tab.
		/// </summary>
		[Browsable(false)]
		public int FloatingWidth
		{
			get
			{
				if (floatForm != null)
				{
					return floatForm.Size.Width;
				}
				else if (SelectedTab != null)
				{
					return SelectedTab.FloatingWidth;
				}
				return 200;
			}
		}

		[Browsable(false)]
		public int FloatingHeight
		{
			// Same order as FloatingWidth, with a 300-pixel default height.
			get
			{
				if (floatForm != null)
				{
					return floatForm.Size.Height;
				}
				else if (SelectedTab != null)
				{
					return SelectedTab.FloatingHeight;
				}
				return 300;
			}
		}

		/// <summary>
		/// Builds and shows a form for the panel: the font is copied into a new Font, the form is
		/// owned by ownerForm when there is one and placed so the cursor sits at its horizontal
		/// centre, half a tool-window caption below the top. With the cursor at (500, 300) and
		/// width 200, the form's left edge is 400. Because Size is set again after Show, the final
		/// outer size is width by height rather than the client size set earlier.
		/// </summary>
		internal static FloatForm CreateFloatingForm(Form ownerForm, DockLayoutInfo layoutInfo, DockPanel panel, Font font, int width, int height)
		{
			FloatForm floatForm = new FloatForm(panel);
			if (panel.SelectedTab != null)
			{
				floatForm.Text = panel.SelectedTab.Text;
			}
			else
			{
				floatForm.Text = "Empty Panel";
			}

			floatForm.Font = new Font(font.Name, font.Size, font.Style);
			floatForm.ClientSize = new Size(width, height);

			if (ownerForm != null)
			{
				ownerForm.AddOwnedForm(floatForm);
			}
			floatForm.Location = new Point(Cursor.Position.X - width / 2, Cursor.Position.Y - SystemInformation.ToolWindowCaptionHeight / 2);

			// Floating forms start at the layout's inactive opacity.
			floatForm.Opacity = layoutInfo.InactiveOpacity;

			floatForm.Controls.Add(panel);
			panel.Dock = DockStyle.Fill;

			floatForm.Show();
			floatForm.Size = new Size(width, height);

			return floatForm;
		}

		/// <summary>
		/// Docks a floating panel into host at child index offset, clamped to 0 through the host's
		/// child count, so an offset of 5 into a host with 2 panels appends it at index 2. The
		/// panel leaves FloatingPanels and its form, and the form gets closing set before Close.
		/// </summary>
		public void Push(DockHost host, int offset)
		{
			if (floatForm == null)
			{
				throw new InvalidOperationException("Panel is not undocked.");
			}

			if (offset < 0)
			{
				offset = 0;
			}
			if (offset > host.Controls.Count)
			{
				offset = host.Controls.Count;
			}

			layoutInfo.FloatingPanels.Remove(this);
			floatForm.Controls.Remove(this);
			Dock = DockStyle.None;
			// Mono gives back the bounds from before the panel was docked without moving its window: let the host's layout move it
			Bounds = Rectangle.Empty;
			floatForm.closing = true;
			floatForm.Close();
			floatForm = null;

			// Layout is suspended so that PrepareForPanel, the add and the index change are
			// applied in one layout pass by ResumeLayout(true).
			host.SuspendLayout();
			host.PrepareForPanel(this);
			host.Controls.Add(this);
			host.Controls.SetChildIndex(this, offset);
			host.ResumeLayout(true);
		}

		/// <summary>
		/// These overrides keep the base behaviour for get and set and only change designer
		/// attributes: AllowDrop's default becomes true, matching the constructor, and the rest are
		/// hidden from the property browser.
		/// </summary>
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
		[Browsable(false)]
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
		[Browsable(false)]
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
		[Browsable(false)]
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
		[Browsable(false)]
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
		[Browsable(false)]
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
		[Browsable(false)]
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				base.Dock = value;
			}
		}
		[Browsable(false)]
		public override AnchorStyles Anchor
		{
			get
			{
				return base.Anchor;
			}
			set
			{
				base.Anchor = value;
			}
		}

		/// <summary>
		/// Dragging something over a tab selects that tab, so its page is shown while the drag goes
		/// on.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
			DockControl tab = GetControlAt(PointToClient(new Point(drgevent.X, drgevent.Y)));
			if (tab != null)
			{
				if (SelectedTab != tab)
				{
					SelectedTab = tab;
				}
			}
		}

		/// <summary>
		/// Draws the caption on every paint, and the 21-pixel tab strip at the bottom only under
		/// the same condition CalculateLayout uses to reserve room for it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Rectangle bounds = Rectangle.Empty;
			Brush brush = null;

			// Draw caption
			SharedDrawing.DrawCaption(
				e.Graphics, this,
				this.buttonPressed,
				(ContainsFocus || AreWeSelected),
				this.Parent is DockHost);

			if (!AutoHide && Controls.Count > 1 || DesignMode)
			{
				// Draw tabs background, and strip shadow.
				// Fill background
				bounds = new Rectangle(0, ClientRectangle.Height - 21, ClientRectangle.Width, 21);

				// The strip colour comes from the layout when UseCustomTabStripBackColor is set,
				// otherwise from GetTabColour.
				if (layoutInfo.Colors.UseCustomTabStripBackColor == true)
				{
					brush = new SolidBrush(layoutInfo.Colors.TabStripBackColor);
				}
				else
				{
					brush = new SolidBrush(GetTabColour());
				}
				e.Graphics.FillRectangle(brush, bounds);
				brush.Dispose();

				// Strip & tabs shadows
				Pen shadowPen = new Pen(layoutInfo.Colors.TabShadowColor);
				Pen highlightPen = new Pen(layoutInfo.Colors.TabHighlightColor);
				e.Graphics.DrawLine(shadowPen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);

				// Draw tabs
				foreach (DockControl dock in Controls)
				{
					bounds = dock.TabBounds;

					// In the designer, a tab selected as a component is drawn highlighted;
					// otherwise the selected tab is filled with TabBackColor and outlined on its
					// left, bottom and right.
					if (DesignMode && dock.AreWeSelected)
					{
						e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);

						e.Graphics.DrawLine(highlightPen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
						e.Graphics.DrawLine(shadowPen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
						e.Graphics.DrawLine(shadowPen, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom - 1);
					}
					else
					{
						if (selectedTab == dock)
						{
							// Fill selected tab background
							SolidBrush selectedbrush = new SolidBrush(layoutInfo.Colors.TabBackColor);
							e.Graphics.FillRectangle(selectedbrush, bounds);
							selectedbrush.Dispose();

							e.Graphics.DrawLine(highlightPen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom - 1);
							e.Graphics.DrawLine(shadowPen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
							e.Graphics.DrawLine(shadowPen, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom - 1);
						}
						else
						{
							// Unselected tabs get a separator on their right edge unless the
							// selected tab directly follows them; with no selected tab IndexOf
							// returns -1, which never equals an index plus 1, so every tab gets
							// one.
							if (Controls.IndexOf(selectedTab) != Controls.IndexOf(dock) + 1)
							{
								e.Graphics.DrawLine(SystemPens.ControlDark, bounds.Right, bounds.Top + 3, bounds.Right, bounds.Bottom - 3);
							}
						}
					}

					// Text and image sit 3 pixels inside the tab; an image is drawn first and the
					// text area moves right past it.
					bounds.Inflate(-3, 0);
					if (dock.TabImage != null)
					{
						e.Graphics.DrawImage(dock.TabImage, bounds.X + 2, bounds.Y + 1);
						bounds.X += dock.TabImage.Width + 3;
						bounds.Width -= dock.TabImage.Width + 3;
					}
					if (DesignMode && dock.AreWeSelected)
					{
						e.Graphics.DrawString(dock.Text, Font, SystemBrushes.HighlightText, bounds, tabStringFormat);
					}
					else if (selectedTab == dock)
					{
						SolidBrush textBrush = new SolidBrush(layoutInfo.Colors.ActiveTabText);
						e.Graphics.DrawString(dock.Text, Font, textBrush, bounds, tabStringFormat);
						textBrush.Dispose();
					}
					else
					{
						SolidBrush textBrush = new SolidBrush(layoutInfo.Colors.InactiveTabText);
						e.Graphics.DrawString(dock.Text, Font, textBrush, bounds, tabStringFormat);
						textBrush.Dispose();
					}
				}
				shadowPen.Dispose();
				highlightPen.Dispose();
			}
		}

		/// <summary>
		/// Keeps the hue and saturation of SystemColors.Control and sets the lightness to 100 in
		/// ColorUtil's HSL scale.
		/// </summary>
		internal static Color GetTabColour()
		{
			ColorUtil.HSL hsl = new ColorUtil.HSL();
			hsl.H = SystemColors.Control.GetHue();
			hsl.S = SystemColors.Control.GetSaturation();
			hsl.L = 100;
			return ColorUtil.HSL_to_RGB(hsl);
		}

		/// <summary>
		/// The caption switches between active and inactive colours by ContainsFocus, so it is
		/// repainted when focus enters or leaves.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			InvalidateCaption();
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			InvalidateCaption();
		}

		/// <summary>
		/// Replaces the child collection with one that accepts only DockControl instances and keeps
		/// SelectedTab valid as children come and go.
		/// </summary>
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new DockPanelControlCollection(this);
		}

		public DockControl GetControlAt(Point p)
		{
			return GetControlAt(p.X, p.Y);
		}

		/// <summary>
		/// Returns the first child whose TabBounds holds the client point, or null for a point on
		/// no tab, such as the caption.
		/// </summary>
		public DockControl GetControlAt(int x, int y)
		{
			foreach (DockControl dock in Controls)
			{
				Rectangle tabBounds = dock.TabBounds;
				if (tabBounds.Contains(x, y))
				{
					return dock;
				}
			}
			return null;
		}

		internal void SetLayoutInfo(DockLayoutInfo layoutInfo)
		{
			this.layoutInfo = layoutInfo;
		}

		/// <summary>
		/// Repaints only the top CAPTIONHEIGHT pixels, which is enough for hover, press and focus
		/// changes.
		/// </summary>
		internal void InvalidateCaption()
		{
			Invalidate(new Rectangle(0, 0, ClientRectangle.Width, CAPTIONHEIGHT));
		}

		private class DockPanelControlCollection : Control.ControlCollection
		{
			private DockPanel owner = null;

			public DockPanelControlCollection(Control owner)
				: base(owner)
			{
				this.owner = (DockPanel)owner;
			}

			/// <summary>
			/// The first tab added becomes selected; when the panel is already in a host, every
			/// child is registered in the host layout's Controls list, skipping those already
			/// there.
			/// </summary>
			public override void Add(Control value)
			{
				if (!(value is DockControl))
				{
					throw new ArgumentException("Only DockControl instances can be added to this control.");
				}

				base.Add(value);

				if (owner.SelectedTab == null)
				{
					owner.SelectedTab = (DockControl)value;
				}

				if (owner.Parent is DockHost)
				{
					DockHost host = (DockHost)owner.Parent;
					foreach (DockControl dock in owner.Controls)
					{
						if (!host.LayoutInfo.Controls.Contains(dock))
						{
							host.LayoutInfo.Controls.Add(dock);
						}
					}
				}
			}

			/// <summary>
			/// Selects the first child when nothing is selected yet.
			/// </summary>
			public override void AddRange(Control[] controls)
			{
				base.AddRange(controls);
				if (owner.SelectedTab == null)
				{
					owner.SelectedTab = (DockControl)this[0];
				}
			}

			/// <summary>
			/// The removed tab records this panel in lastPanel; if it was the selected one,
			/// selection moves to the first remaining tab, or to null when none is left.
			/// </summary>
			public override void Remove(Control value)
			{
				bool changedIndex = false;
				if (owner.SelectedTab == value)
				{
					changedIndex = true;
				}
                ((DockControl)value).lastPanel= owner;
				base.Remove(value);
				if (changedIndex)
				{
					if (Count == 0)
					{
						owner.SelectedTab = null;
					}
					else
					{
						owner.SelectedTab = (DockControl)this[0];
					}
				}
			}
		}

		/// <summary>
		/// Focuses the selected tab and then its PrimaryControl, or its first child when there is
		/// none; with no tab the panel itself takes focus.
		/// </summary>
		private void FocusSelectedTab()
		{
			if (SelectedTab != null)
			{
				SelectedTab.Focus();

				if (SelectedTab.PrimaryControl != null)
				{
					SelectedTab.PrimaryControl.Focus();
				}
				else if (SelectedTab.Controls.Count > 0)
				{
					SelectedTab.Controls[0].Focus();
				}
			}
			else
			{
				Focus();
			}
		}

		/// <summary>
		/// Focuses the tab first so the caption draws as active. A press on the close button, or on
		/// the auto-hide button while docked, only marks the button pressed; a press elsewhere on
		/// the caption starts a panel drag unless auto-hidden; a press on a tab starts a tab drag,
		/// or in the designer selects that tab as a component.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			FocusSelectedTab();

			if (CloseBounds.Contains(e.X, e.Y) || (floatForm == null && AutoHideBounds.Contains(e.X, e.Y)))
			{
				buttonPressed = true;
				InvalidateCaption();
			}
			else
			{
				Rectangle captionBounds = ClientRectangle;
				captionBounds.X = 0;
				captionBounds.Y = 0;
				captionBounds.Height = CAPTIONHEIGHT;

				if (captionBounds.Contains(e.X, e.Y))
				{
					if (!AutoHide)
					{
						if (dockingManager != null)
						{
							dockingManager.Commit();
						}
						dockingManager = new DockingManager(this.Parent as DockHost, this, layoutInfo, this.FloatingWidth, this.FloatingHeight);
					}
				}
				else
				{
					DockControl dock = GetControlAt(e.X, e.Y);
					if (dock != null)
					{
						draggingTab = true;
						if (DesignMode)
						{
							ISelectionService iss = (ISelectionService)GetService(typeof(ISelectionService));
							iss.SetSelectedComponents(new object[] { dock });
						}
						else
						{
							if (dockingManager != null)
							{
								dockingManager.Commit();
							}
							// A tab drag starts with no host, unlike the panel drag above, which
							// passes the current host.
							dockingManager = new DockingManager(null, this, layoutInfo, this.FloatingWidth, this.FloatingHeight);
						}
						// Pressing the tab that is already selected needs no reselection or
						// refocus.
						if (SelectedTab == dock)
						{
							return;
						}
						SelectedTab = dock;
						FocusSelectedTab();
					}
				}
			}
		}

		/// <summary>
		/// Tab widths are measured with Font, so a font change relayouts.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			CalculateLayout();
		}

		/// <summary>
		/// The host's layout depends on where its panels sit, so it recalculates after a move.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);

			if (Parent is DockHost)
			{
				((DockHost)Parent).CalculateLayout();
			}
		}

		/// <summary>
		/// With the left button down, a tab drag goes to TestTear and a panel drag forwards the
		/// screen cursor to the manager, or drops it once cancelled; the panel-drag branch returns
		/// early, so hover state is only updated outside it. Hover flags trigger a caption repaint
		/// only when one of them changes.
		/// </summary>
		internal void DoMouseMove(MouseEventArgs e)
		{
			bool setCloseHover = false;
			bool setAutoHideHover = false;

			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (draggingTab)
				{
					TestTear(new Point(e.X, e.Y));
				}
				else if (dockingManager != null)
				{
					if (dockingManager.Cancelled)
					{
						dockingManager = null;
					}
					else
					{
						dockingManager.MouseMove(Cursor.Position);
					}
					return;
				}
			}

			if (CloseBounds.Contains(e.X, e.Y))
			{
				setCloseHover = true;
			}
			if (AutoHideBounds.Contains(e.X, e.Y))
			{
				setAutoHideHover = true;
			}

			if (CloseHover != setCloseHover || AutoHideHover != setAutoHideHover)
			{
				CloseHover = setCloseHover;
				AutoHideHover = setAutoHideHover;
				InvalidateCaption();
			}
		}

		/// <summary>
		/// While a tab is dragged, the outline is erased whenever the mouse is over the tab strip;
		/// over another tab's slot the selected tab is moved to that index, and off the strip at
		/// run time the drag is forwarded to the manager.
		/// </summary>
		private void TestTear(Point mousePosition)
		{
			Rectangle tabArea = ClientRectangle;
			tabArea.Y = tabArea.Bottom - 21;
			tabArea.Height = 21;

			if (tabArea.Contains(mousePosition) && dockingManager != null)
			{
				dockingManager.EraseLastRectangle();
			}

			int tabPosition = GetPotentialInternalTabPosition(mousePosition);
				
			// If we are over a tab
			if (tabPosition != -1)
			{
				DesignerTransaction dt;
				if (tabPosition != this.Controls.IndexOf(this.SelectedTab))
				{
					// In the designer the reorder runs inside a transaction with changing and
					// changed notifications for Controls and SelectedTab, so the designer records
					// the new tab order.
					if (DesignMode)
					{
						IDesignerHost dh = (IDesignerHost)GetService(typeof(IDesignerHost));
						IComponentChangeService iccs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
						dt = dh.CreateTransaction("Change Tab Order");
						iccs.OnComponentChanging(this, TypeDescriptor.GetProperties(this)["Controls"]);
						Controls.SetChildIndex(SelectedTab, tabPosition);
						iccs.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["Controls"], null, null);
						iccs.OnComponentChanging(this, TypeDescriptor.GetProperties(this)["SelectedTab"]);
						iccs.OnComponentChanged(this, TypeDescriptor.GetProperties(this)["SelectedTab"], null, null);
						dt.Commit();
					}
					else
					{
						Controls.SetChildIndex(SelectedTab, tabPosition);
					}
					CalculateLayout();
				}
			}
			else
			{
				// In Design mode we may want to just drag the tab around but obviously that needs to be disabled
				// when it's not in design mode.
				if (DesignMode)
				{
					// Do nothing!
				}
				else if (tabArea.Contains(mousePosition))
				{
					// Do nothing!
				}
				else
				{
					if (dockingManager != null)
					{
						if (dockingManager.Cancelled)
						{
							dockingManager = null;
						}
						else
						{
							dockingManager.MouseMove(Cursor.Position);
						}
						return;
					}
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			DoMouseMove(e);
		}

		/// <summary>
		/// Turns a screen point into the index where an incoming tab would be inserted, or -1
		/// outside the strip, which is widened 4 pixels left for a right-docked host and 4 right
		/// for a left-docked one. The first tab's area reaches back to X 0. With tabs at 3..50 and
		/// 52..100, the first area becomes 0..50 with its middle at 25, so X 30 fails there and
		/// passes 52 + 24 = 76 of the second, giving 1; a point past every middle gives
		/// Controls.Count.
		/// </summary>
		internal int GetPotentialExternalTabPosition(Point mousePosition)
		{
			// 0 = in the first half of the first tab
			// number-of-tabs = in the second half of the last tab.

			mousePosition = PointToClient(mousePosition);
			Rectangle tabArea = ClientRectangle;
			tabArea.Y = tabArea.Bottom - 21;
			tabArea.Height = 21;

			if (Parent is DockHost)
			{
				if (Parent.Dock == DockStyle.Right)
				{
					tabArea.X -= 4;
					tabArea.Width += 4;
				}
				else if (Parent.Dock == DockStyle.Left)
				{
					tabArea.Width += 4;
				}
			}

			if (!tabArea.Contains(mousePosition))
			{
				return -1;
			}

			for(int i = 0; i < Controls.Count; i++)
			{	
				DockControl dock = (DockControl)Controls[i];

				tabArea = dock.TabBounds;
				// If we're the first item #0, then we expand our width to cover all the extra
				// stuff up to #0.Left (Because the grab bar, etc is included in our width).
				if (i == 0)
				{
					tabArea.Width += tabArea.X;
					tabArea.X = 0;
				}
				if (mousePosition.X < tabArea.Left + tabArea.Width / 2)
				{
					return i;
				}
			}
			return Controls.Count;
		}

		/// <summary>
		/// Gives each unselected tab a drop zone: tabs left of the selected one use their left half
		/// plus the right half of the tab before them, tabs right of it use their right half, and
		/// the last tab's zone runs to the panel's right edge. A point in the selected tab or in
		/// the left half of a later tab gives -1, so nothing moves.
		/// </summary>
		private int GetPotentialInternalTabPosition(Point mousePosition)
		{
			for(int i = 0; i < Controls.Count; i++)
			{
				if (Controls[i] != SelectedTab)
				{
					Rectangle tabArea = ((DockControl)Controls[i]).TabBounds;
					if (i < Controls.IndexOf(SelectedTab))
					{
						tabArea.Width = tabArea.Width / 2;
						if (i > 0)
						{
							tabArea.X -= ((DockControl)Controls[i - 1]).TabBounds.Width/2;
							tabArea.Width += ((DockControl)Controls[i - 1]).TabBounds.Width/2;
						}
					}
					else
					{
						tabArea.X += tabArea.Width / 2;
						if (i < Controls.Count - 1)
						{
							tabArea.Width = tabArea.Width / 2;
						}
						else
						{
							tabArea.Width = ClientRectangle.Width - tabArea.X;
						}
					}

					if (tabArea.Contains(mousePosition))
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Ends a drag: a tab released off the strip goes through CommitTabTear, on the strip only
		/// the manager is committed, and a panel drag ends in CommitPanelTear. Without a drag, the
		/// release acts as a click on whichever caption button the mouse is over.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			buttonPressed = false;

			if (dockingManager != null)
			{
				if (draggingTab)
				{
					Rectangle tabArea = ClientRectangle;
					tabArea.Y = tabArea.Bottom - 21;
					tabArea.Height = 21;
					if (!tabArea.Contains(new Point(e.X, e.Y)))
					{
						CommitTabTear();
					}
					else
					{
						dockingManager.Commit();
					}
					draggingTab = false;
				}
				else
				{
					dockingManager.Commit();
					CommitPanelTear();
				}
				dockingManager = null;
			}
			else
			{
				if (CloseHover)
				{
					if (Parent is DockHost)
					{
						CancelEventArgs ce = new CancelEventArgs(false);

                        // With ActiveTabOnly and more than one tab, only the selected tab is
                        // closed and the panel stays; a single tab, or the other close behaviour,
                        // closes the whole panel.
                        if (layoutInfo.CloseBehavior == DockLayoutInfo.PanelCloseBehavior.ActiveTabOnly && Controls.Count > 1 && SelectedTab != null)
						{
							DockControl dockControl = selectedTab;
							dockControl.OnClosing(ce);

							if (ce.Cancel)
							{
								return;
							}

							Controls.Remove(dockControl);
							dockControl.OnClosed(new ControlClosedEventArgs(CloseAction.RemovedFromPanel));
        
						}
						else
						{
							// All tabs share one CancelEventArgs, and the close goes ahead only if
							// Cancel is still false after the last of them.
							foreach (DockControl dockControl in Controls)
							{
								dockControl.OnClosing(ce);
							}
							if (ce.Cancel)
							{
								return;
							}

							// Auto-hide is turned off through the property first, so the host
							// drops this panel as its VisiblePanel and respreads before the panel
							// is removed.
							if (AutoHide)
							{
								AutoHide = false;
							}

							Parent.Controls.Remove(this);

							foreach (DockControl dockControl in Controls)
							{
								dockControl.OnClosed(new ControlClosedEventArgs(CloseAction.RemovedFromHost));
							}

						}
					}
					else if (floatForm != null)
					{
						// A floating panel's form is hidden, not closed, and its tabs keep their
						// place in the panel.
						floatForm.Hide();
						foreach (DockControl dockControl in Controls)
						{
							dockControl.OnClosed(new ControlClosedEventArgs(CloseAction.FloatingFormClosed));
						}
					}
				}
				else if (AutoHideHover && Parent is DockHost)
				{
					if (AutoHide)
					{
						AutoHide = false;
					}
					else if (layoutInfo.AutoSelectHiddenPanels)
					{
                        // The field is set directly, skipping the property's SpreadLayout, and the
                        // host shows this panel as its VisiblePanel straight away.
                        this.autoHide = true;
						((DockHost)Parent).VisiblePanel = this;
					}
					else
					{
						AutoHide = true;
						
					}
					CalculateLayout();
				}
			}
		}

		/// <summary>
		/// Nothing happens without a target or after a cancel. A target in the current host only
		/// reorders the panel; another host receives the panel itself; a target panel receives all
		/// tabs with the same one selected; with no host or panel a floating panel moves its form
		/// to the target bounds and a docked one pops out.
		/// </summary>
		private void CommitPanelTear()
		{
			dockingManager.Commit();

			if (dockingManager.Target == null)
			{
				return;
			}
			if (dockingManager.Cancelled)
			{
				return;
			}

			if (dockingManager.Target.Host != null)
			{
				if (dockingManager.Target.Host == Parent)
				{
					dockingManager.Target.Host.Controls.SetChildIndex(this, dockingManager.Target.Offset);
				}
				else
				{
					Parent.Controls.Remove(this);

					// A panel leaving its floating form closes it and leaves FloatingPanels, just
					// as Push does.
					if (floatForm != null)
					{
						floatForm.closing = true;
						floatForm.Close();
						layoutInfo.FloatingPanels.Remove(this);
						floatForm = null;
					}

					dockingManager.Target.Host.SuspendLayout();
					dockingManager.Target.Host.PrepareForPanel(this);
					dockingManager.Target.Host.Controls.Add(this);
					dockingManager.Target.Host.Controls.SetChildIndex(this, dockingManager.Target.Offset);
					dockingManager.Target.Host.ResumeLayout();
				}
			}
			else if (dockingManager.Target.Panel != null)
			{
				Parent.Controls.Remove(this);

				if (floatForm != null)
				{
					floatForm.closing = true;
					floatForm.Close();
					layoutInfo.FloatingPanels.Remove(this);
					floatForm = null;
				}

				DockControl selected = this.SelectedTab;
				dockingManager.Target.Panel.SuspendLayout();
				// Walks from the last index down, so removing a tab does not shift the tabs still
				// to be moved.
				for (int dcIndex = Controls.Count - 1; dcIndex >= 0; dcIndex--)
				{
					DockControl dc = (DockControl)Controls[dcIndex];
					Controls.Remove(dc);
					dockingManager.Target.Panel.Controls.Add(dc);
				}
				dockingManager.Target.Panel.SelectedTab = selected;
				dockingManager.Target.Panel.ResumeLayout();
			}
			else if (floatForm != null)
			{
				floatForm.Bounds = dockingManager.Target.Bounds;
			}
			else
			{
				Pop();
			}
		}

		/// <summary>
		/// Removes the selected tab and, unless the target is an existing panel, wraps it in a new
		/// panel that copies this panel's docked size, layoutInfo and a LastHost. That panel floats
		/// under the cursor at the tab's floating size when there is no target host, or is inserted
		/// into the target host at the target offset; a target panel takes the tab itself and
		/// selects it.
		/// </summary>
		private void CommitTabTear()
		{
			DockPanel newPanel = null;
			DockControl dock = null;
			dockingManager.Commit();

			if (dockingManager.Target == null)
			{
				return;
			}
			if (dockingManager.Cancelled)
			{
				return;
			}

			dock = SelectedTab;
			// Focus moves to the panel before the tab is removed from it.
			Focus();
			Controls.Remove(dock);

			if (dockingManager.Target.Panel == null)
			{
				newPanel = new DockPanel();
				newPanel.Controls.Add(dock);
				newPanel.SetDockedWidth(dockedWidth);
				newPanel.SetDockedHeight(dockedHeight);
				newPanel.layoutInfo = layoutInfo;

				if (Parent is DockHost)
				{
					newPanel.LastHost = (DockHost)Parent;
				}
				else if (LastHost != null)
				{
					newPanel.LastHost = LastHost;
				}
			}

			if (dockingManager.Target.Host == null && dockingManager.Target.Panel == null)
			{
				FloatForm floatForm = CreateFloatingForm(layoutInfo.OwnerForm, layoutInfo, newPanel, Font, dock.FloatingWidth, dock.FloatingHeight);
				newPanel.floatForm = floatForm;

				if (layoutInfo != null)
				{
					layoutInfo.FloatingPanels.Add(newPanel);
				}
			}
			else
			{
				if (dockingManager.Target.Panel == null)
				{
					dockingManager.Target.Host.SuspendLayout();
					dockingManager.Target.Host.PrepareForPanel(newPanel);
					dockingManager.Target.Host.Controls.Add(newPanel);
					dockingManager.Target.Host.Controls.SetChildIndex(newPanel, dockingManager.Target.Offset);
					dockingManager.Target.Host.ResumeLayout();
				}
				else
				{
					dockingManager.Target.Panel.Controls.Add(dock);
					dockingManager.Target.Panel.SelectedTab = dock;
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Mono leaves the window of a tab added before this panel had its own outside the panel: make it anew in here
			foreach (DockControl dockControl in Controls)
			{
				if (dockControl.IsHandleCreated)
				{
					dockControl.RecreateWindow();
				}
			}
		}

		/// <summary>
		/// Adopts the host's layout only when none is set yet, and registers every child in the
		/// host layout's Controls list without duplicates.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			if (Parent is DockHost)
			{
				DockHost host = (DockHost)Parent;

				if (layoutInfo == null)
				{
					layoutInfo = host.LayoutInfo;
				}

				foreach (DockControl dockControl in Controls)
				{
					if (!host.LayoutInfo.Controls.Contains(dockControl))
					{
						host.LayoutInfo.Controls.Add(dockControl);
					}
				}
			}
		}

		/// <summary>
		/// Clears both hover flags when the mouse leaves, so no button stays highlighted.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (CloseHover || AutoHideHover)
			{
				CloseHover = false;
				AutoHideHover = false;
				InvalidateCaption();
			}
		}

        /// <summary>
        /// At run time, a double-click on the caption of a panel that is not auto-hidden pops a
        /// docked panel out, or pushes a floating one back to LastHost at LastOffset. The click
        /// position is read from Cursor.Position, and double-clicks on a caption button are
        /// ignored.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
            if(CloseHover || AutoHideHover){ return; }
            else if (!DesignMode)
            {
                if (!AutoHide)
                {
                    Rectangle captionBounds = ClientRectangle;
                    captionBounds.X = 0;
                    captionBounds.Y = 0;
                    captionBounds.Height = DockPanel.CAPTIONHEIGHT;

                    if (captionBounds.Contains(PointToClient(Cursor.Position)))
                    {
                        if (Parent is DockHost)
                        {
                            Pop();
                        }
                        else if (floatForm != null && LastHost != null)
                        {
                            Push(LastHost, LastOffset);
                        }
                        FocusSelectedTab();
                    }
                }
            }
		}
    }

	/// <summary>
	/// The designer class for the DockPanel.
	/// </summary>
	internal class DockPanelDesigner : System.Windows.Forms.Design.ParentControlDesigner
	{
		private DockPanel dockPanel = null;
		private DesignerVerb addControl = null;

		public DockPanelDesigner()
		{
			// The designer offers a single verb that adds a new DockControl to the panel.
			addControl = new DesignerVerb("&Add Control", new EventHandler(this.OnAddControl));
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			dockPanel = (DockPanel)this.Control;
		}

		/// <summary>
		/// Builds a new collection on each read, holding only the add verb.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				return new DesignerVerbCollection(new DesignerVerb[] { addControl });
			}
		}

		/// <summary>
		/// Lets the mouse reach the panel on its tab strip, so that its tabs can be selected and reordered.
		/// </summary>
		protected override bool GetHitTest(Point point)
		{
			// Takes a screen point; the panel handles the mouse itself only on its bottom 21
			// pixels, the tab strip.
			return dockPanel.PointToClient(point).Y >= dockPanel.ClientRectangle.Height - 21;
		}

		/// <summary>
		/// The new DockControl is created through the designer host and added inside one designer
		/// transaction, so both steps are recorded together.
		/// </summary>
		private void OnAddControl(object sender, EventArgs e)
		{
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			DesignerTransaction trans = host.CreateTransaction("Add Docked Control");

			DockControl control = (DockControl)host.CreateComponent(typeof(DockControl));
			dockPanel.Controls.Add(control);

			trans.Commit();
		}
	}
}
