using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;

namespace UIComponents {
	/// <summary>
	/// Summary description for XPItemGroup.
	/// </summary>
	public class XPItemGroup : System.Windows.Forms.Panel, ISupportInitialize {
		public const int DefaultSpacing = 8;
		
		public static readonly GradientColor DefaultPanelGradient = new GradientColor(Color.FromArgb(212, 208, 200), Color.FromArgb(212, 208, 200));

		public static readonly System.Drawing.Size DefaultBorderMargin = new System.Drawing.Size(DefaultSpacing, DefaultSpacing);

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The margin area on each of the sides of the group (except scrollbar)
		/// </summary>
		private System.Drawing.Size borderMargin = DefaultBorderMargin;
		/// <summary>
		/// The spacing between the panels (items within the group)
		/// </summary>
		private int panelSpacing = DefaultSpacing;
		private bool isInitializingComponent;
		private GradientColor panelGradient = DefaultPanelGradient;
		private ArrayList panels = new ArrayList();
		private XPItemBase activeLogin;
		private int animationRate = 15;
		private bool autoCenter = true;
		private bool updatingPanels;
		private Hashtable opacityTargets = new Hashtable();
		private bool doingOpacityAnimation;

		/// <summary>
		/// Creates an empty group that scrolls the tiles that do not fit.
		/// </summary>
		public XPItemGroup() {
			InitializeComponent();
			AutoScroll = true;
		}

		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region Change Notification Handlers

		/// <summary>
		/// Override for notification of property changes.
		/// <bf>NOTE:</bf> Alway call this so that base classes can update properties when neccesary.
		/// </summary>
		/// <param name="property"></param>
		protected virtual void OnPropertyChange(XPItemGroupProperties property) {
			switch(property) {
				case XPItemGroupProperties.BorderMarginProperty:
				case XPItemGroupProperties.PanelSpacingProperty:
				case XPItemGroupProperties.AutoCenterProperty:
					UpdatePanels();
					break;
				case XPItemGroupProperties.PanelGradientProperty:
					break;
			}
			this.Invalidate();
		}

