/*
 * A leaf menu entry that carries command text or script text to run. It can be marked as a switch
 * tied by name to a boolean user setting, and Silent asks for quiet command execution.
 */
namespace Deska.Texo.Menus
{
	public class MenuItem : MenuComponent
	{
		private readonly string commandText;

		private bool isSwitch;

		private string settingName;

		#region Constructors
		public MenuItem(string text, string commandText)
			: base(text)
		{
			this.commandText = commandText;
		}

		public MenuItem(string text)
			: base(text)
		{
		}
		#endregion

		#region Properties
		public string CommandText
		{
			get { return commandText; }
		}

		public bool IsSwitch
		{
			get { return isSwitch; }
			set { isSwitch = value; }
		}

		public string SettingName
		{
			get { return settingName; }
		}

		public string ScriptText { get; set; }

		public bool Silent { get; set; }
		#endregion

		#region Public Methods
		public MenuItem AsSwitch(string settingName)
		{
			isSwitch = true;
			this.settingName = settingName;
			return this;
		}

		/// <summary>
		/// Leaves have no children, so there is nothing to clear.
		/// </summary>
		public override void RemoveChildren()
		{
		}
		#endregion
	}
}
