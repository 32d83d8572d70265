using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace UIComponents {
	/// <summary>
	/// Summary description for XPItemButton.
	/// </summary>
	public class XPItemButton : UIComponents.XPItemBase {
		private System.ComponentModel.Container components = null;
		private bool isPressed = false;

		public XPItemButton() {
			InitializeComponent();
			// Click is raised by OnMouseUp alone, after a press on this button, not a second time
			// by the standard click.
			SetStyle(ControlStyles.StandardClick, false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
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
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public bool AutoActivate {
			get { return base.AutoActivate; }
			// Only false is accepted: a button never auto-activates or auto-cancels, though it can
			// be switched off.
			set { if (!value) {base.AutoActivate = value;} }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public bool AutoCancel {
			get { return base.AutoCancel; }
			set { if (!value) {base.AutoCancel = value;} }
		}


		protected virtual bool IsPressed {
			get{return this.isPressed; }
			set{
				if (this.isPressed != value) {
					this.isPressed = value;
					OnPropertyChange(XPItemBasePropertyType.CustomProperty);
				}
			}
		}


		/// <summary>
		/// Activation notification.
		/// </summary>
		protected override void OnActivation() {
		}

		/// <summary>
		/// Activation cancellation notification.
		/// </summary>
		protected override void OnCancelActivation() {
		}

		/// <summary>
		/// Activation completion notification.
		/// </summary>
		protected override void OnCompleteActivation() {
		}
		
		/// <summary>
		/// Mouse button up notification.
		/// <bf>NOTE:</bf> Base class should always be called.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) {
			base.OnMouseUp(e);
			// The click is raised only when a press began on this item, so releasing over it after
			// pressing elsewhere does nothing.
			if (IsPressed) {
				IsPressed = false;
				this.OnClick(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Mouse button was pressed while we were hit-tested as custom
		/// <bf>NOTE:</bf> Base class should always be called
		/// </summary>
		/// <param name="mouseEventArgs"></param>
		/// <param name="hitTestType"></param>
		protected override void OnMouseHit (System.Windows.Forms.MouseEventArgs mouseEventArgs, XPItemBase.HitTestType hitTestType) {
			// Assume that we are always hit tested as Custom, therefore we are interested this mouse down
			IsPressed = true;
		}

		/// <summary>
		/// We are manifesting our own active background (the IsPressed property)
		/// </summary>
		protected override bool ShouldRenderActiveBackground {
			get{
				// The active background is drawn only while the mouse button is held, so pressing
				// gives the visual feedback.
				return IsPressed;
			}
		}
	}
}
