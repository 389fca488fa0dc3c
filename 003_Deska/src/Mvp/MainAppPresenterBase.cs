/*
 * Base for the main window presenter. Run hands control to the view, and the view's Shown event is
 * published as a MainFormShown message through the event aggregator. As a GenericGuiEvent
 * listener, the presenter also tracks whether a modal task is running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Events;
using Deska.EventHandling;

namespace Deska.Mvp
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MainAppPresenterBase<TView> : ScreenPresenterBase<TView>, IMainAppPresenter, IListener<GenericGuiEvent> 
        where TView : IMainAppView
    {
        /// <summary>
        /// True between an EnteredModalMode and an ExitedModalMode message; subclasses read it
        /// through InTaskRunningMode.
        /// </summary>
        private bool inTaskRunningMode;
        private readonly IEventAggregator eventAggregator;

        protected MainAppPresenterBase(TView view, IEventAggregator eventAggregator)
            : base(view)
        {
            this.eventAggregator = eventAggregator;
            view.Shown += OnShown;
        }

        public void Run()
        {
            View.Run();
        }

        protected IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
        }

        protected bool InTaskRunningMode
        {
            get { return inTaskRunningMode; }
        }

        [SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers")]
        protected virtual void OnShown(object sender, EventArgs e)
        {
            eventAggregator.SendMessage(new GenericGuiEvent(GenericGuiEventType.MainFormShown));
            
        }

        /// <summary>
        /// Only the two modal event types change state; every other event type is ignored.
        /// </summary>
        public void HandleEvent(GenericGuiEvent message)
        {
            switch (message.EventType)
            {
            case GenericGuiEventType.EnteredModalMode:
                inTaskRunningMode = true;
                break;
            case GenericGuiEventType.ExitedModalMode:
                inTaskRunningMode = false;
                break;
            }
        }
    }
}
