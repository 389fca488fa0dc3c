/*
 * Wraps a WinForms PropertyGrid as a Texo GUI element. Initialize selects a new
 * EditorDefinitionTypeDescriptor built from the presenter and the converter registry, so the grid
 * shows and edits the presenter's values. Clear deselects that object and Refresh redraws the
 * grid. Disposal releases the grid.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using log4net;

namespace Deska.Texo.WinForms.PropertyGridding
{
	public class WinFormsPropertyGrid : WinFormsTexoGuiElementBase, IPropertyGrid
	{
		#region Fields

		static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		bool disposed;
		PropertyGrid grid;

		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
		Mvp.IEditorPresenter presenter;
		readonly ITypeConvertersRegistry typeConvertersRegistry;

		#endregion
		#region Constructors

		public WinFormsPropertyGrid(ITypeConvertersRegistry typeConvertersRegistry)
		{
			this.typeConvertersRegistry = typeConvertersRegistry;
            grid = new PropertyGrid();
			grid.KeyDown += OnKeyDown;
		}

		#endregion
		#region Methods

		/// <summary>
		/// Always reported as fluid; assignments are ignored.
		/// </summary>
		public override bool IsFluid
		{
			get { return true; }
			set { /* does nothing */ }
		}

		public override Control Control
		{
			get { return grid; }
		}

		public void Clear()
		{
			grid.SelectedObject = null;
		}

		public void Initialize(Mvp.IEditorPresenter presenter)
		{
			this.presenter = presenter;
			var typeDescriptor = new EditorDefinitionTypeDescriptor(presenter, typeConvertersRegistry);
			// Each call replaces the selection with a new descriptor, so the property list is
			// rebuilt for the new presenter.
			grid.SelectedObject = typeDescriptor;
		}

		public void Refresh()
		{
			grid.Refresh();
		}

		public bool IsEnabled
		{
			get { return Control.Enabled; }
			set { Control.Enabled = value; }
		}

		#endregion
		#region Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Standard dispose pattern: only the grid is released, and later calls do nothing once
		/// disposed is set.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (grid != null)
						grid.Dispose();
				}

				disposed = true;
			}
		}

		#endregion

		/// <summary>
		/// Only logs the key data at debug level; the key is not handled here.
		/// </summary>
		void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (log.IsDebugEnabled)
				log.DebugFormat("OnKeyDown {0}", e.KeyData);
		}
	}
}
