namespace Karta.MapControlling
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Carries both mouse/touch and keyboard state for one input event, so handlers read whichever
	/// part applies; unset parts keep their default values.
	/// </summary>
	public class TouchScreenEventArgs : EventArgs
	{
		MouseButtons buttons;
		int clicks;

		///<summary>
		///Mouse wheel notches
		///</summary>
		int mouseWheelNotches;

		///<summary>
		///Keys that are currently pressed
		///</summary>
		Keys keys;

		///<summary>
		///Modifiers of the last key that has been pressed
		///</summary>
		Keys keyModifiers;

		///<summary>
		///Code of the last key that has been pressed
		///</summary>
		Keys keyCode;

		char keyPressedChar;

		MousePosition touchPoint;

		public MouseButtons Buttons
		{
			get { return this.buttons; }
			set { this.buttons = value; }
		}

		public int Clicks
		{
			get { return this.clicks; }
			set { this.clicks = value; }
		}

		/// <summary>
		/// True when the Control flag is in the modifiers of the last key pressed, not in the set
		/// of keys currently held.
		/// </summary>
		public bool IsControlPressed
		{
			get { return (this.keyModifiers & Keys.Control) != 0; }
		}

		public bool IsShiftPressed
		{
			get { return (this.keyModifiers & Keys.Shift) != 0; }
		}

		public Keys KeyCode
		{
			get { return this.keyCode; }
			set { this.keyCode = value; }
		}

		public Keys KeyModifiers
		{
			get { return this.keyModifiers; }
			set { this.keyModifiers = value; }
		}

		public Keys Keys
		{
			get { return this.keys; }
			set { this.keys = value; }
		}

		public char KeyPressedChar
		{
			get { return this.keyPressedChar; }
			set { this.keyPressedChar = value; }
		}

		/// <summary>
		/// Whole wheel notches, not raw wheel delta units; a negative value comes from a turn in
		/// the opposite direction.
		/// </summary>
		public int MouseWheelNotches
		{
			get { return this.mouseWheelNotches; }

			set { this.mouseWheelNotches = value; }
		}

		public MousePosition TouchPoint
		{
			get { return this.touchPoint; }
			set { this.touchPoint = value; }
		}
	}
}
