/*
 * Turns mouse, keyboard, wheel, timer and context-menu input from the map display into events on a
 * state machine, whose states pan, zoom, highlight hovered elements, drive selection handles and
 * toggle a selection mode. Each input handler first stores its event args in
 * lastTouchScreenEventData and then fires an event, so every state action reads the pointer
 * position from that field. The selected element and its handles are rebuilt from
 * touchableMapAreas after each paint, and selection changes are published through the event
 * aggregator. Pan and zoom go through a navigator taken from the map's current projection, which
 * is swapped whenever the projection changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Deska.EventHandling;
using Deska.Infrastructure;
using Deska.Mvp;
using Deska.Texo;
using Deska.Texo.Menus;
using log4net;
using Valtenor.Common.Events;
using Karta.Infrastructure;
using Karta.MapPainting;
using Karta.Painting;
using Karta.StateMachines;

namespace Karta.MapControlling
{
	public class MapDisplayController : DockablePresenterBase<IMapDisplay>, IMapDisplayController,
		IListener<ObjectsSelectedEvent>, IListener<ObjectUpdatedEvent>, IListener<ObjectDeletedEvent>, IListener<ObjectReplacedEvent>
	{
		/// <summary>
		/// Key-press characters, compared case-sensitively: 's' switches to selection mode and 'a'
		/// back to normal. The press is still passed on to keyboardHandler afterwards.
		/// </summary>
		public const char KeyCharSelectionMode = 's';
		public const char KeyCharNormalMode = 'a';
		/// <summary>
		/// Tags the context menu's group of the selected element's items.
		/// </summary>
		private const string ElementMenuGroupTag = "element";

		/// <summary>
		/// Pixel tolerance used when looking up which map elements a click in selection mode
		/// touched.
		/// </summary>
		public const int MaxTouchableDistance = 5;
		/// <summary>
		/// Base of the wheel zoom factor, raised to the power of the notch count: 3 notches give
		/// 1.02^3 ≈ 1.0612 and -3 give about 0.9423.
		/// </summary>
		public const double ZoomWheelSpeed = 1.02;

		private static readonly ILog log = LogManager.GetLogger(typeof (MapDisplayController));

		/// <summary>
		/// Built in SetupStateMachine and starting in Default; all input reaches the controller's
		/// behaviour through FireEvent on it.
		/// </summary>
		IStateMachine<MapControllerState, MapControllerEvent> controllerStateMachine;
		/// <summary>
		/// Modifiers from the last key down or up. Comparing them with the new ones lets Shift and
		/// Ctrl events fire only on a change, and they are passed to selectionController on clicks.
		/// </summary>
		private Keys currentKeyModifiers;
		/// <summary>
		/// Its Options flags are Interactive as the base, with HighSpeed added while panning and
		/// Selection added in selection mode. The same instance is handed to the painter on every
		/// paint.
		/// </summary>
		MapRenderingSettings currentMapRenderingSettings = new MapRenderingSettings();
		private readonly IMap map;
		readonly IMapPainter mapPainter;
		readonly IEventAggregator eventAggregator;
		/// <summary>
		/// Replaced each time the map projection changes, because it is created by that projection.
		/// </summary>
		IMapNavigator mapNavigator;
		private IMapElementsSelectionController selectionController;
		private readonly IErrorReporter errorReporter;
		/// <summary>
		/// Starts as an empty args object, so state actions that read it before any input do not
		/// meet null.
		/// </summary>
		TouchScreenEventArgs lastTouchScreenEventData = new TouchScreenEventArgs();
		readonly IMapDisplayControllerTimer timer;
		IDisplayHighlighter displayHighlighter;
		readonly IKeyboardHandler keyboardHandler;
		ITouchableMapAreas touchableMapAreas;
		readonly IContextMenuController contextMenuController;

		/// <summary>
		/// The ActivateOnHover area under the pointer, which gets the hover highlight.
		/// </summary>
		ITouchableMapElementControlArea currentlyHoveringControlArea;
		/// <summary>
		/// The selection handle last found under the pointer. It sets the cursor, and control
		/// events are delegated to it.
		/// </summary>
		ITouchableMapElementControlArea currentlyActiveSelectionArea;
		ITouchableMapElement selectedElement;
		/// <summary>
		/// Readonly, so it is cleared and refilled in place by RecreateSelectionHandles instead of
		/// being reassigned.
		/// </summary>
		readonly List<ITouchableMapElementControlArea> selectedElementHandles = new List<ITouchableMapElementControlArea>();
		/// <summary>
		/// Kept so its viewport can be released and its parameter event unsubscribed when the map
		/// switches projection.
		/// </summary>
		private IMapProjectionSystem currentMapProjection;

		public MapDisplayController(IMapDisplay mapDisplay, IMainMapContext mainMapContext, IMapPainter mapPainter,
		                            IEventAggregator eventAggregator, IKeyboardHandler keyboardHandler,
		                            IMapDisplayControllerTimer timer, IMapElementsSelectionController selectionController, IErrorReporter errorReporter,
		                            ITexoAutoFactory texoAutoFactory)
			: base( mapDisplay )
		{
			this.map = mainMapContext.MainMap;
			this.mapPainter = mapPainter;
			this.eventAggregator = eventAggregator;
			this.keyboardHandler = keyboardHandler;
			this.displayHighlighter = mapDisplay.DisplayHighlighter;
			this.timer = timer;
			this.selectionController = selectionController;
			this.errorReporter = errorReporter;
			this.contextMenuController = texoAutoFactory.CreateContextMenuController( mapDisplay.ContextMenuElement );

			currentMapRenderingSettings.Options = MapRenderingOptions.Interactive;

			touchableMapAreas = new TouchableMapAreas();

			// With no previous projection this only attaches to the map's projection; it creates
			// mapNavigator, which wheel, zoom and pan actions depend on.
			OnMapProjectionChanged(null, EventArgs.Empty);

			mapDisplay.AssignController( this );
			// The state machine must exist before the subscriptions below, since every subscribed
			// handler fires events on it.
			SetupStateMachine();
			SubscribeToMapEvents();
			SubscribeToMapTouchScreenEvents();
			SubscribeToMapDisplayEvents();
			SubscribeToTimerEvents();
		}

		public MapRenderingSettings CurrentMapRenderingSettings
		{
			get { return currentMapRenderingSettings; }
		}

		public Keys CurrentKeyModifiers
		{
			get { return currentKeyModifiers; }
		}

		public TouchScreenEventArgs LastTouchScreenEventData
		{
			get { return lastTouchScreenEventData; }
		}

		public ITouchableMapElement SelectedMapElement
		{
			get { return selectedElement; }
		}

		/// <summary>
		/// Builds a synthetic one-click right-button event at the current mouse position and
		/// records it, so state actions use that point. In Default this clears the selection; in
		/// HoveringMapElement it selects the hovered element.
		/// </summary>
		public void RaiseRightMouseClickEvent()
		{
			var eventArgs = new TouchScreenEventArgs();
			eventArgs.Buttons = MouseButtons.Right;
			eventArgs.Clicks = 1;
			eventArgs.TouchPoint = View.CurrentMousePosition;
			RecordMouseLocation( eventArgs );
			controllerStateMachine.FireEvent( MapControllerEvent.RightMouseButtonClickEvent );
		}

		public void SelectMapElement(ITouchableMapElement mapElement)
		{
			// Publishing reads selectedElement.EditableObject, so mapElement must not be null
			// here.
			SelectMapElementWithoutRaisingEvents( mapElement );
			SendMessageThatElementHasBeenSelected();
		}

		public bool IsMapElementSelectedAndHovering
		{
			// Depends on currentlyActiveSelectionArea, which is set whenever the controller looks
			// up a handle under the pointer.
			get { return selectedElement != null && currentlyActiveSelectionArea != null; }
		}

		public IDisplayHighlighter DisplayHighlighter
		{
			get { return displayHighlighter; }
		}

		public bool ShouldPaintBackground
		{
			// Matches PaintMap, which skips map painting for a missing or empty map.
			get { return map == null || map.IsEmpty; }
		}

		public ITouchableMapAreas TouchableMapAreas
		{
			get { return touchableMapAreas; }
		}

		public void PaintMap( IPainter painter )
		{
			// Highlighting is invalidated on every paint, including paints that skip the map
			// itself.
			displayHighlighter.InvalidateAllHighlighting();

			if( map != null && ! map.IsEmpty && ! map.PaintingSuspended )
			{
				try
				{
					// The painter receives touchableMapAreas, from which hover areas and selection
					// handles are later looked up.
					mapPainter.PaintMap( map, painter, touchableMapAreas, currentMapRenderingSettings );
				}
				catch( Exception ex )
				{
					// The error is reported to the user and then rethrown, so the caller's paint
					// still fails.
					OnMapPaintError( ex );
					throw;
				}
			}

			// Runs even when painting was skipped, so the handle list always reflects the current
			// touchable areas.
			RecreateSelectionHandles();
		}
    
    /// <summary>
    /// Paints the selection handles around the selected map element.
    /// </summary>
    public void PaintSelectionHandles()
    {
      // Passing null selects the parameterless UpdateSelectionHandles overload.
      RenderSelectionHandles( null );
    }

    /// <summary>
    /// Selection, update and replace messages are received but ignored; only deletion changes the
    /// display.
    /// </summary>
    public void HandleEvent( ObjectsSelectedEvent message )
    {
    }

	public void HandleEvent( ObjectUpdatedEvent message )
	{
	}

	public void HandleEvent( ObjectReplacedEvent message )
	{
	}

	public void HandleEvent(ObjectDeletedEvent message)
	{
		if (selectedElement == null)
		{
			return;
		}
		
		// Only the deletion of the selected element's editable object clears the selection; any
		// other deletion is ignored.
		if (message.Obj == selectedElement.EditableObject)
		{
			DeselectAllElements(null);
		}
	}

	/// <summary>
	/// Detaches every handler added to the map in SubscribeToMapEvents and to the projection in
	/// OnMapProjectionChanged, after disposing the timer.
	/// </summary>
	protected override void DisposeOfManagedResources()
		{
			base.DisposeOfManagedResources();
			timer.Dispose();
			map.MapProjectionChanged -= OnMapProjectionChanged;
			map.LayerAdded -= OnMapUpdated;
			map.LayerRemoved -= OnMapUpdated;
			map.LayerUpdated -= OnMapUpdated;
			if( currentMapProjection != null )
			{
				currentMapProjection.MapProjectionParametersChanged -= OnMapProjectionParametersChanged;
			}
		}

		/// <summary>
		/// Drops any hover highlight so the newly selected element shows only its handles. Unlike
		/// SelectMapElement, nothing is published here.
		/// </summary>
		private void SelectMapElementWithoutRaisingEvents( ITouchableMapElement mapElement )
		{
			if( currentlyHoveringControlArea != null )
			{
				currentlyHoveringControlArea.UnhighlightMapElement( displayHighlighter );
			}

			selectedElement = mapElement;
			RefreshSelectedElementSelectionHandles();
		}

		void RefreshSelectedElementSelectionHandles()
		{
			// Clears the old handles first, then rebuilds them from the current areas and redraws
			// them.
			displayHighlighter.ClearSelectionHandles();
			RecreateSelectionHandles();
			RenderSelectionHandles( null );
		}

		void OnMapProjectionParametersChanged(object sender, EventArgs e)
		{
			RefreshMapDisplay();
		}

		void OnMapPaintError(Exception ex)
		{
			if (log.IsDebugEnabled)
			{
				log.Debug( "OnMapPaintError" );
			}

			errorReporter.ReportError(ex);
		}

		void RefreshMapDisplay()
		{
			View.RefreshDisplay();
		}

    /// <summary>
    /// Shift and Ctrl events fire only on a transition to pressed. For example, old modifiers Shift
    /// and new Shift|Control fire only CtrlPressedEvent, so auto-repeat does not refire them.
    /// Escape fires on every key down.
    /// </summary>
    void MapTouchScreen_OnKeyDown( object sender, TouchScreenEventArgs e )
    {
      var oldKeyModifiers = currentKeyModifiers;

      currentKeyModifiers = e.KeyModifiers;

      if( ( ( oldKeyModifiers & Keys.Shift ) == 0 ) && e.IsShiftPressed )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.ShiftPressedEvent );
      }

      if( ( ( oldKeyModifiers & Keys.Control ) == 0 ) && e.IsControlPressed )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.CtrlPressedEvent );
      }

	    if( e.KeyCode == Keys.Escape )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.EscapePressedEvent );
      }

      // Every key down also goes to the keyboard handler under the "map" context, after the state
      // machine has seen it.
      keyboardHandler.HandleKey(e.Keys, "map");
    }

    void MapTouchScreen_OnKeyPress( object sender, TouchScreenEventArgs e )
    {
      // Only these two characters drive the state machine; every character is still forwarded
      // below.
      if( e.KeyPressedChar == KeyCharSelectionMode )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.KeySelectionModePressedEvent );
      }
      else if( e.KeyPressedChar == KeyCharNormalMode )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.KeyNormalModePressedEvent );
      }

      keyboardHandler.HandleKey(e.KeyPressedChar, "map");
    }

    /// <summary>
    /// Opening is a right click: it selects a hovered element, or clears the selection over empty
    /// map. The selected element's items replace the previous element's; with none, the menu does
    /// not open.
    /// </summary>
    void MapTouchScreen_OnContextMenuOpening( object sender, CancelEventArgs e )
    {
      // The right click is raised first, so selectedElement reflects what is under the pointer
      // before its items are gathered.
      RaiseRightMouseClickEvent();
      // Removed before the cancel check, so a menu that does not open still loses the previous
      // element's items.
      contextMenuController.RemoveMenuGroup( ElementMenuGroupTag );

      var menuGroup = new MenuGroup { Tag = ElementMenuGroupTag };
      if( selectedElement != null )
      {
        foreach( var menuItem in selectedElement.ListElementMenuItems() )
        {
          menuGroup.AddMenuComponent( menuItem );
        }
      }

      e.Cancel = menuGroup.Items.Count == 0;
      if( e.Cancel )
      {
        return;
      }

      // The empty second group puts a separator tagged with the element group under its items,
      // which is what RemoveMenuGroup finds them by.
      var menuStructure = new MenuItemsList( null );
      menuStructure.AddGroup( menuGroup );
      menuStructure.AddGroup( new MenuGroup() );
      contextMenuController.RegisterMenuStructure( menuStructure );
    }

    /// <summary>
    /// Mirrors key down: Shift and Ctrl events fire only when a held key is released. Key up is not
    /// forwarded to the keyboard handler.
    /// </summary>
    void MapTouchScreen_OnKeyUp( object sender, TouchScreenEventArgs e )
    {
      var oldKeyModifiers = currentKeyModifiers;

      currentKeyModifiers = e.KeyModifiers;

      if( ( ( oldKeyModifiers & Keys.Shift ) != 0 ) && ! e.IsShiftPressed )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.ShiftUnpressedEvent );
      }

      if( ( ( oldKeyModifiers & Keys.Control ) != 0 ) && ! e.IsControlPressed )
      {
        controllerStateMachine.FireEvent( MapControllerEvent.CtrlUnpressedEvent );
      }
    }

    void MapTouchScreen_OnMouseClick(object sender, TouchScreenEventArgs e)
		{
			// The event args are recorded before firing, so state actions see this click's
			// position.
			RecordMouseLocation( e );
			controllerStateMachine.FireEvent( MapControllerEvent.LeftMouseButtonClickEvent );
		}

		void MapTouchScreen_OnMouseDoubleClick(object sender, TouchScreenEventArgs e)
		{
			RecordMouseLocation( e );
			controllerStateMachine.FireEvent( MapControllerEvent.LeftMouseButtonDoubleClickEvent );
		}

		void MapTouchScreen_OnMouseDown(object sender, TouchScreenEventArgs e)
		{
			// The location is recorded for every button, but only the left button drives the state
			// machine here. A press gives the display the keyboard, so the mode keys reach it.
			View.Focus();
			// Recording happens before the button check, so even right and middle presses update
			// the pointer position.
			RecordMouseLocation( e );

			if( ( e.Buttons & MouseButtons.Left ) != 0 )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.LeftMouseButtonPressedEvent );
			}
		}

		/// <summary>
		/// The current state decides what a move means: hover tracking, panning, or resizing the
		/// zoom rectangle.
		/// </summary>
		void MapTouchScreen_OnMouseMove(object sender, TouchScreenEventArgs e)
		{
			RecordMouseLocation( e );
			controllerStateMachine.FireEvent( MapControllerEvent.MouseMovedEvent );
		}

		void MapTouchScreen_OnMouseUp(object sender, TouchScreenEventArgs e)
		{
			RecordMouseLocation( e );

			if( ( e.Buttons & MouseButtons.Left ) != 0 )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.LeftMouseButtonUnpressedEvent );
			}
		}

		void MapTouchScreen_OnMouseWheel(object sender, TouchScreenEventArgs e)
		{
			RecordMouseLocation( e );
			controllerStateMachine.FireEvent( MapControllerEvent.MouseWheelTurnedEvent );
		}

		/// <summary>
		/// Only the reference is stored. Every state action reads its touch point from here, so
		/// this must run before FireEvent.
		/// </summary>
		private void RecordMouseLocation(TouchScreenEventArgs touchScreenEventArgs)
		{
			lastTouchScreenEventData = touchScreenEventArgs;
		}

		/// <summary>
		/// panningData and zoomSelectionData are captured by the lambdas below, carrying the anchor
		/// point and rectangle corners from entering actions to move actions. WaitForPan and
		/// SelectingWaitForPan share the same panningData.
		/// </summary>
		private void SetupStateMachine()
		{
			var panningData = new PanningData();
			var zoomSelectionData = new ZoomSelectionData();

			var stDef = new SmartStateMachineDefinition<MapControllerState, MapControllerEvent, object>();

			// Home state. Hover and handle events are fired from OnDefaultStateMouseMoved; a left
			// press waits for a pan; Shift prepares a zoom rectangle; 's' enters selection mode.
			stDef.ForState( MapControllerState.Default )
				.WhenEnteringDo( x =>
				                 	{
				                 		currentMapRenderingSettings.Options = MapRenderingOptions.Interactive;
				                 		View.SetCursor( MapDisplayCursorType.NormalSelect );
				                 	} )
				.WhenEventDo( MapControllerEvent.MouseMovedEvent, OnDefaultStateMouseMoved )
				.WhenEventDo( MapControllerEvent.MouseWheelTurnedEvent, ZoomByMouseWheel )
				.WhenEventDo( MapControllerEvent.LeftMouseButtonDoubleClickEvent, OnDoubleClickZoomIn )
				.WhenEventDo( MapControllerEvent.RightMouseButtonClickEvent, DeselectAllElements )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonPressedEvent, MapControllerState.WaitForPan )
				.WhenEventChangeState(
					MapControllerEvent.ShiftPressedEvent, MapControllerState.PrepareForZoomSelection )
				.WhenEventChangeState(
					MapControllerEvent.KeySelectionModePressedEvent, MapControllerState.SelectingDefault )
				.WhenEventChangeState(
					MapControllerEvent.MapElementHover, MapControllerState.HoveringMapElement )
				.WhenEventChangeState(
					MapControllerEvent.SelectionHandleHover, MapControllerState.HoveringSelectionHandle );

			// The right click is routed to the same handler as a left press, so both select the
			// hovered element.
			stDef.ForState( MapControllerState.HoveringMapElement )
				.WhenEnteringDo( OnHoveringStateEntering )
				.WhenEventDo( MapControllerEvent.MouseMovedEvent, OnHoveringStateMouseMoved )
				.WhenEventDo( MapControllerEvent.MouseWheelTurnedEvent, OnHoveringStateMouseWheelTurned )
				.WhenEventDo( MapControllerEvent.LeftMouseButtonPressedEvent, OnHoveringStateLeftClick )
				.WhenEventDo( MapControllerEvent.RightMouseButtonClickEvent, OnHoveringStateLeftClick )
				.WhenEventChangeState(
					MapControllerEvent.MapElementUnhover, MapControllerState.Default )
				.WhenEventChangeState(
					MapControllerEvent.SelectionHandleHover, MapControllerState.HoveringSelectionHandle );

			// The pointer is over one of the selected element's handles. SelectionHandleHover is
			// fired again by OnHoveringSelectionHandleMouseMoved when the pointer moves onto a
			// different handle.
			stDef.ForState( MapControllerState.HoveringSelectionHandle )
				.WhenEnteringDo( OnHoveringSelectionHandleEntering )
				.WhenEventDo( MapControllerEvent.MouseMovedEvent, OnHoveringSelectionHandleMouseMoved )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonPressedEvent, MapControllerState.ControllingSelectionHandle )
				.WhenEventChangeState(
					MapControllerEvent.SelectionHandleHover, MapControllerState.HoveringSelectionHandle )
				.WhenEventChangeState(
					MapControllerEvent.SelectionHandleUnhover, MapControllerState.Default );

			// Every event except relinquishing is forwarded to the active handle, which returns
			// true to give control back. On leaving, the handles are rebuilt from the touchable
			// areas and redrawn.
			stDef.ForState( MapControllerState.ControllingSelectionHandle )
				.WhenEnteringDo( OnControllingSelectionHandleEntered )
				.WhenEventsDo( x => x != MapControllerEvent.SelectionHandleRelinquishedControl,
				               OnControllingSelectionHandleEventOccurred )
				.WhenEventChangeState(
					MapControllerEvent.SelectionHandleRelinquishedControl, MapControllerState.HoveringSelectionHandle )
				.WhenLeavingDo( x =>
				                 	{
				                 		RecreateSelectionHandles();
				                 		RenderSelectionHandles( null );
				                 	} );

			stDef.ForState(MapControllerState.ClickOnMap)
				.WhenEnteringDo(x =>
				                	{
				                		var touchData = new FindTouchedMapElementsData(LastTouchScreenEventData.TouchPoint.X, LastTouchScreenEventData.TouchPoint.Y, MaxTouchableDistance);
				                		map.FindTouchedElements(touchData, map.MapProjection);
				                		if (touchData.TouchedElements.Count > 0)
				                		{
				                			selectionController.MapElementTouched(touchData.TouchedElements[0].MapElement, currentKeyModifiers);
				                		}
				                		else
				                		{
				                			selectionController.NothingTouched(currentKeyModifiers);
				                		}
				                	})
				.WhenEventChangeState(MapControllerEvent.LeftMouseButtonUnpressedEvent, MapControllerState.Default);

			// The pressed screen point is unprojected into a map point and kept as the pan anchor.
			// A move or the timer starts panning; a release before either deselects everything, so
			// a plain click on the map clears the selection.
			stDef.ForState( MapControllerState.WaitForPan )
				.WhenEnteringDo( x =>
				                 	{
				                 		panningData.DraggedMapPoint = map.MapProjection.Unproject( LastTouchScreenEventData.TouchPoint.ToGeometryPoint() );
				                 		timer.StartWaitForPanTimer();
				                 	} )
				.WhenEventDo( MapControllerEvent.LeftMouseButtonDoubleClickEvent, OnDoubleClickZoomIn )
				.WhenLeavingDo( x => timer.StopWaitForPanTimer() )
				.WhenEventChangeState(
					MapControllerEvent.MouseMovedEvent, MapControllerState.Panning )
				.WhenEventDoAndChangeState(
					MapControllerEvent.LeftMouseButtonUnpressedEvent,
					DeselectAllElements, MapControllerState.Default )
				.WhenEventChangeState(
					MapControllerEvent.WaitForPanTimerEvent, MapControllerState.Panning );

			// Entering adds HighSpeed to the rendering options. Each move asks the navigator to
			// move the map by the anchored map point and the current screen point.
			stDef.ForState( MapControllerState.Panning )
				.WhenEnteringDo( x =>
				                 	{
				                 		currentMapRenderingSettings.Options |= MapRenderingOptions.HighSpeed;
				                 		View.SetCursor( MapDisplayCursorType.Move );
				                 	} )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonUnpressedEvent, MapControllerState.Default )
				.WhenEventDo( MapControllerEvent.MouseMovedEvent, x =>
				                                                   	{
				                                                   		mapNavigator.MoveByReferencePoint( panningData.DraggedMapPoint,
				                                                   		                                   LastTouchScreenEventData.
				                                                   		                                   	TouchPoint.
				                                                   		                                   	ToGeometryPoint() );
				                                                   	} )
				.WhenLeavingDo( x =>
				                 	{
				                 		// Resetting to Interactive drops HighSpeed, and the
				                 		// refresh repaints the map at normal rendering after the
				                 		// drag.
				                 		currentMapRenderingSettings.Options = MapRenderingOptions.Interactive;
				                 		View.RefreshDisplay();
				                 	} );

			// Held Shift shows the precision cursor. A left press starts the rectangle; releasing
			// Shift or pressing Escape goes back without zooming.
			stDef.ForState(MapControllerState.PrepareForZoomSelection)
				.WhenEnteringDo(x => View.SetCursor(MapDisplayCursorType.PrecisionSelect))
				.WhenEventChangeState(MapControllerEvent.ShiftUnpressedEvent, MapControllerState.Default)
				.WhenEventChangeState(MapControllerEvent.EscapePressedEvent, MapControllerState.Default)
				.WhenEventChangeState(MapControllerEvent.LeftMouseButtonPressedEvent, MapControllerState.ZoomSelection);

			// Both corners start at the press point, and each move updates the second corner and
			// redraws the rectangle. For example, a press at (100,50) and a release after dragging
			// to (300,200) call ZoomToViewArea(100,50,300,200). Escape leaves without zooming, and
			// leaving always clears the rectangle.
			stDef.ForState(MapControllerState.ZoomSelection)
				.WhenEnteringDo(x =>
				                	{
				                		zoomSelectionData.StartingPoint = LastTouchScreenEventData.TouchPoint;
				                		zoomSelectionData.CurrentPoint = LastTouchScreenEventData.TouchPoint;
				                	})
				.WhenLeavingDo(x => displayHighlighter.ClearSelectionRectangle())
				.WhenEventChangeState(MapControllerEvent.LeftMouseButtonUnpressedEvent, MapControllerState.Default,
					x => mapNavigator.ZoomToViewArea(zoomSelectionData.StartingPoint.X, zoomSelectionData.StartingPoint.Y,
					                                 zoomSelectionData.CurrentPoint.X, zoomSelectionData.CurrentPoint.Y))
				.WhenEventChangeState(MapControllerEvent.EscapePressedEvent, MapControllerState.Default)
				.WhenEventDo(MapControllerEvent.MouseMovedEvent, x =>
				                                                 	{
				                                                 		zoomSelectionData.CurrentPoint = LastTouchScreenEventData.TouchPoint;
				                                                 		displayHighlighter.DrawSelectionRectangle(
				                                                 			zoomSelectionData.StartingPoint.X,
				                                                 			zoomSelectionData.StartingPoint.Y,
				                                                 			zoomSelectionData.CurrentPoint.X,
				                                                 			zoomSelectionData.CurrentPoint.Y);
				                                                 	});

			// Selection mode adds the Selection rendering flag and repaints; 'a' returns to
			// Default, whose leaving action restores plain Interactive.
			stDef.ForState( MapControllerState.SelectingDefault )
				.WhenEnteringDo( x =>
				                 	{
				                 		currentMapRenderingSettings.Options |= MapRenderingOptions.Selection;
				                 		View.SetCursor( MapDisplayCursorType.LinkSelect );
				                 		View.RefreshDisplay();
				                 	} )
				.WhenEventChangeState(
					MapControllerEvent.KeyNormalModePressedEvent, MapControllerState.Default )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonPressedEvent, MapControllerState.SelectingWaitForPan )
				.WhenLeavingDo( x =>
				                 	{
				                 		currentMapRenderingSettings.Options = MapRenderingOptions.Interactive;
				                 		View.RefreshDisplay();
				                 	} );

			// Same anchoring and timer as WaitForPan, but a click ends it by hit-testing.
			stDef.ForState( MapControllerState.SelectingWaitForPan )
				.WhenEnteringDo( x =>
				                 	{
				                 		panningData.DraggedMapPoint = map.MapProjection.Unproject( LastTouchScreenEventData.TouchPoint.ToGeometryPoint() );
				                 		timer.StartWaitForPanTimer();
				                 	} )
				.WhenLeavingDo( x => timer.StopWaitForPanTimer() )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonClickEvent, MapControllerState.SelectingDefault,
					x =>
						{
							// The first touched element within MaxTouchableDistance goes to
							// selectionController together with the current modifiers; with none,
							// NothingTouched is reported instead.
							var touchData = new FindTouchedMapElementsData(LastTouchScreenEventData.TouchPoint.X, LastTouchScreenEventData.TouchPoint.Y, MaxTouchableDistance);
							map.FindTouchedElements(touchData, map.MapProjection);
							if (touchData.TouchedElements.Count > 0)
							{
								selectionController.MapElementTouched(touchData.TouchedElements[0].MapElement, currentKeyModifiers);
							}
							else
							{
								selectionController.NothingTouched(currentKeyModifiers);
							}
						})
				.WhenEventChangeState(
					MapControllerEvent.MouseMovedEvent, MapControllerState.SelectingPanning )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonUnpressedEvent, MapControllerState.SelectingDefault )
				.WhenEventChangeState(
					MapControllerEvent.WaitForPanTimerEvent, MapControllerState.SelectingPanning );

			stDef.ForState( MapControllerState.SelectingPanning )
				.WhenEnteringDo( x =>
				                 	{
				                 		currentMapRenderingSettings.Options |= MapRenderingOptions.HighSpeed;
				                 		View.SetCursor( MapDisplayCursorType.Move );
				                 	} )
				.WhenEventChangeState(
					MapControllerEvent.LeftMouseButtonUnpressedEvent, MapControllerState.SelectingDefault )
				.WhenEventDo( MapControllerEvent.MouseMovedEvent, x =>
				                                                   	{
				                                                   		mapNavigator.MoveByReferencePoint( panningData.DraggedMapPoint,
				                                                   		                                   LastTouchScreenEventData.
				                                                   		                                   	TouchPoint.
				                                                   		                                   	ToGeometryPoint() );
				                                                   	} )
				.WhenLeavingDo( x =>
				                 	{
				                 		// Unlike plain panning, this keeps the Selection flag, so
				                 		// the display stays in selection mode after the drag.
				                 		currentMapRenderingSettings.Options = MapRenderingOptions.Interactive | MapRenderingOptions.Selection;
				                 		View.RefreshDisplay();
				                 	} );

			// The machine starts in Default with a null context object.
			controllerStateMachine = new SmartStateMachine<MapControllerState, MapControllerEvent, object>(
				stDef, MapControllerState.Default, null );
		}

		void SubscribeToMapEvents()
		{
			map.MapProjectionChanged += OnMapProjectionChanged;
			map.LayerAdded += OnMapUpdated;
			map.LayerRemoved += OnMapUpdated;
			map.LayerUpdated += OnMapUpdated;
		}

		void ZoomByMouseWheel(object obj)
		{
			// The wheel factor is centred on the pointer. For example, 2 notches give 1.02^2 =
			// 1.0404, and 0 notches give a factor of 1.
			mapNavigator.ZoomBy( Math.Pow( ZoomWheelSpeed, lastTouchScreenEventData.MouseWheelNotches ),
			                     lastTouchScreenEventData.TouchPoint.X,
			                     lastTouchScreenEventData.TouchPoint.Y, false );
		}

		void OnMapUpdated(object sender, MapDataLayerEventArgs e)
		{
			RefreshMapDisplay();
		}

		void OnMapProjectionChanged(object sender, EventArgs e)
		{
			if( currentMapProjection != null )
			{
				// The previous projection is released from the view and unsubscribed before the
				// new one is attached, so only one projection is bound at a time.
				currentMapProjection.ReleaseFromViewport();
				currentMapProjection.MapProjectionParametersChanged -= OnMapProjectionParametersChanged;
			}

			currentMapProjection = map.MapProjection;
			currentMapProjection.AssignToViewport( View );
			// A new navigator comes from the new projection, so pan and zoom always act through
			// the current projection.
			mapNavigator = currentMapProjection.CreateNavigator();
			currentMapProjection.MapProjectionParametersChanged += OnMapProjectionParametersChanged;
		}

		ITouchableMapElementControlArea FindSelectionHandleForPoint( int x, int y )
		{
			// The first handle containing the point wins; null means the point is on no handle.
			foreach( var handle in selectedElementHandles )
			{
				if( handle.IsInside( x, y ) )
				{
					return handle;
				}
			}

			return null;
		}

		void OnDefaultStateMouseMoved( object obj )
		{
			// While an element is selected, only its handles are looked up, and other elements get
			// no hover highlight.
			if( selectedElement != null )
			{
				var controlAreaForPoint = FindSelectionHandleForPoint( lastTouchScreenEventData.TouchPoint.X,
				                                                       lastTouchScreenEventData.TouchPoint.Y );

				// Set even when null, so IsMapElementSelectedAndHovering reflects this last
				// lookup.
				currentlyActiveSelectionArea = controlAreaForPoint;

				if( controlAreaForPoint != null )
				{
					controllerStateMachine.FireEvent( MapControllerEvent.SelectionHandleHover );
				}

				return;
			}

			currentlyHoveringControlArea = touchableMapAreas.FindControlAreaForPoint(
				TouchableMapElementControlAreaOptions.ActivateOnHover,
				lastTouchScreenEventData.TouchPoint.X, lastTouchScreenEventData.TouchPoint.Y );

			if( currentlyHoveringControlArea != null && currentlyHoveringControlArea.MapElement != selectedElement )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.MapElementHover );
			}
		}

		void OnHoveringStateEntering( object obj )
		{
			// currentlyHoveringControlArea was set by OnDefaultStateMouseMoved just before the
			// hover event was fired.
			currentlyHoveringControlArea.HighlightMapElement( displayHighlighter );
			View.SetCursor( MapDisplayCursorType.LinkSelect );
		}

		void OnHoveringStateMouseMoved( object obj )
		{
			var foundControlArea = touchableMapAreas.FindControlAreaForPoint(
				TouchableMapElementControlAreaOptions.ActivateOnHover,
				lastTouchScreenEventData.TouchPoint.X, lastTouchScreenEventData.TouchPoint.Y );

			// The same area as before means nothing changes. A different area moves the highlight
			// without leaving the state, and no area returns the machine to Default.
			if( foundControlArea == currentlyHoveringControlArea )
			{
				return;
			}

			if( currentlyHoveringControlArea != null )
			{
				currentlyHoveringControlArea.UnhighlightMapElement( displayHighlighter );
				currentlyHoveringControlArea = null;
			}

			if( foundControlArea != null )
			{
				// do not highlight selected map element since it will have selection handles
				if( ! ( selectedElement != null && foundControlArea.MapElement == selectedElement ) )
				{
					foundControlArea.HighlightMapElement( displayHighlighter );
				}

				currentlyHoveringControlArea = foundControlArea;
			}
			else
			{
				controllerStateMachine.FireEvent( MapControllerEvent.MapElementUnhover );
			}
		}

		void OnHoveringStateMouseWheelTurned( object obj )
		{
			// The hover area is cleared before zooming; the state stays HoveringMapElement until
			// the next move finds no area.
			if( currentlyHoveringControlArea != null )
			{
				currentlyHoveringControlArea.UnhighlightMapElement( displayHighlighter );
				currentlyHoveringControlArea = null;
			}

			ZoomByMouseWheel( null );
		}

		/// <summary>
		/// Selects the hovered element directly, without selectionController, and rebuilds its
		/// handles from the touchable areas.
		/// </summary>
		void OnHoveringStateLeftClick( object obj )
		{
			if( currentlyHoveringControlArea == null )
			{
				return;
			}

			var mapElement = currentlyHoveringControlArea.MapElement;
			currentlyHoveringControlArea.UnhighlightMapElement( displayHighlighter );
			displayHighlighter.ClearSelectionHandles();

			selectedElement = mapElement;
			RecreateSelectionHandles();
			RenderSelectionHandles( null );


			var activeSelectionArea = FindSelectionHandleForPoint( lastTouchScreenEventData.TouchPoint.X,
			                                                       lastTouchScreenEventData.TouchPoint.Y );

			// If the pointer is on none of the new handles, the machine goes back to Default and
			// no selection message is sent on this path.
			if( activeSelectionArea == null )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.MapElementUnhover );
			}
			else
			{
				currentlyActiveSelectionArea = activeSelectionArea;
				controllerStateMachine.FireEvent( MapControllerEvent.SelectionHandleHover );
				SendMessageThatElementHasBeenSelected();
			}
		}

		void OnHoveringSelectionHandleEntering( object obj )
		{
			// Each handle supplies its own cursor.
			View.SetCursor( currentlyActiveSelectionArea.CursorType );
		}

		void OnHoveringSelectionHandleMouseMoved( object obj )
		{
			ITouchableMapElementControlArea foundControlArea = null;

			// The loop keeps the last handle that contains the point.
			foreach( var element in selectedElementHandles )
			{
				if( element.IsInside( lastTouchScreenEventData.TouchPoint.X, lastTouchScreenEventData.TouchPoint.Y ) )
				{
					foundControlArea = element;
				}
			}

			if( foundControlArea == null )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.SelectionHandleUnhover );
				return;
			}

			if( foundControlArea != currentlyActiveSelectionArea )
			{
				currentlyActiveSelectionArea = foundControlArea;
				controllerStateMachine.FireEvent( MapControllerEvent.SelectionHandleHover );
			}
		}

		void DeselectAllElements( object obj )
		{
			// Publishing with a null collection, cast so the IEnumerable constructor is chosen,
			// announces that nothing is selected.
			displayHighlighter.ClearSelectionHandles();
			selectedElement = null;
      eventAggregator.SendMessage(new ObjectsSelectedEvent((IEnumerable)null));
		}

		void OnControllingSelectionHandleEntered( object obj )
		{
			// The selection is published before the handle takes control, and the handle is given
			// this controller.
			SendMessageThatElementHasBeenSelected();
			currentlyActiveSelectionArea.BeginControl( this );
		}

		void OnControllingSelectionHandleEventOccurred( MapControllerEvent @event, object obj )
		{
			if( currentlyActiveSelectionArea.ProcessControlEvent( @event ) )
			{
				controllerStateMachine.FireEvent( MapControllerEvent.SelectionHandleRelinquishedControl );
			}
		}

		void OnDoubleClickZoomIn( object obj )
		{
			// A fixed factor of 1.1 per double click, centred on the pointer.
			mapNavigator.ZoomBy( 1.1, lastTouchScreenEventData.TouchPoint.X,
			                     lastTouchScreenEventData.TouchPoint.Y, true );
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		void SubscribeToMapDisplayEvents()
		{
			View.MapRedraw += OnMapRedraw;
		}

		void SubscribeToMapTouchScreenEvents()
		{
			View.TouchScreenKeyDown += MapTouchScreen_OnKeyDown;
			View.TouchScreenKeyPress += MapTouchScreen_OnKeyPress;
			View.TouchScreenKeyUp += MapTouchScreen_OnKeyUp;
			View.TouchScreenMouseClick += MapTouchScreen_OnMouseClick;
			View.TouchScreenMouseDoubleClick += MapTouchScreen_OnMouseDoubleClick;
			View.TouchScreenMouseDown += MapTouchScreen_OnMouseDown;
			View.TouchScreenMouseMove += MapTouchScreen_OnMouseMove;
			View.TouchScreenMouseUp += MapTouchScreen_OnMouseUp;
			View.TouchScreenMouseWheel += MapTouchScreen_OnMouseWheel;
			View.TouchScreenContextMenuOpening += MapTouchScreen_OnContextMenuOpening;
		}

		void SubscribeToTimerEvents()
		{
			timer.WaitForPanElapsed += Timer_WaitForPanElapsed;
		}

		void OnMapRedraw( object sender, EventArgs e )
		{
			// A redraw of the view is forwarded as an event; the states defined here give it no
			// action.
			controllerStateMachine.FireEvent( MapControllerEvent.MapRedrawnEvent );
		}

		void SendMessageThatElementHasBeenSelected()
		{
			// Requires a selected element, since its EditableObject is read.
			eventAggregator.SendMessage( new ObjectsSelectedEvent( selectedElement.EditableObject ) );
		}

		void RecreateSelectionHandles()
		{
			displayHighlighter.InvalidateSelectionHandles();

			// Only areas marked ActivateOnSelection for the selected element become handles.
			var controlAreas = touchableMapAreas.FindControlAreasForElement( selectedElement,
			                                                                  TouchableMapElementControlAreaOptions.
			                                                                  	ActivateOnSelection );
			selectedElementHandles.Clear();
			selectedElementHandles.AddRange( controlAreas );

			foreach( var element in selectedElementHandles )
			{
				// Each handle is registered with the highlighter, which draws them in
				// RenderSelectionHandles.
				element.RegisterSelectionHandle( displayHighlighter );
			}
		}

		void RenderSelectionHandles( System.Drawing.Graphics graphics )
		{
			// Every call in this controller passes null, so the parameterless overload is the one
			// used.
			if( graphics != null )
			{
				displayHighlighter.UpdateSelectionHandles( graphics );
			}
			else
			{
				displayHighlighter.UpdateSelectionHandles();
			}
		}

		void Timer_WaitForPanElapsed( object sender, EventArgs e )
		{
			// The timer is started in the wait-for-pan states, which turn this event into panning.
			controllerStateMachine.FireEvent( MapControllerEvent.WaitForPanTimerEvent );
		}
	}
}
