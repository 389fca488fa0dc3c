/*
 * Places children into a TableLayoutPanel at a cursor cell chosen with GoToCell. AddChildControl
 * puts the control into that cell, and AddChild records the builder in that cell's list. The
 * cursor stays put between adds, so consecutive adds target the same cell until GoToCell moves it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class TableLayoutPanelBuilder : ContainerControlBuilderBase<TableLayoutPanelBuilder>
    {
        private readonly TableLayoutPanel panel;
        private int currentCol;
        private int currentRow;
        /// <summary>
        /// Row-major array of per-cell builder lists, sized from ColumnCount times RowCount at
        /// construction. Later changes to those counts are not reflected.
        /// </summary>
        private List<IBuilder>[] buildersInCells;

        public TableLayoutPanelBuilder(TableLayoutPanel panel)
            : base(panel)
        {
            this.panel = panel;

            // Example: 3 columns and 2 rows give 6 lists, each created empty so AddChild never
            // meets a null.
            int size = panel.ColumnCount * panel.RowCount;
            buildersInCells = new List<IBuilder>[size];
            for (int i = 0; i < size; i++)
            {
                buildersInCells[i] = new List<IBuilder>();
            }
        }

        public TableLayoutPanelBuilder AddColumn(SizeType type, int value)
        {
            panel.ColumnStyles.Add(new ColumnStyle(type, value));
            return this;
        }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        protected List<IBuilder> CurrentBuildersList
        {
            // Index = column + row * ColumnCount. Example: ColumnCount 3, cell (2, 1) gives 2 + 3
            // = 5. Keep col below ColumnCount and row below RowCount; with 3 columns, cell (3, 0)
            // maps to list 3, which belongs to cell (0, 1).
            get { return buildersInCells[currentCol + currentRow * panel.ColumnCount]; }
        }

        /// <summary>
        /// Values are not checked here; bad ones surface only when a child is added.
        /// </summary>
        public TableLayoutPanelBuilder GoToCell(int col, int row)
        {
            currentCol = col;
            currentRow = row;
            return this;
        }

        public TableLayoutPanelBuilder AutoSize(AutoSizeMode value)
        {
            panel.AutoSize = true;
            panel.AutoSizeMode = value;
            return this;
        }

        public override T GetControl<T>(string id)
        {
            throw new NotImplementedException();
        }

        protected override void AddChild(IBuilder child)
        {
            CurrentBuildersList.Add(child);
        }

        public override void AddChildControl(Control controlToAdd)
        {
            AssertControlExists();
            // TableLayoutPanel's Controls.Add overload takes the column and the row, in that
            // order.
            panel.Controls.Add(controlToAdd, currentCol, currentRow);
        }

        public override void RemoveChildControl(Control control)
        {
            throw new NotImplementedException();
        }

        protected override void RemoveChild(IBuilder builder)
        {
            throw new NotImplementedException();
        }
    }
}
