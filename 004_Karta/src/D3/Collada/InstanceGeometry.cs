/*
 * Places a Geometry by reference, building the Url from its current Id. It can also carry a
 * BindMaterial, which starts null.
 */
namespace Karta.D3.Collada
{
    public class InstanceGeometry : Instance
    {
        private readonly Geometry geometry;
        private BindMaterial bindMaterial;

        public InstanceGeometry(Geometry geometry)
        {
            this.geometry = geometry;
        }

        /// <summary>
        /// A geometry with Id "terrain" yields "#terrain"; a null Id yields just "#".
        /// </summary>
        public override string Url
        {
            get { return "#" + geometry.Id; }
        }

        public Geometry Geometry
        {
            get { return geometry; }
        }

        public BindMaterial BindMaterial
        {
            get { return bindMaterial; }
            set { bindMaterial = value; }
        }
    }
}
