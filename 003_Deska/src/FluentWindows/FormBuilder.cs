/*
 * Builds the top-level form. Child controls are added through the base container, and once a menu
 * strip exists, it is sent to the back after each addition.
 */
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class FormBuilder : ContainerControlBuilder
    {
        /// <summary>
        /// Kept from AddMenuStrip so that later additions can move the strip.
        /// </summary>
        private MenuStripBuilder menuStripBuilder;

        public FormBuilder(Form form)
            : base(form)
        { }

        public FormBuilder(Form form, string formId)
            : base(form)
        {
            form.Name = ConstructControlId<Form>(formId);
        }

        public override Form OwnerForm { get { return Form; } }

        /// <summary>
        /// WinForms docks controls from the back of the z-order first. Sending the strip back
        /// therefore keeps it at the outer edge, ahead of docked controls added later.
        /// </summary>
        public override void AddChildControl(Control controlToAdd)
        {
            base.AddChildControl(controlToAdd);
            if (menuStripBuilder != null)
            {
                menuStripBuilder.MenuStrip.SendToBack();
            }
        }

        public override MenuStripBuilder AddMenuStrip(string menuStripId)
        {
            menuStripBuilder = base.AddMenuStrip(menuStripId);
            return menuStripBuilder;
        }

        public StatusStripBuilder AddStatusStrip()
        {
            var statusStrip = new StatusStrip();
            var builder = new StatusStripBuilder(statusStrip);
            Add(builder);
            return builder;
        }

        public FormBuilder OnClosing(System.ComponentModel.CancelEventHandler handler)
        {
            // The lambda forwards the form's Closing event, which the handler can still cancel
            // through its arguments.
            Form.Closing += (sender, args) => handler(sender, args);
            return this;
        }

        protected Form Form
        {
            get { return (Form)Control; }
        }
    }
}
