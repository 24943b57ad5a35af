/*
 * Base for annotations built from a list of points, shared by polygon, polyline and spline. Create
 * adds the first point and ExtendTo moves the newest one as the pointer moves. Complete keeps
 * creation open until the annotation is frozen or completion is forced. Subclasses supply
 * DrawInternal, and the dashed pen is used while creating and the solid pen once frozen.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Collections.Generic;
    using System.Drawing;

    public abstract class MultiPointAnnotation : Annotation
    {
        /// <summary>
        /// Points are in percent coordinates; subclasses convert them with PercentsToPixels before
        /// drawing.
        /// </summary>
        private readonly List<PointF> points = new List<PointF>();

        protected MultiPointAnnotation()
        {
        }

        protected MultiPointAnnotation(PointF[] points) : base()
        {
            this.points.AddRange(points);
        }

        protected abstract void DrawInternal(Graphics graphics, Pen pen, Converter converter);

        /// <summary>
        /// Exposes the list itself, not a copy, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<PointF> Points
        {
            get { return this.points; }
        }

        /// <summary>
        /// Does nothing on an empty list.
        /// </summary>
        protected void RemoveLastPoint()
        {
            if (this.points.Count > 0)
            {
                this.points.RemoveAt(this.points.Count - 1);
            }
        }

        public override void Create(PointF start)
        {
            base.Create(start);

            this.points.Add(start);
        }
        
        public override void ExtendTo(PointF point)
        {
            // While only the start exists, the point is added as a second vertex. After that the
            // last vertex is replaced, for example [A] then B gives [A,B], and then C gives [A,C].
            base.ExtendTo(point);

            if (this.points.Count > 1)
                this.points[this.points.Count - 1] = point;
            else
                this.points.Add(point);
        }

        public override CreationState Complete(bool force = false)
        {
            // Without force an unfrozen annotation always answers Continue; with force the base
            // decides.
            if (this.State != State.Frozen)
                return force ? base.Complete(force) : CreationState.Continue;
            return CreationState.Complete;
        }

        protected override void DrawCreating(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(dashed: true))
            {
                this.DrawInternal(g, pen, c);
            }
        }

        protected override void DrawFrozen(Graphics g, Converter c)
        {
            using (Pen pen = this.CreatePen(dashed: false))
            {
                this.DrawInternal(g, pen, c);
            }
        }
    }
}
