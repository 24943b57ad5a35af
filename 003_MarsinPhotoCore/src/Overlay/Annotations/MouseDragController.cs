/*
 * Turns a press, move and release of the left mouse button into started, dragging and completed
 * callbacks. Events come from a control through ControlReactiveHelpers, or from an Adapter the
 * host feeds by hand. Every left press that passes canStart opens a new move subscription. That
 * subscription reports position pairs until the next left release. IsDragging is true between the
 * started and completed callbacks.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System;
    using System.Drawing;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Reactive;
    using System.Threading;
    using System.Windows.Forms;

    public class MouseDragController
    {
        /// <summary>
        /// Lets a host forward mouse events itself instead of binding to a control; each On* method
        /// pushes into the matching subject.
        /// </summary>
        public class Adapter
        {
            internal Subject<MouseEventArgs> MouseDown { get; } = new Subject<MouseEventArgs>();

            internal Subject<MouseEventArgs> MouseMove { get; } = new Subject<MouseEventArgs>();

            internal Subject<MouseEventArgs> MouseUp { get; } = new Subject<MouseEventArgs>();

            internal IObservable<MouseEventArgs> MouseClick { get; }

            public Adapter()
            {
                // Pairs each down with the next up of the same button; the inner MouseUp
                // subscription ends with that up, so each press gives one click.
                this.MouseClick = MouseDown
                    .SelectMany(down => MouseUp.Where(up => up.Button == down.Button).Take(1));
            }

            public void OnMouseDown(MouseEventArgs e) => this.MouseDown.OnNext(e);

            public void OnMouseMove(MouseEventArgs e) => this.MouseMove.OnNext(e);

            public void OnMouseUp(MouseEventArgs e) => this.MouseUp.OnNext(e);
        }

        /// <summary>
        /// Only positions are kept; the button has already been filtered in whichever constructor
        /// built these streams.
        /// </summary>
        private readonly IObservable<Point> mouseMove;
        private readonly IObservable<Point> mouseUp;
        private readonly IObservable<Point> mouseDown;

        private readonly Action<Point> started;
        private readonly Action<Point, Point> dragging;
        private readonly Action completed;

        /// <summary>
        /// Set by DragStarted and cleared on completion, but the setter is public, so outside code
        /// can change it too.
        /// </summary>
        public bool IsDragging { get; set; }

        public MouseDragController(Control control, Func<Point, bool> canStart, Action<Point> started, Action<Point, Point> dragging, Action completed)
        {
            this.started = started;
            this.dragging = dragging;
            this.completed = completed;

            // Moves from the control are not filtered by button, unlike the adapter constructor,
            // which passes only moves made with the left button held.
            this.mouseMove = control.GetMouseMove().Select(e => e.Location);
            this.mouseUp = control.GetMouseLeftButtonUp().Select(e => e.Location);
            this.mouseDown = control.GetMouseLeftButtonDown().Select(e => e.Location);

            // This subscription lasts as long as its source and is the only thing that calls
            // DragStarted.
            this.mouseDown.Where(canStart).Subscribe(this.DragStarted);
        }

        public MouseDragController(Adapter adapter, Func<Point, bool> canStart, Action<Point> started, Action<Point, Point> dragging, Action completed)
        {
            this.started = started;
            this.dragging = dragging;
            this.completed = completed;

            // Each MouseEventArgs is reduced to its location, after moves without the left button
            // held are dropped.
            this.mouseMove = adapter.MouseMove.Where(e => e.Button == MouseButtons.Left).Select(e => e.Location);
            this.mouseUp = adapter.MouseUp.Where(e => e.Button == MouseButtons.Left).Select(e => e.Location);
            this.mouseDown = adapter.MouseDown.Where(e => e.Button == MouseButtons.Left).Select(e => e.Location);

            this.mouseDown.Where(canStart).Subscribe(this.DragStarted);
        }

        private void DragStarted(Point start)
        {
            // Throttle waits for 1 ms without input and then emits only the latest move, so rapid
            // moves collapse; it emits on a timer thread, so the moves are handed back to the
            // thread that pressed the button (the UI thread) before any callback runs.
            var throttleInterval = TimeSpan.FromMilliseconds(1.0);
            
            // started runs before IsDragging is set, so it still sees false.
            this.started(start);
            this.IsDragging = true;
            // previous is captured by the closure, so dragging receives consecutive pairs such as
            // (start, p1) and then (p1, p2).
            var previous = start;
            // TakeUntil ends the stream at the next left release and then runs the completion
            // callback. A move still held by Throttle at that moment is not passed to dragging.
            this.mouseMove
                .Throttle(throttleInterval)
                .ObserveOn(SynchronizationContext.Current)
                .TakeUntil(this.mouseUp)
                .Subscribe(current =>
                {
                    this.dragging(previous, current);
                    previous = current;
                }, () => 
                {
                    this.IsDragging = false;
                    this.completed();
                });
        }
    }
}
