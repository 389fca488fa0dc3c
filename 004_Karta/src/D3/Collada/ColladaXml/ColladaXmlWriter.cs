/*
 * Serializes a ColladaDefinition object model as COLLADA XML through an XmlWriter that the caller
 * supplies. Write keeps the definition and the writer in fields that every private method reads.
 * It then descends recursively from the COLLADA root: the asset, the five libraries, then the
 * scene. Each Write method opens its element, writes its attributes before any child content,
 * recurses into the children and closes the element, so the start and end calls must stay paired
 * for the output to nest correctly. Polymorphic parts are dispatched by type checks and casts, and
 * numbers use the invariant culture so decimal separators don't depend on the machine's locale.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using Valtenor.Common;

namespace Karta.D3.Collada.ColladaXml
{
	public class ColladaXmlWriter
	{
		public const string ColladaNS = "http://www.collada.org/2005/11/COLLADASchema";
		public const string ColladaVersion = "1.4.1";

		/// <summary>
		/// These two fields hold the state of one Write call, so a single instance must not run two
		/// Write calls at the same time; the second would overwrite the first's definition and
		/// writer.
		/// </summary>
		private ColladaDefinition def;
		private XmlWriter writer;

		/// <summary>
		/// Write does not call WriteStartDocument, WriteEndDocument or Flush, so the caller
		/// prepares the XmlWriter beforehand and finishes it afterwards.
		/// </summary>
		public void Write(ColladaDefinition def, XmlWriter writer)
		{
			this.def = def;
			this.writer = writer;

			WriteCollada();
		}

		/// <summary>
		/// The accessor is wrapped in its own technique_common element. Its source attribute is a
		/// '#' fragment reference to the id of the float_array, which WriteSource writes just
		/// before this. Count is the number of elements and stride is the number of values per
		/// element, so count 8 with stride 3 reads 24 floats.
		/// </summary>
		private void WriteAccessor(Accessor accessor)
		{
			writer.WriteStartElement("technique_common", ColladaNS);
			writer.WriteStartElement("accessor", ColladaNS);
			writer.WriteAttributeString("source", '#' + accessor.DataSourceArray.Id);
			writer.WriteAttributeString("count", accessor.Count.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("stride", accessor.Stride.ToString(CultureInfo.InvariantCulture));

			foreach (var param in accessor.Param)
			{
				WriteParam(param);
			}

			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null asset writes nothing, so callers can pass optional assets in without checking
		/// them first.
		/// </summary>
		private void WriteAsset(Asset asset)
		{
			if (asset == null)
				return;

			writer.WriteStartElement("asset", ColladaNS);

			// The schema orders the children: contributor, created, modified, subject, title,
			// up_axis.
			foreach (var contributor in asset.Contributors)
			{
				WriteContributor(contributor);
			}

			writer.WriteStartElement("created");
			// WriteValue lets the XmlWriter choose the XML form of the value instead of using a
			// culture-dependent ToString.
			writer.WriteValue(asset.Created);
			writer.WriteEndElement();

			writer.WriteStartElement("modified");
			writer.WriteValue(asset.Modified);
			writer.WriteEndElement();

			// Subject, title and up_axis are left out when null, and the ones present still follow
			// the schema order.
			if (asset.Subject != null)
				writer.WriteElementString("subject", ColladaNS, asset.Subject);
			if (asset.Title != null)
				writer.WriteElementString("title", ColladaNS, asset.Title);

			if (asset.UpAxis != null)
				writer.WriteElementString("up_axis", ColladaNS, asset.UpAxis);

			writer.WriteEndElement();
		}

		private void WriteBindMaterial(BindMaterial bindMaterial)
		{
			writer.WriteStartElement("bind_material", ColladaNS);

			WriteTechniqueCommon(bindMaterial.Technique);

			writer.WriteEndElement();
		}

		private void WriteBindVertexInput(BindVertexInput bindVertexInput)
		{
			writer.WriteStartElement("bind_vertex_input", ColladaNS);

			writer.WriteAttributeString("semantic", bindVertexInput.Semantic);
			writer.WriteAttributeString("input_semantic", bindVertexInput.InputSemantic);
			writer.WriteAttributeString("input_set",
				bindVertexInput.InputSet.ToString(CultureInfo.InvariantCulture));

			writer.WriteEndElement();
		}

		/// <summary>
		/// The root is written with its asset and the libraries first and the scene last, because
		/// the scene element instantiates content that the libraries declare.
		/// </summary>
		private void WriteCollada()
		{
			// The root is written in the COLLADA namespace, and the descendants written with the
			// same namespace inherit it as the default without a prefix.
			writer.WriteStartElement("COLLADA", ColladaNS);
			writer.WriteAttributeString("version", ColladaVersion);

			WriteAsset(def.Asset);

			WriteLibraryVisualScenes();
			WriteLibraryGeometries();
			WriteLibraryMaterials();
			WriteLibraryEffects();
			WriteLibraryImages();

			WriteScene();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Sid and name are optional, but url is always written because an instance must point at
		/// the object it instantiates.
		/// </summary>
		private void WriteColladaInstanceAttributes(IInstance instance)
		{
			if (instance.Sid != null)
				writer.WriteAttributeString("sid", instance.Sid);
			if (instance.Name != null)
				writer.WriteAttributeString("name", instance.Name);

			writer.WriteAttributeString("url", instance.Url);
		}

		private void WriteColladaObjectAttributes(IColladaObject colladaObject)
		{
			if (colladaObject.Id != null)
				writer.WriteAttributeString("id", colladaObject.Id);
			if (colladaObject.Name != null)
				writer.WriteAttributeString("name", colladaObject.Name);
		}

		/// <summary>
		/// The four channels are joined with spaces in R G B A order, so R=1, G=0.5, B=0, A=1 gives
		/// "1 0.5 0 1".
		/// </summary>
		private void WriteColorShaderColorAttribute(ColorShaderColorAttribute value)
		{
			string color = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}",
				value.R, value.G, value.B, value.A);

			writer.WriteElementString("color", ColladaNS, color);
		}

		/// <summary>
		/// Each contributor child is optional and skipped when null, and the order here matches the
		/// schema's sequence.
		/// </summary>
		private void WriteContributor(AssetContributor contributor)
		{
			writer.WriteStartElement("contributor", ColladaNS);

			if (contributor.Author != null)
				writer.WriteElementString("author", ColladaNS, contributor.Author);
			if (contributor.AuthoringTool != null)
				writer.WriteElementString("authoring_tool", ColladaNS, contributor.AuthoringTool);
			if (contributor.Comments != null)
				writer.WriteElementString("comments", ColladaNS, contributor.Comments);
			if (contributor.Copyright != null)
				writer.WriteElementString("copyright", ColladaNS, contributor.Copyright);
			if (contributor.SourceData != null)
				writer.WriteElementString("source_data", ColladaNS, contributor.SourceData);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The children of an effect go out in schema order: images, then newparams, then profiles.
		/// </summary>
		private void WriteEffect(Effect effect)
		{
			writer.WriteStartElement("effect", ColladaNS);

			WriteColladaObjectAttributes(effect);

			foreach (var image in effect.Images)
			{
				WriteImage(image);
			}

			foreach (var newParam in effect.NewParams)
			{
				WriteNewParam(newParam);
			}

			foreach (var profile in effect.Profiles)
			{
				WriteProfile(profile);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// The count attribute is taken from array.Count and not worked out from Data, so the two
		/// must agree in the model.
		/// </summary>
		private void WriteFloatArray(FloatArray array)
		{
			writer.WriteStartElement("float_array", ColladaNS);
			WriteColladaObjectAttributes(array);

			writer.WriteAttributeString("count", array.Count.ToString(CultureInfo.InvariantCulture));

			// Each value is followed by a space, so {1, 2.5} is written as "1 2.5 " with a
			// trailing space, which XML list parsing ignores.
			foreach (var d in array.Data)
			{
				writer.WriteValue(d.ToString(CultureInfo.InvariantCulture));
				writer.WriteValue(" ");
			}

			writer.WriteEndElement();
		}

		private void WriteFloatShaderScalarAttribute(FloatShaderScalarAttribute value)
		{
			writer.WriteElementString("float", ColladaNS, value.Value.ToString(CultureInfo.InvariantCulture));
		}

		private void WriteGeometry(Geometry geometry)
		{
			writer.WriteStartElement("geometry", ColladaNS);
			WriteColladaObjectAttributes(geometry);

			// The geometric element is cast directly to Mesh, so any other geometric element type
			// raises InvalidCastException.
			WriteMesh((Mesh) geometry.GeometricElement);

			writer.WriteEndElement();
		}

		private void WriteImage(ColladaImage image)
		{
			writer.WriteStartElement("image", ColladaNS);
			WriteColladaObjectAttributes(image);

			WriteAsset(image.Asset);
			WriteImageSource(image.ImageSource);

			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteImageSource(IColladaImageSource imageSource)
		{
			if (imageSource is ColladaImageSourceInitFrom)
			{
				var innerSource = (ColladaImageSourceInitFrom) imageSource;
				// The image location is written with Url.ToString() as the text of init_from.
				writer.WriteElementString("init_from", ColladaNS, innerSource.Url.ToString());
				return;
			}

			throw new System.NotImplementedException();
		}

		private void WriteInstanceEffect(InstanceEffect effect)
		{
			writer.WriteStartElement("instance_effect", ColladaNS);
			WriteColladaInstanceAttributes(effect);

			writer.WriteEndElement();
		}

		private void WriteInstanceGeometry(InstanceGeometry geometry)
		{
			writer.WriteStartElement("instance_geometry", ColladaNS);
			WriteColladaInstanceAttributes(geometry);

			if (geometry.BindMaterial != null)
				WriteBindMaterial(geometry.BindMaterial);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The symbol is the name that a triangles element's material attribute uses, and target
		/// binds it through a '#' reference to the material's id in library_materials.
		/// </summary>
		private void WriteInstanceMaterial(InstanceMaterial material)
		{
			writer.WriteStartElement("instance_material", ColladaNS);

			writer.WriteAttributeString("symbol", material.MaterialSymbol);
			writer.WriteAttributeString("target", '#' + material.Material.Id);

			foreach (var bindVertexInput in material.BindVertexInputs)
			{
				WriteBindVertexInput(bindVertexInput);
			}

			writer.WriteEndElement();
		}

		private void WriteInstanceVisualScene(VisualScene scene)
		{
			writer.WriteStartElement("instance_visual_scene", ColladaNS);
			writer.WriteAttributeString("url", '#' + scene.Id);
			writer.WriteEndElement();
		}

		private void WriteLibraryEffects()
		{
			// An empty library is skipped entirely, so the output never contains a library element
			// with no items; the same check opens every WriteLibrary method.
			if (def.LibraryEffects.ItemsCount == 0)
				return;

			writer.WriteStartElement("library_effects", ColladaNS);
			WriteColladaObjectAttributes(def.LibraryEffects);
			WriteAsset(def.LibraryEffects.Asset);

			foreach (var geometry in def.LibraryEffects.Items)
			{
				WriteEffect(geometry);
			}

			writer.WriteEndElement();
		}

		private void WriteLibraryGeometries()
		{
			if (def.LibraryGeometries.ItemsCount == 0)
				return;

			writer.WriteStartElement("library_geometries", ColladaNS);
			WriteColladaObjectAttributes(def.LibraryGeometries);
			WriteAsset(def.LibraryGeometries.Asset);

			foreach (var geometry in def.LibraryGeometries.Items)
			{
				WriteGeometry(geometry);
			}

			writer.WriteEndElement();
		}

		private void WriteLibraryImages()
		{
			if (def.LibraryImages.ItemsCount == 0)
				return;

			writer.WriteStartElement("library_images", ColladaNS);
			WriteColladaObjectAttributes(def.LibraryImages);
			WriteAsset(def.LibraryImages.Asset);

			foreach (var image in def.LibraryImages.Items)
			{
				WriteImage(image);
			}

			writer.WriteEndElement();
		}

		private void WriteLibraryMaterials()
		{
			if (def.LibraryMaterials.ItemsCount == 0)
				return;

			writer.WriteStartElement("library_materials", ColladaNS);
			WriteColladaObjectAttributes(def.LibraryMaterials);
			WriteAsset(def.LibraryMaterials.Asset);

			foreach (var material in def.LibraryMaterials.Items)
			{
				WriteMaterial(material);
			}

			writer.WriteEndElement();
		}

		private void WriteLibraryVisualScenes()
		{
			if (def.LibraryVisualScenes.ItemsCount == 0)
				return;

			writer.WriteStartElement("library_visual_scenes", ColladaNS);
			WriteColladaObjectAttributes(def.LibraryVisualScenes);
			WriteAsset(def.LibraryVisualScenes.Asset);

			foreach (var visualScene in def.LibraryVisualScenes.Items)
			{
				WriteVisualScene(visualScene);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// An empty list writes no attribute at all instead of an empty one. Otherwise the names
		/// are joined with the space separator given to Concat, so ["a", "b"] becomes "a b".
		/// </summary>
		private void WriteListOfNames(string attributeName, System.Collections.Generic.IList<string> names)
		{
			if (names.Count == 0)
				return;

			writer.WriteAttributeString(attributeName, names.Concat(x => x, " "));
		}

		private void WriteMaterial(Material material)
		{
			writer.WriteStartElement("material", ColladaNS);

			WriteColladaObjectAttributes(material);
			WriteAsset(material.Asset);
			WriteInstanceEffect(material.Effect);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Sources come first, then vertices, then primitives, because vertices and the primitive
		/// inputs refer to the sources by id.
		/// </summary>
		private void WriteMesh(Mesh mesh)
		{
			writer.WriteStartElement("mesh", ColladaNS);

			foreach (var source in mesh.Sources)
			{
				WriteSource(source);
			}

			WriteVertices(mesh.Vertices);

			foreach (var primitiveSource in mesh.Primitives)
			{
				WritePrimitives(primitiveSource);
			}

			writer.WriteEndElement();
		}

		private void WriteNewParam(NewParam newParam)
		{
			writer.WriteStartElement("newparam", ColladaNS);
			writer.WriteAttributeString("sid", newParam.Sid);

			WriteParameterType(newParam.ParameterType);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Child nodes are written by recursion, so the depth of the scene tree decides the call
		/// depth. The layer attribute has to come before any child element, and instance geometries
		/// come before nested nodes.
		/// </summary>
		private void WriteNode(SceneNode node)
		{
			writer.WriteStartElement("node", ColladaNS);
			WriteColladaObjectAttributes(node);

			WriteListOfNames("layer", node.Layers);

			// The explicit element type in the foreach casts each item of node.Geometries to
			// InstanceGeometry.
			foreach (InstanceGeometry instance in node.Geometries)
			{
				WriteInstanceGeometry(instance);
			}

			foreach (var child in node.Nodes)
			{
				WriteNode(child);
			}

			writer.WriteEndElement();
		}

		private void WriteParam(Param param)
		{
			writer.WriteStartElement("param", ColladaNS);
			writer.WriteAttributeString("name", param.Name);
			writer.WriteAttributeString("type", param.ParamType);
			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteParameterType(IParameterType parameterType)
		{
			if (parameterType is ParameterTypeSampler2D)
			{
				WriteParameterTypeSampler2D((ParameterTypeSampler2D) parameterType);
				return;
			}
			if (parameterType is ParameterTypeSurface)
			{
				WriteParameterTypeSurface((ParameterTypeSurface) parameterType);
				return;
			}

			throw new System.NotImplementedException();
		}

		/// <summary>
		/// The source element holds the sid of the surface newparam, with no '#', because it refers
		/// to a parameter sid and not to a document id.
		/// </summary>
		private void WriteParameterTypeSampler2D(ParameterTypeSampler2D sampler)
		{
			writer.WriteStartElement("sampler2D", ColladaNS);
			writer.WriteElementString("source", ColladaNS, sampler.SurfaceParam.Sid);
			writer.WriteEndElement();
		}

		private void WriteParameterTypeSurface(ParameterTypeSurface surface)
		{
			writer.WriteStartElement("surface", ColladaNS);

			// The first two characters of the enum value's name are dropped; a name shorter than
			// two characters would make Substring throw.
			writer.WriteAttributeString("type", surface.SurfaceType.ToString().Substring(2));
			WriteSurfaceInit(surface.SurfaceInit);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The phong children follow the schema order, and the helpers skip any attribute that is
		/// null, so a shader with only Diffuse set writes just the diffuse element.
		/// </summary>
		private void WritePhongShade(PhongShader shader)
		{
			writer.WriteStartElement("phong", ColladaNS);

			WriteShaderColorAttribute("emission", shader.Emission);
			WriteShaderColorAttribute("ambient", shader.Ambient);
			WriteShaderColorAttribute("diffuse", shader.Diffuse);
			WriteShaderColorAttribute("specular", shader.Specular);
			WriteShaderScalarAttribute("shininess", shader.Shininess);
			WriteShaderColorAttribute("reflective", shader.Reflective);
			WriteShaderScalarAttribute("reflectivity", shader.Reflectivity);
			WriteShaderColorAttribute("transparent", shader.Transparent);
			WriteShaderScalarAttribute("transparency", shader.Transparency);
			WriteShaderScalarAttribute("index_of_refraction", shader.IndexOfRefraction);

			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WritePrimitives(IGeometricPrimitive primitive)
		{
			if (primitive is Triangles)
			{
				WriteTriangles((Triangles) primitive);
				return;
			}

			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Indices are written the same way as float_array data: invariant culture, each followed
		/// by a space.
		/// </summary>
		private void WritePrimitiveIndices(System.Collections.Generic.IEnumerable<int> indices)
		{
			writer.WriteStartElement("p", ColladaNS);

			foreach (int i in indices)
			{
				writer.WriteValue(i.ToString(CultureInfo.InvariantCulture));
				writer.WriteValue(" ");
			}

			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteProfile(IEffectProfile profile)
		{
			if (profile is EffectProfileCommon)
			{
				WriteProfileCommon((EffectProfileCommon) profile);
				return;
			}

			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Only id is written as an attribute here; the profile has no name attribute.
		/// </summary>
		private void WriteProfileCommon(EffectProfileCommon profile)
		{
			writer.WriteStartElement("profile_COMMON", ColladaNS);
			if (profile.Id != null)
				writer.WriteAttributeString("id", profile.Id);

			WriteAsset(profile.Asset);

			foreach (var image in profile.Images)
			{
				WriteImage(image);
			}

			foreach (var newParam in profile.NewParams)
			{
				WriteNewParam(newParam);
			}

			WriteTechnique(profile.Technique);

			writer.WriteEndElement();
		}

		/// <summary>
		/// The scene element is always written, and it stays empty when def.Scene is null.
		/// </summary>
		private void WriteScene()
		{
			VisualScene scene = def.Scene;

			writer.WriteStartElement("scene", ColladaNS);

			if (scene != null)
				WriteInstanceVisualScene(scene);

			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteShader(IShader shader)
		{
			if (shader is PhongShader)
			{
				WritePhongShade((PhongShader) shader);
				return;
			}

			throw new System.NotImplementedException();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteShaderColorAttribute(string elementName, IShaderColorAttribute value)
		{
			if (value == null)
				return;

			writer.WriteStartElement(elementName, ColladaNS);

			if (value is ColorShaderColorAttribute)
			{
				WriteColorShaderColorAttribute((ColorShaderColorAttribute) value);
			}
			else if (value is TextureShaderColorAttribute)
			{
				WriteTextureShaderColorAttribute((TextureShaderColorAttribute) value);
			}
			else
			{
				throw new System.NotImplementedException();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Works like WriteShaderColorAttribute, but the only variant is a float value inside the
		/// named wrapper.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteShaderScalarAttribute(string elementName, IShaderScalarAttribute value)
		{
			if (value == null)
				return;

			writer.WriteStartElement(elementName, ColladaNS);

			if (value is FloatShaderScalarAttribute)
			{
				WriteFloatShaderScalarAttribute((FloatShaderScalarAttribute) value);
			}
			else
			{
				throw new System.NotImplementedException();
			}

			writer.WriteEndElement();
		}

		private void WriteSharedInput(SharedInput input)
		{
			writer.WriteStartElement("input", ColladaNS);

			writer.WriteAttributeString("semantic", input.Semantic);
			writer.WriteAttributeString("source", '#' + input.Source.Id);
			// The offset is the position of this input's index inside each vertex's index group in
			// the p element. With two inputs at offsets 0 and 1, each vertex takes two consecutive
			// indices.
			writer.WriteAttributeString("offset", input.Offset.ToString(CultureInfo.InvariantCulture));

			writer.WriteEndElement();
		}

		private void WriteSource(DataSource source)
		{
			writer.WriteStartElement("source", ColladaNS);
			WriteColladaObjectAttributes(source);

			// The array is cast to FloatArray, and it is written before the accessor so the
			// accessor's '#' reference points back at it.
			var array = (FloatArray) source.Array;
			WriteFloatArray(array);
			WriteAccessor(array.Accessor);

			writer.WriteEndElement();
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void WriteSurfaceInit(ISurfaceInit surfaceInit)
		{
			if (surfaceInit is SurfaceInitFrom)
			{
				WriteSurfaceInitFrom((SurfaceInitFrom) surfaceInit);
				return;
			}

			throw new System.NotImplementedException();
		}

		private void WriteSurfaceInitFrom(SurfaceInitFrom surfaceInit)
		{
			// The init_from text is the image's id with no '#' prefix, unlike the fragment
			// references written elsewhere.
			writer.WriteElementString("init_from", ColladaNS, surfaceInit.Image.Id);
		}

		private void WriteTechnique(TechniqueFX technique)
		{
			writer.WriteStartElement("technique", ColladaNS);
			writer.WriteAttributeString("sid", technique.Sid);

			WriteAsset(technique.Asset);

			foreach (var shader in technique.Shaders)
			{
				WriteShader(shader);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Inside bind_material this element lists the instance_material bindings that map material
		/// symbols to materials.
		/// </summary>
		private void WriteTechniqueCommon(TechniqueCommon technique)
		{
			writer.WriteStartElement("technique_common", ColladaNS);

			foreach (var material in technique.Materials)
			{
				WriteInstanceMaterial(material);
			}

			writer.WriteEndElement();
		}

		private void WriteTextureShaderColorAttribute(TextureShaderColorAttribute value)
		{
			writer.WriteStartElement("texture", ColladaNS);
			// The texture attribute names the sampler2D newparam by its sid, and texcoord is the
			// texture coordinate symbol that bind_vertex_input maps.
			writer.WriteAttributeString("texture", value.Sampler2D.Sid);
			writer.WriteAttributeString("texcoord", value.TextCoord);
			writer.WriteEndElement();
		}

		private void WriteTriangles(Triangles primitive)
		{
			writer.WriteStartElement("triangles", ColladaNS);

			if (primitive.Name != null)
				writer.WriteAttributeString("name", primitive.Name);

			// Count is the number of triangles, not of indices. Two triangles whose vertices each
			// use two inputs need 2 × 3 × 2 = 12 indices in p.
			writer.WriteAttributeString("count",
				primitive.PrimitivesCount.ToString(CultureInfo.InvariantCulture));

			if (primitive.MaterialSymbol != null)
				writer.WriteAttributeString("material", primitive.MaterialSymbol);

			foreach (var input in primitive.Inputs)
			{
				WriteSharedInput(input);
			}

			WritePrimitiveIndices(primitive.Indices);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Unlike WriteSharedInput, this writes no offset, because vertices inputs are not indexed
		/// through a p element.
		/// </summary>
		private void WriteUnsharedInput(UnsharedInput input)
		{
			writer.WriteStartElement("input", ColladaNS);

			writer.WriteAttributeString("semantic", input.Semantic);
			writer.WriteAttributeString("source", '#' + input.Source.Id);

			writer.WriteEndElement();
		}

		private void WriteVertices(MeshVertices vertices)
		{
			writer.WriteStartElement("vertices", ColladaNS);
			WriteColladaObjectAttributes(vertices);

			foreach (var input in vertices.Inputs)
			{
				WriteUnsharedInput(input);
			}

			writer.WriteEndElement();
		}

		private void WriteVisualScene(VisualScene visualScene)
		{
			writer.WriteStartElement("visual_scene", ColladaNS);
			WriteColladaObjectAttributes(visualScene);

			foreach (var sceneNode in visualScene.Nodes)
			{
				WriteNode(sceneNode);
			}

			writer.WriteEndElement();
		}
	}
}
