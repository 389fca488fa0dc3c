/*
 * Turns a World's terrain into a COLLADA document and writes it, with the terrain texture, into an
 * output directory. Export stores the world and directory in fields and then calls
 * PrepareAssetInfo, which creates colladaDef before anything else uses it. ExportTerrain then
 * fills the image, effect, material and geometry libraries and adds one node to the scene.
 * GenerateColladaFile serializes the finished definition into a .dae file. Because per-export
 * state lives in instance fields, calls to Export on one instance must not overlap.
 */
using Valtenor.Common;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Tasks;
using Karta.D3.Collada.ColladaXml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Karta.D3.Collada
{
    /// <summary>
    /// Each Export call rebuilds colladaDef and scene from scratch, so one instance can run several
    /// exports one after another.
    /// </summary>
    public class WorldToColladaExporter : IWorldToColladaExporter
    {
        /// <summary>
        /// The file system.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// The application info instance.
        /// </summary>
        private readonly IApplicationInfo applicationInfo;

        /// <summary>
        /// COLLADA file instance.
        /// </summary>
        private ColladaDefinition colladaDef;

        /// <summary>
        /// The directory where the files are to be exported.
        /// </summary>
        private string outputDir;

        /// <summary>
        /// The visual scene.
        /// </summary>
        private VisualScene scene;

        /// <summary>
        /// The world.
        /// </summary>
        private World world;

        public WorldToColladaExporter(IFileSystem fileSystem, IApplicationInfo applicationInfo)
        {
            this.fileSystem = fileSystem;
            this.applicationInfo = applicationInfo;
        }

        /// <summary>
        /// Returns the full paths of the produced files: the .dae file first, then the texture
        /// image.
        /// </summary>
        public IList<string> Export(ITaskExecutionContext context, World world, string outputDir)
        {
            this.world = world;
            this.outputDir = outputDir;

            context.Write("Exporting COLLADA files into directory '{0}'...", outputDir);

            // Create asset info.
            this.PrepareAssetInfo();

            // Then add the scene, containing the terrain and layer objects.
            this.scene = new VisualScene(world.Id + "Scene");
            // ExportTerrain appends the terrain node to this.scene, so the scene has to be created
            // before that call.
            this.colladaDef.SetScene(this.scene);

            // Process the terrain.
            string terrainDegFile = this.ExportTerrain(context);

            // Generate XML file from the COLLADA structure.
            IList<string> resList = this.GenerateColladaFile(context);
            // The texture path is appended after the .dae path, so the image is always the last
            // entry.
            resList.Add(terrainDegFile);
            return resList;
        }

        /// <summary>
        /// Create asset information.
        /// </summary>
        private void PrepareAssetInfo()
        {
            // Created and modified stamps each read the clock separately, so they can differ
            // slightly.
            Asset asset = new Asset(DateTime.Now, DateTime.Now);
            // Z_UP tells COLLADA readers that the third coordinate of each position points up.
            asset.UpAxis = "Z_UP";
            asset.Title = this.world.Title;
            asset.Subject = this.world.Description;
            // Two contributors are recorded: the first names only an authoring tool, the second an
            // author and a tool string that embeds this application's version.
            AssetContributor contributor = new AssetContributor();
            contributor.AuthoringTool = string.Format(CultureInfo.InvariantCulture, "Google SketchUp 6.0.515");
            asset.Contributors.Add(contributor);
            contributor = new AssetContributor();
            contributor.Author = "Sample Author";
            contributor.AuthoringTool = string.Format(CultureInfo.InvariantCulture, "Maperitive v{0} (http://www.map-renderer.example)", this.applicationInfo.AppVersionString);
            asset.Contributors.Add(contributor);
            // colladaDef exists only from here on, so every later step that adds to its libraries
            // depends on this method having run first.
            this.colladaDef = new ColladaDefinition(asset);
        }

        /// <summary>
        /// Process the terrain.
        /// </summary>
        /// <param name="context">The task context.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private string ExportTerrain(ITaskExecutionContext context)
        {
            // export image
            string terrainDestFile;
            // The bitmap's file is moved, not copied, into the images subfolder; the returned
            // relative URI is what the image element refers to, so the .dae file and the images
            // folder must stay together.
            Uri textureUri = this.ExportImage(this.world.TerrainTextureBitmap.FileName, "TerrainTexture.png", out terrainDestFile);

            // A single image will do for the terrain.
            ColladaImage image = new ColladaImage("TerrainImage", new ColladaImageSourceInitFrom(textureUri));
            colladaDef.LibraryImages.Add(image);

            // Wrap it in the effect components.
            TechniqueFX firstTechnique = new TechniqueFX("COMMON");
            EffectProfileCommon effectProfile = new EffectProfileCommon(firstTechnique);
            ParameterTypeSurface parameterSurface = new ParameterTypeSurface(SurfaceType.S_2D);
            parameterSurface.SurfaceInit = new SurfaceInitFrom(image);
            NewParam effectSurfaceParam = new NewParam("TerrainTextureEffectSurface", parameterSurface);
            effectProfile.NewParams.Add(effectSurfaceParam);
            ParameterTypeSampler2D parameterSampler = new ParameterTypeSampler2D(effectSurfaceParam);
            NewParam effectSamplerParam = new NewParam("TerrainTextureEffectSampler", parameterSampler);
            effectProfile.NewParams.Add(effectSamplerParam);
            PhongShader phongShader = new PhongShader();
            phongShader.Emission = new ColorShaderColorAttribute(0, 0, 0, 1);
            phongShader.Ambient = new ColorShaderColorAttribute(0, 0, 0, 1);
            // UVSET0 is the texture coordinate set name that the material binding below maps to
            // the TEXCOORD input, which links shader sampling to the mesh UVs.
            phongShader.Diffuse = new TextureShaderColorAttribute(effectSamplerParam, "UVSET0");
            phongShader.Specular = new ColorShaderColorAttribute(0.33f, 0.33f, 0.33f, 1);
            phongShader.Shininess = new FloatShaderScalarAttribute(20f);
            phongShader.Reflectivity = new FloatShaderScalarAttribute(0.1f);
            phongShader.Transparent = new ColorShaderColorAttribute(1, 1, 1, 1);
            phongShader.Transparency = new FloatShaderScalarAttribute(0f);
            firstTechnique.Shaders.Add(phongShader);
            Effect effect = new Effect("TerrainTextureEffect", effectProfile);
            colladaDef.LibraryEffects.Add(effect);

            // Create material.
            InstanceEffect effectInstance = new InstanceEffect(effect);
            // The string TerrainMaterial is used as the material id, the triangles' material
            // symbol and the InstanceMaterial symbol; they must stay identical for the material to
            // bind to the triangles.
            Material material = new Material("TerrainMaterial", effectInstance);
            colladaDef.LibraryMaterials.Add(material);

            // Create geometry.
            DataSource positionSource = this.CreateTerrainGeometryPositionCoordsSource();
            // Positions reach the triangles through this vertices element, not through the
            // position source directly.
            MeshVertices meshVertices = new MeshVertices("TerrainGeometryPositionVertices", new UnsharedInput("POSITION", positionSource));

            DataSource textureSource = this.CreateTerrainGeometryUVCoordsSource();

            // Each triangle has three indices, so 100 triangles need a 300-entry index array.
            Triangles triangles = new Triangles(this.world.TerrainGeometry.Triangles.TrianglesCount, this.world.TerrainGeometry.Triangles.TrianglesCount * 3);
            triangles.MaterialSymbol = "TerrainMaterial";
            // VERTEX and TEXCOORD share offset 0, so each index picks a position and a UV with the
            // same number; positions and texture coordinates must therefore be listed in the same
            // vertex order.
            triangles.Inputs.Add(new SharedInput("VERTEX", meshVertices, 0));

            triangles.Inputs.Add(new SharedInput("TEXCOORD", textureSource, 0));
            int indexPos = 0;
            // Copies the terrain's index array value by value into the preallocated Indices array.
            for (int i = 0; i < this.world.TerrainGeometry.Triangles.IndexArray.Length; i++)
            {
                triangles.Indices[indexPos++] = this.world.TerrainGeometry.Triangles.IndexArray[i];
            }

            Mesh mesh = new Mesh(meshVertices);
            // Both sources that the inputs refer to are also listed in the mesh.
            mesh.Sources.Add(positionSource);
            mesh.Sources.Add(textureSource);
            mesh.Primitives.Add(triangles);
            Geometry geometry = new Geometry("TerrainGeometry", mesh);
            this.colladaDef.LibraryGeometries.Add(geometry);

            // Instantiate the geometry
            SceneNode node = new SceneNode();
            InstanceGeometry instanceGeometry = new InstanceGeometry(geometry);
            // Binds the material symbol to the material and maps the shader's UVSET0 set to the
            // TEXCOORD input, set 0.
            TechniqueCommon techniqueCommon = new TechniqueCommon(new InstanceMaterial("TerrainMaterial", material)
            {
                BindVertexInputs = { new BindVertexInput("UVSET0", "TEXCOORD", 0) }
            });
            instanceGeometry.BindMaterial = new BindMaterial(techniqueCommon);
            node.Geometries.Add(instanceGeometry);
            // The terrain node is added at the top level of the scene.
            this.scene.Nodes.Add(node);

            return terrainDestFile;
        }

        private Uri ExportImage(string originalImagePath, string targetFileName, out string targetFileFullPath)
        {
            // Images go into an images subfolder of outputDir, which is created if missing.
            string imagesDir = Path.Combine(this.outputDir, "images");
            this.fileSystem.EnsureDirectoryExists(imagesDir);
            targetFileFullPath = Path.Combine(imagesDir, targetFileName);

            // Delete the target (if exists).
            this.fileSystem.DeleteFile(targetFileFullPath, false);

            // Move the source image file to the destination folder (and name).
            this.fileSystem.MoveFile(originalImagePath, targetFileFullPath);

            // The URI is relative to the .dae file, which GenerateColladaFile writes into
            // outputDir, the parent of images.
            Uri textureUri = new Uri("images/" + targetFileName, UriKind.Relative);
            return textureUri;
        }

        private DataSource CreateTerrainGeometryPositionCoordsSource()
        {
            DataSource source = new DataSource("TerrainGeometryPosition");
            // Positions are flattened into X, Y, Z triples: vertex i fills slots 3i to 3i+2, so
            // vertex 2 goes to 6, 7 and 8. The length is count times 3, matching the stride of the
            // XYZ accessor.
            FloatArray floatArray = new FloatArray("TerrainGeometryPositionArray", this.world.TerrainGeometry.Positions.Count * 3, new XyzAccessorFactory());
            for (int i = 0; i < this.world.TerrainGeometry.Positions.Count; i++)
            {
                Vertex3 vertex = this.world.TerrainGeometry.Positions[i];
                floatArray.Data[i * 3] = vertex.X;
                floatArray.Data[i * 3 + 1] = vertex.Y;
                floatArray.Data[i * 3 + 2] = vertex.Z;
            }

            source.Array = floatArray;
            return source;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private DataSource CreateTerrainGeometryNormalsSource()
        {
            // Normals are flattened into triples in the same way as positions.
            DataSource source = new DataSource("TerrainGeometryNormal");
            FloatArray floatArray = new FloatArray("TerrainGeometryNormalArray", this.world.TerrainGeometry.Normals.Count * 3, new XyzAccessorFactory());
            for (int i = 0; i < this.world.TerrainGeometry.Normals.Count; i++)
            {
                Vertex3 vertex = this.world.TerrainGeometry.Normals[i];
                floatArray.Data[i * 3] = vertex.X;
                floatArray.Data[i * 3 + 1] = vertex.Y;
                floatArray.Data[i * 3 + 2] = vertex.Z;
            }

            source.Array = floatArray;
            return source;
        }

        private DataSource CreateTerrainGeometryUVCoordsSource()
        {
            DataSource source = new DataSource("TerrainGeometryUV");
            // Texture coordinates are flattened into pairs, with vertex i at 2i and 2i+1; X is
            // stored as S and Y as T for the ST accessor.
            FloatArray floatArray = new FloatArray("TerrainGeometryUVArray", this.world.TerrainGeometry.TextureCoords.Count * 2, new STAccessorFactory());
            for (int i = 0; i < this.world.TerrainGeometry.TextureCoords.Count; i++)
            {
                Vertex2 vertex = this.world.TerrainGeometry.TextureCoords[i];
                floatArray.Data[i * 2] = vertex.X;
                floatArray.Data[i * 2 + 1] = vertex.Y;
            }

            source.Array = floatArray;
            return source;
        }

        /// <summary>
        /// Generate COLLADA file from the structure built up until now.
        /// </summary>
        /// <param name="context">The task execution context.</param>
        private IList<string> GenerateColladaFile(ITaskExecutionContext context)
        {
            List<string> resList = new List<string>();
            // The output directory is ensured before the file is opened for writing.
            this.fileSystem.EnsureDirectoryExists(this.outputDir);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The file name is the world id with its extension replaced or added, so id Alps gives
            // Alps.dae in outputDir, while an id such as a.b loses its last dot-suffix and gives
            // a.dae.
            string targetFilePath = Path.Combine(this.outputDir, Path.ChangeExtension(this.world.Id, ".dae"));
            context.Write("Generating COLLADA file '{0}'...", targetFilePath);
            // Both the writer and the stream are disposed when the block ends, the writer first,
            // so buffered XML is flushed before the stream closes.
            using (Stream stream = this.fileSystem.OpenFileToWrite(targetFilePath))
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                ColladaXmlWriter xmlWriter = new ColladaXmlWriter();
                xmlWriter.Write(this.colladaDef, writer);
            }

            resList.Add(targetFilePath);
            return resList;
        }
    }
}
