/*
 * Wraps a Label, or the LinkLabel that AddLinkLabel passes in, and adds a text alignment setter to
 * the common control setters.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class LabelBuilder : ControlBuilder<LabelBuilder>
    {
        public LabelBuilder(Label label) : base(label)
        { }
        
        public LabelBuilder TextAlign(ContentAlignment value)
        {
            Label.TextAlign = value;
            return this;
        }

        protected Label Label
        {
            get { return (Label)Control; }
        }
    }
}
