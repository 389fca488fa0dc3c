using System.Windows.Forms;

namespace Deska.FluentWindows
{
	/// <summary>
	/// Provides access to common control's settings (such as size, location etc.) through fluent interface.
	/// </summary>
	public class CommonControlBuilder : ControlBuilder<CommonControlBuilder>
	{
		public CommonControlBuilder(Control control) : base(control) { }
	}
}