		/// <summary>
		/// Does the group's client rect contain the mouse position?
		/// </summary>
		/// <returns></returns>
		private bool ContainsMouse() {
			Point pt = System.Windows.Forms.Control.MousePosition;
			pt = PointToClient(pt);
			return ClientRectangle.Contains(pt);
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Update the position/size of a panel
		/// </summary>
		/// <param name="panel"></param>
		/// <param name="lastBottom"></param>
		private void UpdatePanel(Control panel, int lastBottom) {
			if (panel.Left != BorderMargin.Width) {
				panel.Left = BorderMargin.Width;
			}

			// A lastBottom of zero means no panel has been placed yet, so the first panel sits one
			// border margin from the top; later panels sit one PanelSpacing below the previous
			// bottom.
			if (lastBottom != 0) {
				if (panel.Top != lastBottom + PanelSpacing) {
					panel.Top = lastBottom + PanelSpacing;
				}
			}
			else if (panel.Top != lastBottom + BorderMargin.Height) {
				panel.Top = lastBottom + BorderMargin.Height;
			}

			// Width fills the client area less both side margins and, when the vertical scrollbar
			// shows, its width. Example: Width 300, margin 8, scrollbar 17 gives 300 - 16 - 17 =
			// 267.
			if (panel.Width != this.Width - (BorderMargin.Width << 1) - (VScroll ? SystemInformation.VerticalScrollBarWidth : 0)) {
				panel.Width = this.Width - (BorderMargin.Width << 1) - (VScroll ? SystemInformation.VerticalScrollBarWidth : 0);
			}
		}

		/// <summary>
		/// Update the postion/sizes of all the panels
		/// </summary>
		private void UpdatePanels() {
			int lastBottom = 0;

			// Re-entry guard: setting Top or Width on a child can raise layout and size events
			// that call back in here while the loop is running.
			if (isInitializingComponent || updatingPanels) {
				return;
			}

			updatingPanels = true;
			// Centring is only done when scrolled to the top; scrolled content keeps a top-aligned
			// layout.
			if (this.AutoScrollPosition.Y == 0 && AutoCenter) {
				int totalHeight = 0;
				int i;

				for (i = 0; i < panels.Count; i++) {
					Control panel = (Control) panels[i];
					if (!panel.Visible) {
						continue;
					}
					totalHeight += panel.Height + PanelSpacing;
				}

				// Heights and spacing count only visible panels. Example: three visible panels of
				// 60, spacing 8, margin 8 gives 180 + 16 + 16 = 212; in a 300-high group (300 -
				// 212) / 2 = 44 is left above the top margin, so the first panel starts at 52.
				totalHeight += (BorderMargin.Height << 1) - PanelSpacing;

				// When the content is taller than the group, lastBottom stays 0 and the panels
				// stack from the top margin so they can scroll.
				if (totalHeight <= Height) {
					lastBottom = (Height - totalHeight) >> 1;
				}
			}

			for (int i = 0; i < panels.Count; i ++) {
				Control panel = (Control) panels[i];
				if (!panel.Visible) {
					continue;
				}
				UpdatePanel(panel, lastBottom);
				lastBottom = panel.Top + panel.Height;
			}
			updatingPanels = false;
		}

		/// <summary>
		/// Update the position/size of a panels after a certain panel
		/// </summary>
		private void UpdatePanelsAfter(Control panel) {
			if (isInitializingComponent || updatingPanels) {
				return;
			}

			// A hidden starting panel gives no bottom edge to lay out from, so the whole group is
			// laid out again instead.
			if (!panel.Visible) {
				UpdatePanels();
				return;
			}

			updatingPanels = true;
			int lastBottom = panel.Top + panel.Height;
			int idx = panels.IndexOf(panel) + 1;

			for (int i = idx; i < panels.Count; i ++) {
				Control panelLater = (Control) panels[i];
				if (!panelLater.Visible) {
					continue;
				}
				UpdatePanel(panelLater, lastBottom);
				lastBottom = panelLater.Top + panelLater.Height;
			}
			updatingPanels = false;
		}

		/// <summary>
		/// Do the opacity animations asynchronously (so that we will not block the thread)
		/// </summary>
		private void DoOpacityAnimation() {
			// DoEvents below can deliver mouse and state events that call back into this method;
			// the flag keeps a single animation loop running.
			if (doingOpacityAnimation) {
				return;
			}
			doingOpacityAnimation = true;
			int numberAnimating;
			do {
				numberAnimating = 0;

				// Pumping messages keeps the UI responsive during the loop, but lets panels be
				// added or removed mid-iteration, which the catch below tolerates.
				Application.DoEvents();

				try {
					foreach (Control panel in this.panels) {
						if (!(panel is XPItemBase) || !panel.Enabled || !panel.Visible) {
							continue;
						}

						XPItemBase item = (XPItemBase) panel;
						float targetOpacity;
						if (opacityTargets.ContainsKey(item)) {
							targetOpacity = (float) opacityTargets[item];
						}
						else {
							targetOpacity = 1.0f;
						}
						// A rate of zero or less jumps straight to the target opacity and ends the
						// loop after one pass.
						if (animationRate > 0) {
							if (item.Opacity > targetOpacity) {
								// Each step moves opacity by 0.05, clamped at the target, so going
								// from 0.40 to 1.0 takes 12 steps, about 180 ms at the default 15
								// ms rate.
								item.Opacity = Math.Max(targetOpacity, item.Opacity - 0.05f);
								if (item.Opacity != targetOpacity) {
									numberAnimating ++;
								}
							}
							else if (item.Opacity < targetOpacity) {						
								item.Opacity = Math.Min(targetOpacity, item.Opacity + 0.05f);
								if (item.Opacity != targetOpacity) {
									numberAnimating ++;
								}
							}
						}
						else {
							item.Opacity = targetOpacity;
						}
					}
				}
				catch {
					// Since we are doing this asynchronous, we run a risk of an exception being
					// throw from changing state of a child while we are animating (for example,
					// the window being destroyed).
				}

				if (numberAnimating > 0) {
					Application.DoEvents();
					Thread.Sleep(animationRate);
				}
			}
			while (numberAnimating > 0);
			doingOpacityAnimation = false;
		}

		/// <summary>
		/// Set the target opacity
		/// </summary>
		/// <param name="xpLoginUser"></param>
		/// <param name="targetOpacity"></param>
		private void SetOpacity(XPItemBase xpLoginUser, float targetOpacity) {
			// Only the target is recorded; the running loop, or the new one started here, moves
			// the item toward it.
			this.opacityTargets[xpLoginUser] = targetOpacity;
			DoOpacityAnimation();
		}

		/// <summary>
		/// Set the opacity *immediately* on all the controls.
		/// </summary>
		/// <param name="opacity"></param>
		private void SetOpacityDirectAll(float opacity, System.Windows.Forms.Control excludeControl) {
			foreach (System.Windows.Forms.Control ctl in panels) {
				if (ctl is XPItemBase && excludeControl != ctl) {
					((XPItemBase)ctl).Opacity = opacity;
				}
			}
		}

		/// <summary>
		/// Set the Target Opacity on all the controls.
		/// </summary>
		/// <param name="opacity"></param>
		private void SetOpacityAll(float targetOpacity, System.Windows.Forms.Control excludeControl) {
			foreach (System.Windows.Forms.Control ctl in panels) {
				if (ctl is XPItemBase && ctl != excludeControl) {
					// The active login always keeps full opacity whatever level the others are
					// faded to.
					if (ctl != activeLogin) {
						opacityTargets[ctl] = targetOpacity;
					}
					else {
						opacityTargets[ctl] = 1.0f;
					}
				}
			}
			DoOpacityAnimation();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Automatically center inner items
		/// </summary>
		[Category("Behavior"), Description("True to center items within the group"), DefaultValue(true)]
		public bool AutoCenter {
			get { return this.autoCenter; }
			set {
				if (this.autoCenter != value) {
					this.autoCenter = value;
					OnPropertyChange(XPItemGroupProperties.AutoCenterProperty);
				}
			}
		}

		[Category("Appearance"), Description("X/Y margins for XPItemBases in the XPItemGroup")]
		public System.Drawing.Size BorderMargin {
			get { return this.borderMargin; }
			set {
				if (!this.borderMargin.Equals(value)) {
					this.borderMargin = value;
					OnPropertyChange(XPItemGroupProperties.BorderMarginProperty);
				}
			}
		}

		protected bool ShouldSerializeBorderMargin() {
			return (borderMargin != DefaultBorderMargin);
		}

		protected void ResetBorderMargin() {
			this.BorderMargin = DefaultBorderMargin;
		}


		[Category("Appearance"), Description("Y spacing between XPItemBases in the XPItemGroup"), DefaultValue(DefaultSpacing)]
		public int PanelSpacing {
			get { return this.panelSpacing; }
			set {
				if (this.panelSpacing != value) {
					this.panelSpacing = value;
					OnPropertyChange(XPItemGroupProperties.PanelSpacingProperty);
				}
			}
		}

		[Category("Appearance"), Description("Gradient color for the background of the XPItemGroup")]
		public GradientColor PanelGradient {
			get { return this.panelGradient; }
			set {
				if (!this.panelGradient.Equals(value)) {
					this.panelGradient = value;
					OnPropertyChange(XPItemGroupProperties.PanelGradientProperty);
				}
			}
		}

		protected bool ShouldSerializePanelGradient() {
			return (panelGradient != DefaultPanelGradient);
		}

		protected void ResetPanelGradient() {
			this.PanelGradient = DefaultPanelGradient;
		}

		/// <summary>
		/// Animation rate in milliseconds
		/// </summary>
		[Category("Behavior"), Description("Rate (in ms) for opacity animation, or 0 for none"), DefaultValue(15)]
		public int AnimationRate {
			get { return this.animationRate; }
			set {
				if (this.animationRate != value) {
					this.animationRate = value;
					OnPropertyChange(XPItemGroupProperties.AnimationRateProperty);
				}
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override bool AutoScroll {
			get {
				return base.AutoScroll;
			}
			set {
				// Turning AutoScroll off is ignored so the group can always scroll tiles that do
				// not fit.
				if (value) {
					base.AutoScroll = value;
				}
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Override for notification that a mouse has been pressed.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
			base.OnMouseDown(e);

			if (activeLogin != null) {
				activeLogin.CancelActivation();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public override Color BackColor {
			get {
				return base.BackColor;
			}
			set {
				// Only Transparent is accepted; any other background colour is ignored because the
				// gradient paints the background.
				if (value == Color.Transparent) {
					base.BackColor = value;
				}
			}
		}

		/// <summary>
		/// Notification for the mouse entering the window.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			SetOpacityAll (0.40f, activeLogin);
		}

		/// <summary>
		/// Notification for the mouse leaving the window.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			// MouseLeave also fires when the pointer moves onto a child tile, so the group only
			// restores opacity when the pointer is really outside its client area.
			if (!ContainsMouse()) {
				if (activeLogin != null) {
					activeLogin.AutoCancelActivation();
				}
				else {
					SetOpacityAll(1.0f, null);
				}
			}
		}

		/// <summary>
		/// Notification when a control has been added to the group
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded (e);
			e.Control.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
			// During designer initialisation children arrive in reverse order, so inserting at the
			// front restores the visual order; layout waits until initialisation ends.
			if (isInitializingComponent) {
				panels.Insert(0, e.Control);
			}
			else {
				panels.Add(e.Control);
				UpdatePanels();
			}

			if (e.Control is XPItemBase) {
				XPItemBase item = e.Control as XPItemBase;
				// New items start at full opacity so the animation loop leaves them unchanged
				// until a fade is requested.
				opacityTargets[item] = 1.0f;
				item.StateChange += new StateChangeEventHandler(xpLoginUser_StateChange);
			}

			e.Control.VisibleChanged += new EventHandler(Control_VisibleChanged);
		}

		/// <summary>
		/// Notification when a control has been removed from the group
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnControlRemoved(ControlEventArgs e) {
			base.OnControlRemoved(e);
		
			panels.Remove(e.Control);
			if (e.Control is XPItemBase) {
				XPItemBase item = e.Control as XPItemBase;
				opacityTargets.Remove(item);
				if (activeLogin == item) {
					activeLogin = null;
				}
				// Removing a new delegate instance works because delegate equality compares target
				// and method.
				item.StateChange -= new StateChangeEventHandler(xpLoginUser_StateChange);
			}

			e.Control.VisibleChanged -= new EventHandler(Control_VisibleChanged);

			UpdatePanels();
		}

		/// <summary>
		/// Paint the background of the control.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent) {
			base.OnPaintBackground (pevent);
			// The gradient spans the whole client rectangle while only the clip area is filled, so
			// partial repaints stay aligned with the full gradient.
			using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, panelGradient.Start, panelGradient.End, LinearGradientMode.Horizontal)) {
				pevent.Graphics.FillRectangle(brush, pevent.ClipRectangle);
			}
		}

		/// <summary>
		/// Notification for when the window size has changed.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			UpdatePanels();
		}

