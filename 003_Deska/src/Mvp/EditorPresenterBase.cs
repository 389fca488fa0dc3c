/*
 * Base for property-editor presenters over one object of type T. AssignObjectAndView stores the
 * object and view and builds a fresh EditorDefinitionSchema through the subclass's
 * BuildDefinition. RefreshProperties rebuilds the schema and tells the view to redraw. Subclasses
 * map property ids to values through GetPropertyValue and SetPropertyValue.
 */
using System;
using Deska.AutoGui.PropertyEditing;
using Deska.Scripting;

namespace Deska.Mvp
{
	public abstract class EditorPresenterBase<T> : IEditorPresenter
	{
		private T obj;

		private EditorDefinitionSchema schema;

		private IScriptExecutor scriptExecutor;

		private IEditorView view;

		#region Properties
		public EditorDefinitionSchema Schema
		{
			get { return schema; }
		}

		public abstract String ObjectTypeName { get; }
		#endregion

		#region Out-Of-The-Box
		public void Initialize(IScriptExecutor scriptExecutor)
		{
			this.scriptExecutor = scriptExecutor;
		}

		public void AssignObjectAndView(Object obj, IEditorView view)
		{
			// The cast throws InvalidCastException when obj is not a T, before the view or schema
			// are changed.
			this.obj = (T)obj;
			this.view = view;
			BuildDefinition();
		}

		public void RefreshProperties()
		{
			// A new schema is built each time, so definitions from the previous build do not
			// accumulate; View must already be assigned by AssignObjectAndView.
			schema = new EditorDefinitionSchema();
			var builder = new EditorDefinitionBuilder(schema);
			BuildDefinition(builder);

			View.RefreshProperties();
		}
		#endregion

		#region Members
		protected T Obj
		{
			get { return obj; }
		}

		protected IScriptExecutor ScriptExecutor
		{
			get { return scriptExecutor; }
		}

		protected IEditorView View
		{
			get { return view; }
		}
		#endregion

		#region Methods To Be Implemented By Inheritors
		public abstract Object GetPropertyValue(string propertyId);

		public abstract void SetPropertyValue(string propertyId, Object value);

		protected abstract void BuildDefinition(EditorDefinitionBuilder builder);
		#endregion

		#region Private Methods
		private void BuildDefinition()
		{
			schema = new EditorDefinitionSchema();
			var builder = new EditorDefinitionBuilder(schema);
			BuildDefinition(builder);
		}
		#endregion
	}
}
