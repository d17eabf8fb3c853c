using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DockingSuite
{
	/// <summary>
	/// Represents a control that can be docked to a DockPanel.
	/// </summary>
	[
	Designer(typeof(DockingSuite.DockControlDesigner)), 
	DefaultEvent("BeforeFirstShown"),
	ToolboxItem(false)
	]
	public class DockControl : ContainerControl
	{
		#region Collections

		/// <summary>
		/// A collection of DockControls. Provides special methods just for DockControls.
		/// </summary>
		public class DockControlCollection : CollectionBase
		{
			/// <summary>
			/// Adds a DockControl to the collection.
			/// </summary>
			public void Add(DockControl control)
			{
				List.Add( control );
			}
			
			/// <summary>
			/// Removes a DockControl from the collection.
			/// </summary>
			public void Remove(DockControl control)
			{
				List.Remove( control );
			}

			/// <summary>
			/// Queries the collection as to whether or not a control exists in it.
			/// </summary>
			public bool Contains(DockControl control)
			{
				return List.Contains( control );
			}

			/// <summary>
			/// Queries the collection for a DockControl with the specified GUID.
			/// </summary>
			public DockControl Find(Guid guid)
			{
				// This returns the first match, or null when none matches or the collection is
				// empty.
				foreach(DockControl dc in this)
				{
					if(dc.guid == guid)
					{
						return dc;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns a DockControl at the specified location.
			/// </summary>
			public DockControl this[int index]{get{return (DockControl)List[index];}}
		}
		#endregion

		#region EventHandling
		private EventHandler BeforeFirstShownEvent;
		/// <summary>
		/// Fires before this DockControl is shown for the first time (when first visible is set to false.)
		/// </summary>
		public event EventHandler BeforeFirstShown
		{
			add
			{
				BeforeFirstShownEvent += value;
			}
			remove
			{
				BeforeFirstShownEvent -= value;
			}
		}

		/// <summary>
		/// Used to provide notification when a control is closing.
		/// </summary>
		private CancelEventHandler ClosingEvent;
		/// <summary>
		/// Fires before this DockControl is closed. Can be cancelled.
		/// </summary>
		public event CancelEventHandler Closing
		{
			add
			{
				ClosingEvent += value;
			}
			remove
			{
				ClosingEvent -= value;
			}
		}
		/// <summary>
		/// Used to provide notification that a control has been closed.
		/// </summary>
		public delegate void ControlClosedEventHandler(object sender, ControlClosedEventArgs e);
		private ControlClosedEventHandler ClosedEvent;
		/// <summary>
		/// Fires after this DockControl is closed.
		/// </summary>
		public event ControlClosedEventHandler Closed
		{
			add
			{
				ClosedEvent += value;
			}
			remove
			{
				ClosedEvent -= value;
			}
		}

		/// <summary>
		/// Fires the Closing event.
		/// </summary>
		internal void OnClosing(CancelEventArgs e)
		{
			if(ClosingEvent!=null)
			{
				ClosingEvent(this, e);
			}
		}

		/// <summary>
		/// Fires the Closed event.
		/// </summary>
		internal void OnClosed(ControlClosedEventArgs e)
		{
			if(ClosedEvent!=null)
			{
				ClosedEvent(this, e);
			}
		}

		/// <summary>
		/// Called when the dock control is about to be shown for the very first time.
		/// </summary>
		internal void OnBeforeFirstShown()
		{
			// The event fires at most once per instance. The flag is set even when no handler is
			// attached, so a handler added after the first show never runs.
			if(BeforeFirstShownEvent != null && !shown)
			{
				BeforeFirstShownEvent(this, EventArgs.Empty);
			}
			shown = true;
		}
		#endregion


		/// <summary>
		/// Gets or sets the GUID for this control.
		/// </summary>
		[
		System.ComponentModel.Browsable(false)
		]
		public Guid Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}

		internal Rectangle TabBounds = Rectangle.Empty;

		private Image tabImage = null;
		/// <summary>
		/// Gets or sets the image to display on this control's tab.
		/// </summary>
		[Category("Appearance")]
		public Image TabImage
		{
			get
			{
				return tabImage;
			}
			set
			{
				tabImage = value;
				// Parent is cast to DockPanel, so any other parent type throws
				// InvalidCastException.
				if(Parent != null)
				{
					((DockPanel)Parent).CalculateLayout();
				}
			}
		}

		/// <summary>
		/// Changing this in the designer or otherwise may cause its parent DockPanel to recalculate its layout.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				if(Parent!=null)
				{
					DockPanel p = (DockPanel)Parent;
					p.CalculateLayout();
					if(p.SelectedTab == this)
					{
						// Only the caption strip, DockPanel.CAPTIONHEIGHT pixels tall, is
						// repainted.
						p.Invalidate(new Rectangle(0,0,p.ClientRectangle.Width, DockPanel.CAPTIONHEIGHT));
						if(p.floatForm!=null)
						{
							// A floating window's title follows the text of its selected tab.
							p.floatForm.Text = value;
						}
					}
				}
			}
		}

		internal bool AreWeSelected = false;

		/// <summary>
		/// Closes this DockControl. Not to be confused with the Close(bool) method, which is for the
		/// SDI interface and does things slightly differently.
		/// </summary>
		public void Close()
		{
			// The control is detached but not disposed. When it was the panel's last tab, the
			// empty panel leaves its DockHost, or its FloatForm is hidden rather than closed.
			if(Parent==null)
			{
				return;
			}
			if(Parent is DockPanel)
			{
				DockPanel p = (DockPanel)Parent;
				p.Controls.Remove(this);
				if(p.Controls.Count==0)
				{
					if(p.Parent is DockHost)
					{
						p.Parent.Controls.Remove(p);
					}
					else
					{
						if(p.Parent is FloatForm)
						{
							p.Parent.Hide();
						}
					}
				}
			}
			else
			{
				if(Parent is FloatForm)
				{
					Parent.Hide();
				}
			}
		}

		/// <summary>
		/// Makes this control's window anew, inside its parent's window.
		/// </summary>
		internal void RecreateWindow()
		{
			RecreateHandle();
		}

		internal DockPanel lastPanel = null;

		/// <summary>
		/// Ensures that this control is visible and usable.
		/// </summary>
		public void EnsureVisible(DockHost host)
		{
			DockPanel p = null;
			if(host==null)
			{
				throw new ArgumentNullException("You must specify a DockHost for this control");
			}
			if(Parent == null)
			{
				if(lastPanel != null)
				{
					// The last panel is reused only while it still sits in a DockHost or
					// FloatForm. Otherwise the control gets a fresh panel.
					if(lastPanel.Parent is DockHost || lastPanel.Parent is FloatForm)
					{
						p = lastPanel;
						lastPanel.Controls.Add(this);
					}
					else
					{
						p = new DockPanel();
						p.Controls.Add(this);
					}
				}
				else
				{
					p = new DockPanel();
					p.Controls.Add(this);
				}
			}
			else
			{
				p = (DockPanel)Parent;
			}
			// A panel already shown in a host or a visible float form only needs this tab
			// selected. A hidden float form or an unhosted panel falls through to be shown or
			// added below.
			if(Parent is DockPanel)
			{
				if(p.Parent is FloatForm)
				{
					if(Parent.Parent.Visible)
					{
						p.SelectedTab = this;
						return;
					}
				}
				else
				{
					if(p.Parent is DockHost)
					{
						p.SelectedTab = this;
						if(p.AutoHide)
						{
							((DockHost)p.Parent).VisiblePanel = p;
							p.Focus();
						}
						return;
					}
				}
			}
			if(p.floatForm != null)
			{
				p.floatForm.Show();
				p.SelectedTab = this;
			}
			else
			{
				// A recorded host takes precedence over the host argument, which then serves only
				// when the panel has none.
				if(p.LastHost!=null)
				{
					host = p.LastHost;
				}
				// Layout is suspended so that preparing, adding and reordering the panel cause
				// only one layout pass.
				host.SuspendLayout();
				host.PrepareForPanel(p);
				host.Controls.Add(p);
				// This restores the panel's recorded child index. Among docked children, the index
				// decides the order in which they are laid out.
				host.Controls.SetChildIndex(p, p.LastOffset);
				host.ResumeLayout();
				p.SelectedTab = this;
			}
		}

		private Control primaryControl = null;
		/// <summary>
		/// Gets or sets the primary control on this DockControl. This is the control that will become focused when this DockControl
		/// is shown or activated.
		/// </summary>
		[
		System.ComponentModel.Browsable(false)
		]
		public Control PrimaryControl
		{
			get
			{
				return primaryControl;
			}
			set
			{
				primaryControl = value;
			}
		}

		/// <summary>
		/// Pops this DockControl off its DockPanel and gets a DockPanel containing only this DockControl in its place 
		/// returned to you. This represents a floating window dock, but you may actually drop this into another DockHost
		/// if you want.
		/// </summary>
		/// <returns>The DockPanel containing only this control.</returns>
		public DockPanel Pop()
		{
			return Pop(Point.Empty);
		}

		/// <summary>
		/// Works like the Pop() method, but it also takes a mouse offset.
		/// </summary>
		public DockPanel Pop(Point mouseOffset)
		{
			if(Parent==null)
			{
				return null;
			}
			DockPanel p = (DockPanel)Parent;
			// A floating panel must keep at least one tab, so popping its only tab is refused.
			if(p.floatForm!=null && p.Controls.Count==1)
			{
				throw new InvalidOperationException("Cannot pop a tab off an undocked window when that tab is the only one.");
			}
			// When this is the only tab of a docked panel, the whole panel is popped and returned
			// instead of a new one being built.
			if(Parent.Controls.Count==1)
			{
				p.Pop();
				return p;
			}
			DockLayoutInfo info = p.layoutInfo;
			Form parent = p.TopLevelControl as Form;
			Font f = p.Font;
			// Focus moves to the panel's parent before this control leaves the panel.
			p.Parent.Focus();
			p.Controls.Remove(this);
			DockPanel newP = new DockPanel();
			newP.layoutInfo = info;
			newP.Controls.Add(this);
			newP.floatForm = DockPanel.CreateFloatingForm(parent, info, newP, f, newP.FloatingWidth, newP.FloatingHeight);
			// The new floating panel is registered with the shared layout info.
			info.FloatingPanels.Add(newP);
			return newP;
		}

		/// <summary>
		/// Constructs a blank DockControl.
		/// </summary>
		public DockControl()
		{
			SetStyle(ControlStyles.DoubleBuffer, true);
			// Parent is null during construction, so setting Text here triggers no layout.
			Text = "Docked Control";
			// Each instance gets a unique Guid, which Find matches on.
			guid = Guid.NewGuid();
		}
		private Guid guid = Guid.Empty;

		private bool shown = false;
		internal int floatingWidth = 200;
		/// <summary>
		/// Gets or sets the width of the floating window for this DockControl.
		/// </summary>
		[
		Category("Docking"), 
		DefaultValue(200), 
		Description("The Width, in pixels, of the control when it is undocked (floating).")
		]
		public int FloatingWidth
		{
			get
			{
				return floatingWidth;
			}
			set
			{
				// Width must be at least 1. An open float form is resized using both stored
				// dimensions.
				if(value <1)
				{
					throw new ArgumentException("Value must be at least 1.");
				}
				floatingWidth = value;
				if(Parent != null && ((DockPanel)Parent).floatForm!=null)
				{
					((DockPanel)Parent).floatForm.ClientSize = new Size(floatingWidth, floatingHeight);
				}
			}
		}
		internal int floatingHeight = 300;
		/// <summary>
		/// Gets or sets the height of the floating window for this DockControl.
		/// </summary>
		[Category("Docking"), 
		DefaultValue(300), 
		Description("The Height, in pixels, of the control when it is undocked (floating).")
		]
		public int FloatingHeight
		{
			get
			{
				return floatingHeight;
			}
			set
			{
				// Height must be at least 1. An open float form is resized using both stored
				// dimensions.
				if(value<1)
				{
					throw new ArgumentException("Value must be at least 1.");
				}
				floatingHeight = value;
				if(Parent!=null && ((DockPanel)Parent).floatForm!=null)
				{
					((DockPanel)Parent).floatForm.ClientSize = new Size(floatingWidth, floatingHeight);
				}
			}
		}

		/// <summary>
		/// Repaints the DockControl.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);
			if(DesignMode)
			{
				Pen p=new Pen(SystemColors.ControlDark, 1.0f);
				p.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
				Rectangle r=ClientRectangle;
				// The rectangle is shrunk by one so the 1-pixel pen's right and bottom edges stay
				// inside the client area. For example, a width of 100 draws from x 0 to x 99.
				r.Width -= 1;
				r.Height -= 1;
				e.Graphics.DrawRectangle(p, r);
				p.Dispose();
			}
		}
	}

	/// <summary>
	/// The designer class for the DockControl.
	/// </summary>
	internal class DockControlDesigner: ParentControlDesigner
	{
		public DockControlDesigner()
		{
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				// The designer can neither move nor resize a DockControl.
				return SelectionRules.None;
			}
		}

		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			// A DockControl may only be dropped onto a DockPanel.
			return (parentDesigner.Component is DockPanel);
		}

		private DockControl dockControl = null;
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			dockControl = (DockControl)component;
			ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
			selection.SelectionChanged += new EventHandler(OnSelectionChanged);
		}
		
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
			ICollection selected = selection.GetSelectedComponents();
			// The parent is repainted only when this control's selected state actually changes.
			if(dockControl.AreWeSelected)
			{
				foreach(IComponent c in selected)
				{
					if(c==dockControl)
					{
						return;
					}
				}
				dockControl.AreWeSelected = false;
				dockControl.Parent.Invalidate();
			}
			else
			{
				foreach(IComponent c in selected)
				{
					if(c==dockControl)
					{
						dockControl.AreWeSelected = true;
						dockControl.Parent.Invalidate();
						break;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				ISelectionService selection = (ISelectionService)GetService(typeof(ISelectionService));
				// A new delegate still removes the handler, because delegate equality compares
				// target and method.
				selection.SelectionChanged -= new EventHandler(OnSelectionChanged);
			}
			base.Dispose (disposing);
		}
	}
}
