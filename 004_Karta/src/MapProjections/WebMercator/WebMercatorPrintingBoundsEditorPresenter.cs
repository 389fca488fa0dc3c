/*
 * Exposes a WebMercatorPrintingBounds to a property editor. GetPropertyValue reads values by
 * property name. SetPropertyValue records the change in a ChangePrintingBoundsCommand and runs it
 * through the script executor only when the command is dirty. BuildDefinition lists the properties
 * with read-only flags chosen from the current mode: in fixed-paper mode the bounds are read-only
 * and the scale, center and paper are editable; otherwise it is the reverse. Paper width and
 * height are editable only for the custom paper type.
 */
namespace Karta.MapProjections.WebMercator {
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using Valtenor.Cartography.Printing;
	using Valtenor.Common.Commands;
	using Valtenor.Geometry;
	
	using Deska.AutoGui.PropertyEditing;
	using Deska.Mvp;

	using Karta.Commands;

	public class WebMercatorPrintingBoundsEditorPresenter : EditorPresenterBase<WebMercatorPrintingBounds> {
		readonly PaperSizesRegistry paperSizesRegistry;

		/// <summary>
		/// These strings are the ids shared by BuildDefinition, GetPropertyValue and
		/// SetPropertyValue, so renaming one must be done in all three places.
		/// </summary>
		const string PropertyFixedPaper = "Fixed Paper";
		const string PropertyBounds = "Bounds";
		const string PropertyMapCenter = "Map Center";
		const string PropertyMapScale = "Map Scale";
		const string PropertyMargins = "Margins";
		const string PropertyOrientation = "Orientation";
		const string PropertyPaperHeight = "Paper Height";
		const string PropertyPaperType = "Paper Type";
		const string PropertyPaperWidth = "Paper Width";

		public WebMercatorPrintingBoundsEditorPresenter(PaperSizesRegistry paperSizesRegistry) {
			this.paperSizesRegistry = paperSizesRegistry;
		}

		public override string ObjectTypeName {
			get { return "Printing Bounds"; }
		}

		/// <summary>
		/// Unknown ids, and paper properties while Paper is null, yield null.
		/// </summary>
		public override object GetPropertyValue(string propertyId) {
			switch (propertyId) {
				case PropertyFixedPaper:
					return Obj.DefinitionMode == PrintingBoundsDefinitionMode.FixedPaperSize;
				case PropertyMapScale:
					return Obj.MapScale;
				case PropertyMapCenter:
					return Obj.MapCenter;
				case PropertyBounds:
					return Obj.MapBounds;
				default:
					if (Obj.Paper != null) {
						switch (propertyId) {
							case PropertyMargins:
								return Obj.Paper.Margins;
							case PropertyOrientation:
								return Obj.Paper.Orientation;
							case PropertyPaperHeight:
								return Obj.Paper.Size.PaperHeight;
							case PropertyPaperType:
								return Obj.Paper.Size.Name;
							case PropertyPaperWidth:
								return Obj.Paper.Size.PaperWidth;
						}
					}
					break;
			}
			return null;
		}

		/// <summary>
		/// A new command is built for each edit, with only the edited field set. The casts unbox,
		/// so the value must have exactly the property's type; for example, a boxed double given
		/// for Paper Width fails with InvalidCastException.
		/// </summary>
		public override void SetPropertyValue(string propertyId, object value) {
			var command = new ChangePrintingBoundsCommand(Obj, paperSizesRegistry);
			switch (propertyId) {
				case PropertyBounds:
					command.BoundsDefinition = value.ToString();
					break;
				case PropertyMapCenter:
					command.MapCenter = (IPointD2)value;
					break;
				case PropertyFixedPaper:
					// Unchecking Fixed Paper selects FixedMapArea, never Undefined.
					command.DefinitionMode = (bool)value ? (PrintingBoundsDefinitionMode?)PrintingBoundsDefinitionMode.FixedPaperSize : (PrintingBoundsDefinitionMode?)PrintingBoundsDefinitionMode.FixedMapArea;
					break;
				case PropertyMapScale:
					command.MapScale = (double)value;
					break;
				case PropertyMargins:
					command.PaperMargins = (PaperMargins)value;
					break;
				case PropertyOrientation:
					command.PaperOrientation = (PaperOrientation)value;
					break;
				case PropertyPaperWidth:
					command.PaperWidth = (float)value;
					break;
				case PropertyPaperHeight:
					command.PaperHeight = (float)value;
					break;
				case PropertyPaperType:
					var paperType = (string)value;
					command.PaperType = paperType;
					break;
				default:
					throw new System.NotSupportedException();
			}
			if (command.IsDirty) {
				ScriptExecutor.ExecuteCommand(command);
			}
		}

		/// <summary>
		/// The read-only flags reflect the state at the time the definition is built. Paper must be
		/// non-null here, because its size name is read.
		/// </summary>
		protected override void BuildDefinition(EditorDefinitionBuilder builder) {
			var isPaperFixed = (Obj.DefinitionMode == PrintingBoundsDefinitionMode.FixedPaperSize);
			// Only the exact name "custom", the first entry of ListPaperTypes, unlocks width and
			// height.
			var isPaperCustom = (Obj.Paper.Size.Name == "custom");
			builder.UseCategory("Main")
				.Add<bool>(PropertyFixedPaper).Description("Switches between a fixed-paper mode and a free-style mode.")
				.UseCategory("Position")
				.Add<Bounds2>(PropertyBounds).AsReadOnly(isPaperFixed).Description("The extents of printing bounds.")
				.Add<double>(PropertyMapScale).AsReadOnly(!isPaperFixed).Description("The map scale of the printing bounds.")
				.Add<PointD2>(PropertyMapCenter).AsReadOnly(!isPaperFixed).Description("The geometric center of the printing bounds.")
				.UseCategory("Paper")
				.AddEnum(PropertyPaperType, ListPaperTypes()).AsReadOnly(!isPaperFixed).Description("Allows selecting standard paper sizes. Choose 'custom' for a custom paper size.")
				.Add<float>(PropertyPaperWidth).AsReadOnly(!isPaperFixed || !isPaperCustom).Description("Paper width (in millimeters).")
				.Add<float>(PropertyPaperHeight).AsReadOnly(!isPaperFixed || !isPaperCustom).Description("Paper height (in millimeters).")
				.Add<PaperMargins>(PropertyMargins).AsReadOnly(!isPaperFixed).Description("Defines paper margins (in millimeters).")
				.Add<PaperOrientation>(PropertyOrientation).AsReadOnly(!isPaperFixed).Description("Defines the paper orientation.")
				.Finish();
		}

		/// <summary>
		/// Puts "custom" first, followed by the registry's size names in the order it enumerates
		/// them.
		/// </summary>
		IList<string> ListPaperTypes() {
			var paperTypes = new List<string> {
				"custom"
			};
			paperTypes.AddRange(paperSizesRegistry.EnumerateSizes().Select(size => size.Name));
			return paperTypes;
		}
	}
}
