/*
 * Root of a document model that owns the asset metadata and five libraries. Each library is
 * created empty at construction, so none is ever null.
 */
namespace Karta.D3.Collada
{
    public class ColladaDefinition : IColladaAsset
    {
        private readonly Asset asset;
        /// <summary>
        /// Null until SetScene is called; no other member assigns it.
        /// </summary>
        private VisualScene scene;
        private LibraryEffects libraryEffects = new LibraryEffects();
        private LibraryGeometries libraryGeometries = new LibraryGeometries();
        private LibraryImages libraryImages = new LibraryImages();
        private LibraryMaterials libraryMaterials = new LibraryMaterials();
        private LibraryVisualScenes libraryVisualScenes = new LibraryVisualScenes();

        public ColladaDefinition(Asset asset)
        {
            this.asset = asset;
        }

        public Asset Asset
        {
            get { return asset; }
        }

        public VisualScene Scene
        {
            get { return scene; }
        }

        public LibraryEffects LibraryEffects
        {
            get { return libraryEffects; }
        }

        public LibraryGeometries LibraryGeometries
        {
            get { return libraryGeometries; }
        }

        public LibraryImages LibraryImages
        {
            get { return libraryImages; }
        }

        public LibraryMaterials LibraryMaterials
        {
            get { return libraryMaterials; }
        }

        public LibraryVisualScenes LibraryVisualScenes
        {
            get
            {
                return libraryVisualScenes;
            }
        }

        /// <summary>
        /// Adds the scene to the visual scenes library, then makes it the active one. Calling this
        /// twice with scenes A and B leaves both in the library while Scene returns B. Passing the
        /// same scene twice lists it twice.
        /// </summary>
        public void SetScene(VisualScene scene)
        {
            libraryVisualScenes.Add(scene);
            this.scene = scene;
        }
    }
}