		/// <summary>
		/// Notification for a state change in a child control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void xpLoginUser_StateChange(object sender, StateChangeEventArgs e) {
			XPItemBase xpLoginUser = (XPItemBase) sender;
			switch(e.StateChangeType) {
				case XPItemBase.StateChangeType.Activation:
					if (e.State) {
						// Re-activation by the already active item is ignored, which avoids
						// cancelling and re-fading it.
						if (activeLogin == sender) {
							return;
						}
						if (activeLogin != null) {
							activeLogin.CancelActivation();
						}

						// The new active item is scrolled into view, keeping one PanelSpacing gap
						// above it. Its content position is its Top less the (negative) scroll
						// position.
						if ((activeLogin = sender as XPItemBase) != null) {
							if (activeLogin.Top < 0) {
								this.AutoScrollPosition = new Point (this.AutoScrollPosition.X, Math.Max (0, activeLogin.Top - this.AutoScrollPosition.Y - PanelSpacing));
							}
							else if (activeLogin.Bottom > this.Height) {
								this.AutoScrollPosition = new Point(this.AutoScrollPosition.X, activeLogin.Top - this.AutoScrollPosition.Y - PanelSpacing);
							}
						}
						opacityTargets[activeLogin] = 1.0f;
						SetOpacityAll(0.40f, activeLogin);
					}
					else {
						if (activeLogin == sender) {
							activeLogin = null;
						}
					}
					break;
				case XPItemBase.StateChangeType.Highlight:
					if (e.State) {
						opacityTargets[xpLoginUser] = 1.0f;
						SetOpacityAll(0.40f, xpLoginUser);
					}
					else {
						// An item losing highlight fades again if another login is active or the
						// pointer is still over the group; full opacity is restored for all only
						// when nothing is active and the pointer has left.
						if ((activeLogin != null && sender != activeLogin) || ContainsMouse()) {
							SetOpacity (xpLoginUser, 0.40f);
						}
						else if (activeLogin == null) {
							SetOpacityAll(1, null);
						}
					}
					break;
				case XPItemBase.StateChangeType.Enabled:
					if (!e.State) {
						xpLoginUser.Opacity = 0.40f;
					}
					else {
						DoOpacityAnimation();
					}
					break;
			}
		}

		/// <summary>
		/// Event handler for a child's VisibleChanged notification.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Control_VisibleChanged(object sender, EventArgs e) {
			// For some reason, we get the mouse in a weird position after manipulating the 
			// visibility of children. Reset it to (0,0), which is top-left of the control.
			this.AutoScrollPosition = new Point(0, 0);
			UpdatePanels();
		}

		#endregion

		public enum XPItemGroupProperties {
			BorderMarginProperty,
			PanelSpacingProperty,
			PanelGradientProperty,
			AnimationRateProperty,
			AutoCenterProperty,
		}

		#region ISupportInitialize Members
		public void BeginInit() {
			isInitializingComponent = true;
		}

		public void EndInit() {
			// Layout is not redone here; it waits for the next size, visibility or control change.
			isInitializingComponent = false;
		}
		#endregion

	}
}
