/*
 * Defines the delegates and argument types for two XPItemBase events: a state change and a mouse
 * hit. StateChangeEventArgs pairs the kind of state that changed with its new value, and both of
 * its fields are fixed once it is built. MouseHitEventArgs carries the mouse event and its
 * hit-test result, plus an IsHandled flag that handlers can change.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace UIComponents {
	#region Event Helpers
	/// <summary>
	/// Handler for XPItemBase.StateChange.
	/// </summary>
	public delegate void StateChangeEventHandler (object sender, StateChangeEventArgs e);

	/// <summary>
	/// Handler for XPItemBase.MouseHit.
	/// </summary>
	public delegate void MouseHitEventHandler (object sender, MouseHitEventArgs e);

	public class StateChangeEventArgs : EventArgs {
		private readonly XPItemBase.StateChangeType stateChangeType;
		/// <summary>
		/// The new value of the state named by StateChangeType; for example, Activation with true
		/// makes the group treat the sender as its active item.
		/// </summary>
		private readonly bool state;

		public StateChangeEventArgs (XPItemBase.StateChangeType stateChangeType, bool state) {
			this.stateChangeType = stateChangeType;
			this.state = state;
		}

		public XPItemBase.StateChangeType StateChangeType {
			get { return this.stateChangeType; }
		}

		public bool State {
			get {return this.state;}
		}
	}
	
	public class MouseHitEventArgs : EventArgs {
		private readonly MouseEventArgs mouseEventArgs;
		private readonly XPItemBase.HitTestType hitTestType;
		/// <summary>
		/// Starts false and is the only value in these arguments that can change after
		/// construction.
		/// </summary>
		private bool isHandled = false;

		public MouseHitEventArgs (MouseEventArgs mouseEventArgs, XPItemBase.HitTestType hitTestType) {
			this.hitTestType = hitTestType;
			this.mouseEventArgs = mouseEventArgs;
		}

		public MouseEventArgs MouseEventArgs {
			get { return this.mouseEventArgs; }
		}

		public XPItemBase.HitTestType HitTestType {
			get { return this.hitTestType; }
		}

		public bool IsHandled {
			get { return this.isHandled; }
			set { this.isHandled = value; }
		}
	}
	#endregion
}
