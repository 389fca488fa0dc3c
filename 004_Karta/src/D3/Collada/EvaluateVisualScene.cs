/*
 * Groups render passes under an optional name. The constructor puts its one Render into the list
 * first, and further passes are appended through the exposed List itself.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public class EvaluateVisualScene
    {
        private string name;
        private List<Render> renders = new List<Render>();

        public EvaluateVisualScene(Render render)
        {
            renders.Add(render);
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<Render> Renders
        {
            get { return renders; }
        }
    }
}
