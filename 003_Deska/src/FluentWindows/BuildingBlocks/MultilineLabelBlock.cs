/*
 * Fluent building block that places a non-auto-sized label inside an auto-sizing flow panel on the
 * parent. Optional callbacks registered with PanelBuilderAction and LabelBuilderAction run during
 * Deploy to customise the panel and the label, so they must be set before Deploy. Text, Hidden,
 * Visible and IsVisible act on the deployed builders and need Deploy to have run first.
 */
using System;
using System.Windows.Forms;

using Deska.Theming;

using log4net;

namespace Deska.FluentWindows.BuildingBlocks
{
	public class MultilineLabelBlock : BuildingBlockBase<MultilineLabelBlock, ContainerControlBuilder>
	{
		private static readonly ILog log = LogManager.GetLogger(typeof (MultilineLabelBlock));
		private readonly string text;
		private Action<LabelBuilder> labelBuilderAction;
		private Action<PanelBuilder> panelBuilderAction;
		private PanelBuilder panelBuilder;
		private LabelBuilder labelBuilder;

		public MultilineLabelBlock()
		{
		}

		public MultilineLabelBlock(string text)
		{
			this.text = text;
		}

		public bool IsVisible { get { return panelBuilder.Control.Visible; } }

		public override MultilineLabelBlock Hidden()
		{
			panelBuilder.Hidden();
			return this;
		}

		public override void Deploy(IContainerControlBuilder parent)
		{
			panelBuilder = parent.AddFlowLayoutPanel(DockStyle.Fill, FlowDirection.LeftToRight)
				.AutoSize(AutoSizeMode.GrowAndShrink);

			if (panelBuilderAction != null)
			{
				panelBuilderAction(panelBuilder);
			}

			// AutoSize is turned off so the label does not size itself to its text; its size then
			// comes from the label action or the panel's layout.
			labelBuilder = panelBuilder.AddLabel("X").Text(text).AutoSize(false);

			if (labelBuilderAction != null)
			{
				labelBuilderAction(labelBuilder);
			}

			// Debug logging compares the label's actual height with its preferred height after
			// customisation.
			if (log.IsDebugEnabled)
			{
				var label = (Label)labelBuilder.Control;
				log.DebugFormat("label height={0}, preferred={1}", label.Height, label.PreferredHeight);
			}
		}

		public override MultilineLabelBlock Text(string value)
		{
			labelBuilder.Text(value);
			return this;
		}

		public MultilineLabelBlock LabelBuilderAction(Action<LabelBuilder> action)
		{
			labelBuilderAction = action;
			return this;
		}

		public MultilineLabelBlock PanelBuilderAction(Action<PanelBuilder> action)
		{
			panelBuilderAction = action;
			return this;
		}

		public override void Undeploy(IContainerControlBuilder parent)
		{
		}

		public override MultilineLabelBlock Visible()
		{
			panelBuilder.Visible();
			return this;
		}
	}
}
