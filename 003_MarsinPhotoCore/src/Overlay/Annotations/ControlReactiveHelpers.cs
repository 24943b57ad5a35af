/*
 * Extension methods that turn a WinForms control's mouse events into Rx observables, so drag logic
 * can filter and combine them as streams. Each method wraps one control event with
 * Observable.FromEvent. The handler is attached when an observer subscribes and detached when that
 * subscription is disposed, so each subscriber gets its own handler. The two button methods also
 * drop every press or release that is not the left button.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Windows.Forms;

    public static class ControlReactiveHelpers
    {
        public static IObservable<MouseEventArgs> GetMouseMove(this Control control)
        {
            // Nothing is attached to the control until Subscribe is called, so building the
            // observable alone has no effect on the control.
            return Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
                handler => control.MouseMove += handler,
                handler => control.MouseMove -= handler);
        }

        public static IObservable<EventArgs> GetMouseEnter(this Control control)
        {
            return Observable.FromEvent<EventHandler, EventArgs>(
                handler => control.MouseEnter += handler,
                handler => control.MouseEnter -= handler);
        }

        public static IObservable<EventArgs> GetMouseLeave(this Control control)
        {
            return Observable.FromEvent<EventHandler, EventArgs>(
                handler => control.MouseLeave += handler,
                handler => control.MouseLeave -= handler);
        }

        public static IObservable<MouseEventArgs> GetMouseLeftButtonDown(this Control control)
        {
            // The filter runs after the event is raised, so right and middle presses reach the
            // control but never reach subscribers. This is why MouseDragController built on a
            // control only reacts to the left button.
            return Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
                handler => control.MouseDown += handler,
                handler => control.MouseDown -= handler)
                .Where(e => e.Button == MouseButtons.Left);
        }

        public static IObservable<MouseEventArgs> GetMouseLeftButtonUp(this Control control)
        {
            return Observable.FromEvent<MouseEventHandler, MouseEventArgs>(
                handler => control.MouseUp += handler,
                handler => control.MouseUp -= handler)
                .Where(e => e.Button == MouseButtons.Left);
        }
    }
}
