/*
 * Drives a property-grid editor for a LinearPrintingBounds object. BuildDefinition declares the
 * properties by category and makes them read-only depending on the definition mode and the paper
 * type. GetPropertyValue reads the current values from Obj. SetPropertyValue builds a
 * ChangePrintingBoundsCommand that changes one field and runs it through ScriptExecutor only when
 * the command reports a change. The property ids are display strings that all three methods share
 * as switch keys.
 */
using System.Collections.Generic;
using System.Linq;
using Valtenor.Cartography.Printing;
using Valtenor.Common.Commands;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Deska.AutoGui.PropertyEditing;
using Deska.Mvp;
using Karta.Commands;

namespace Karta.MapProjections
{
	public class LinearPrintingBoundsEditorPresenter : EditorPresenterBase<LinearPrintingBounds>
	{
		private readonly PaperSizesRegistry paperSizesRegistry;

		/// <summary>
		/// Each constant is both the label shown in the grid and the key in the switches, so
		/// renaming one means changing what the user sees, and the switches keep working because
		/// they use the same constants.
		/// </summary>
		private const string PropertyFixedPaper = "Fixed Paper";
		private const string PropertyBounds = "Bounds";
		private const string PropertyMapCenter = "Map Center";
		private const string PropertyMapScale = "Map Scale";

		private const string PropertyMargins = "Margins";
		private const string PropertyOrientation = "Orientation";
		private const string PropertyPaperHeight = "Paper Height";
		private const string PropertyPaperType = "Paper Type";
		private const string PropertyPaperWidth = "Paper Width";

		public LinearPrintingBoundsEditorPresenter(PaperSizesRegistry paperSizesRegistry)
		{
			this.paperSizesRegistry = paperSizesRegistry;
		}

		public override string ObjectTypeName
		{
			get
			{
				return "Printing Bounds";
			}
		}

		public override object GetPropertyValue(string propertyId)
		{
			// The first switch handles properties that don't need paper data. Paper properties
			// return null when Obj.Paper is null, and unknown ids also return null.
			switch (propertyId)
			{
				case PropertyFixedPaper:
					return Obj.DefinitionMode == PrintingBoundsDefinitionMode.FixedSize;
				case PropertyMapScale:
					return Obj.MapScale;
				case PropertyMapCenter:
					return Obj.MapCenter;
				case PropertyBounds:
					return Obj.MapBounds;
			}

			if (Obj.Paper == null)
				return null;

			switch (propertyId)
			{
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

			return null;
		}

		public override void SetPropertyValue(string propertyId, object value)
		{
			// A new command is built on every call around the current Obj and the paper registry,
			// and only the one field matching propertyId is set on it.
			var cmd = new ChangePrintingBoundsCommand(Obj, paperSizesRegistry);

			switch (propertyId)
			{
				case PropertyBounds:
					// Bounds are passed to the command as their string form.
					cmd.BoundsDefinition = ((Bounds2)value).ToString();
					break;

				case PropertyMapCenter:
					cmd.MapCenter = (IPointD2) value;
					break;

				case PropertyFixedPaper:
					var bValue = (bool)value;
					// True selects FixedSize and false selects FixedScale, so the checkbox
					// switches between exactly these two modes.
					cmd.DefinitionMode = bValue ? PrintingBoundsDefinitionMode.FixedSize : PrintingBoundsDefinitionMode.FixedScale;
					break;

				case PropertyMapScale:
					cmd.MapScale = (double) value;
					break;

				case PropertyMargins:
					cmd.PaperMargins = (PaperMargins) value;
					break;

				case PropertyOrientation:
					cmd.PaperOrientation = (PaperOrientation) value;
					break;

				case PropertyPaperWidth:
					cmd.PaperWidth = (float) value;
					break;

				case PropertyPaperHeight:
					cmd.PaperHeight = (float) value;
					break;

				case PropertyPaperType:
					string strValue = (string) value;
					cmd.PaperType = strValue;
					break;

				default:
					// An unknown id throws here, while GetPropertyValue returns null for one.
					throw new System.NotSupportedException();
			}

			// When the new value leaves the command unchanged, nothing is executed.
			if (cmd.IsDirty)
			{
				ScriptExecutor.ExecuteCommand(cmd);
			}
		}

		protected override void BuildDefinition(EditorDefinitionBuilder builder)
		{
			bool fixedSize = Obj.DefinitionMode == PrintingBoundsDefinitionMode.FixedSize;
			// Obj.Paper is read without a null check, so it must be set before the definition is
			// built.
			bool isCustomPaperSize = Obj.Paper.Size.Name == "custom";

			// In fixed-size mode the bounds are read-only and the scale, center and paper settings
			// can be edited. In the other mode it is the reverse. Width and height can be edited
			// only in fixed-size mode with the "custom" paper type.
			builder
				.UseCategory("Main")
				.Add<bool>(PropertyFixedPaper).Description("Switches between a fixed-paper mode and a free-style mode.")
				.UseCategory("Position")
				.Add<Bounds2>(PropertyBounds).AsReadOnly(fixedSize).Description("The extents of printing bounds.")
				.Add<double>(PropertyMapScale).AsReadOnly(!fixedSize).Description("The map scale of the printing bounds.")
				.Add<PointD2>(PropertyMapCenter).AsReadOnly(!fixedSize).Description("The geometric center of the printing bounds.")
				.UseCategory("Paper")
				.AddEnum(PropertyPaperType, ListPaperTypes()).AsReadOnly(!fixedSize).Description("Allows selecting standard paper sizes. Choose 'custom' for a custom paper size.")
				.Add<float>(PropertyPaperWidth).AsReadOnly(!fixedSize || !isCustomPaperSize).Description("Paper width (in millimeters).")
				.Add<float>(PropertyPaperHeight).AsReadOnly(!fixedSize || !isCustomPaperSize).Description("Paper height (in millimeters).")
				.Add<PaperMargins>(PropertyMargins).AsReadOnly(!fixedSize).Description("Defines paper margins (in millimeters).")
				.Add<PaperOrientation>(PropertyOrientation).AsReadOnly(!fixedSize).Description("Defines the paper orientation.")
				.Finish();
		}

		/// <summary>
		/// "custom" always comes first, followed by the registry's size names in enumeration order,
		/// and it matches the "custom" name that BuildDefinition checks.
		/// </summary>
		private IList<string> ListPaperTypes()
		{
			var paperNameList = new List<string> {"custom"};
			paperNameList.AddRange(paperSizesRegistry.EnumerateSizes().Select(size => size.Name));

			return paperNameList;
		}
	}
}
