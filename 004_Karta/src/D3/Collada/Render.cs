/*
 * One render pass tied to a camera node, fixed at construction, with a layer-name list that starts
 * empty and accepts duplicates.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Render
    {
        private SceneNode cameraNode;
        private List<string> layers = new List<string>();

        public Render(SceneNode cameraNode)
        {
            this.cameraNode = cameraNode;
        }

        public SceneNode CameraNode
        {
            get { return cameraNode; }
        }

        public IList<string> Layers
        {
            get { return layers; }
        }
    }
}
