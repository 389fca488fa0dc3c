using System.Windows.Forms;
using Valtenor.Common.Events;
using Deska.EventHandling;
using Deska.Texo;
using Deska.Texo.WinForms;
using Karta.Events;

namespace Karta.WinForms
{
    /// <summary>
    /// The docking half of the map display: it builds itself into the content panel of its
    /// container (a tab of the "Main" panel) and listens to map and GUI events.
    /// </summary>
    public partial class MapDisplayControl : IListener<MapEvent>, IListener<GenericGuiEvent>
    {
        private int? viewX;
        private int? viewY;
        private int? viewWidth;
        private int? viewHeight;

        /// <summary>
        /// Prepares the content panel titled <see cref="TabTitle"/> and fills it with this
        /// control. A MoveView made before the container was known is replayed here.
        /// </summary>
        public void Build(IDockablePanel container)
        {
            containerPanel = container;
            container.WhenClosed(CloseView);
            ITexoPanel panel = container.PrepareContentPanel(this, TabTitle, false);
            Dock = DockStyle.Fill;
            panel.AddElement(new WinFormsCustomControl(this, true));
            if (viewX.HasValue)
            {
                MoveView(viewX.Value, viewY.Value, viewWidth.Value, viewHeight.Value);
            }
        }

        /// <summary>
        /// Moves the container; before Build the values are held until there is one.
        /// </summary>
        public void MoveView(int x, int y, int width, int height)
        {
            if (containerPanel != null)
            {
                containerPanel.Move(x, y, width, height);
            }
            else
            {
                viewX = x;
                viewY = y;
                viewWidth = width;
                viewHeight = height;
            }
        }
    }
}
