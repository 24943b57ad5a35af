/*
 * Draws an editable rectangle over a WinForms control; the user resizes it with eight handles or
 * drags it, within LimitRectangle. SetControl must come first, because Enabled and Dispose use the
 * stored control. Mouse down picks a handle or move mode and records the pointer. Each move with
 * the button held sends the new point to TransformRectangle, which applies the delta, undoes steps
 * that shrink a side under 12 pixels, raises OnChanged when the rectangle changed and stores the
 * point as the base for the next delta. OffsetRectangle and ZoomRectangle change it from code
 * under the same limits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.Common.Tools;

namespace ImageProcessorModule
{
    public class ResizableRectangle : IDisposable
    {
        Control mControl;
        RectangleF rect;

        /// <summary>
        /// Handle side in pixels; sizeNodeRect / 2 is integer division, giving 3, so a handle spans
        /// its centre minus 3 to plus 3.
        /// </summary>
        const int sizeNodeRect = 6;

        public event EventHandler<EventArgs> OnChanged;

        /// <summary>
        /// GetNodeSelectable tests the values in declared order, so where handles overlap the
        /// earlier one wins; Move and None get an empty handle rectangle.
        /// </summary>
        enum PosSizableRect
        {
            UpMiddle = 0,
            LeftMiddle,
            LeftBottom,
            LeftUp,
            RightUp,
            RightMiddle,
            RightBottom,
            BottomMiddle,
            Move,
            None
        }

        PosSizableRect nodeSelected = PosSizableRect.None;

        /// <summary>
        /// mIsClick is true between mouse down and mouse up; mMove allows whole-rectangle moves;
        /// oldX and oldY hold the last pointer position that each delta is measured from.
        /// </summary>
        bool mIsClick;
        bool mMove;
        float oldX;
        float oldY;

        bool enabled = true;
        bool visible = true;

        /// <summary>
        /// The rectangle is kept as RectangleF so fractional offsets accumulate; the Rectangle
        /// property rounds it on read.
        /// </summary>
        public ResizableRectangle(Rectangle initialRectangle)
        {
            rect = initialRectangle;
            mIsClick = false;
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare equal by target and
        /// method; this needs SetControl to have run.
        /// </summary>
        public void Dispose()
        {
            mControl.MouseDown -= new MouseEventHandler(mControl_MouseDown);
            mControl.MouseUp -= new MouseEventHandler(mControl_MouseUp);
            mControl.MouseMove -= new MouseEventHandler(mControl_MouseMove);
            mControl.Paint -= new PaintEventHandler(mControl_Paint);
        }

        public Rectangle Rectangle { get => Rectangle.Round(rect); set => rect = value; }

        /// <summary>
        /// Bounds checked by TransformRectangle and ZoomRectangle; SetControl resets it to the
        /// control's full size.
        /// </summary>
        public Rectangle LimitRectangle { get; set; }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                // Handlers are removed before being added, and removing an absent one is a no-op,
                // so each handler stays hooked at most once however often Enabled is set.
                mControl.MouseDown -= new MouseEventHandler(mControl_MouseDown);
                mControl.MouseUp -= new MouseEventHandler(mControl_MouseUp);
                mControl.MouseMove -= new MouseEventHandler(mControl_MouseMove);
                mControl.Paint -= new PaintEventHandler(mControl_Paint);

                if (enabled)
                {
                    mControl.MouseDown += new MouseEventHandler(mControl_MouseDown);
                    mControl.MouseUp += new MouseEventHandler(mControl_MouseUp);
                    mControl.MouseMove += new MouseEventHandler(mControl_MouseMove);
                    mControl.Paint += new PaintEventHandler(mControl_Paint);
                }
            }
        }

        /// <summary>
        /// Affects drawing only; the mouse handlers stay hooked, so a hidden rectangle can still be
        /// dragged.
        /// </summary>
        public bool Visible
        {
            get => visible;
            set => visible = value;
        }

        public Rectangle CropRectangle { get; set; }

        /// <summary>
        /// A drawing exception is written to the console instead of leaving the Paint handler.
        /// </summary>
        void mControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Draw(e.Graphics);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Move mode needs both nodeSelected equal to Move and mMove; a press on a handle inside
        /// CropRectangle sets mMove, but nodeSelected keeps the handle, so it resizes.
        /// </summary>
        void mControl_MouseDown(object sender, MouseEventArgs e)
        {
            mIsClick = true;
            nodeSelected = GetNodeSelectable(e.Location);
            if (CropRectangle.Contains(new System.Drawing.Point(e.X, e.Y)))
            {
                mMove = true;
            }
            oldX = e.X;
            oldY = e.Y;
        }

        void mControl_MouseUp(object sender, MouseEventArgs e)
        {
            mIsClick = false;
            mMove = false;
        }

        /// <summary>
        /// The cursor follows the pointer even with no button held; during a drag the whole control
        /// is repainted after every step.
        /// </summary>
        void mControl_MouseMove(object sender, MouseEventArgs e)
        {
            ChangeCursor(e.Location);

            if (!mIsClick)
                return;

            TransformRectangle(new Point(e.X, e.Y));
            mControl.Invalidate();
        }

        void Draw(Graphics g)
        {
            if (!enabled || !visible)
                return;

            g.DrawRectangle(Pens.Yellow, Rectangle);

            foreach (PosSizableRect pos in Enum.GetValues(typeof(PosSizableRect)))
            {
                var handleRect = GetHandleRect(pos);
                g.FillRectangle(Brushes.Black, handleRect);
                g.DrawRectangle(Pens.Yellow, handleRect);
            }
        }

        /// <summary>
        /// mControl must be set before Enabled, which hooks handlers on it; OnChanged then gives
        /// listeners the starting rectangle.
        /// </summary>
        public void SetControl(Control control)
        {
            mControl = control;
            Enabled = true;
            LimitRectangle = new System.Drawing.Rectangle(0, 0, mControl.Width, mControl.Height);

            if (OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Acts like a drag from the last pointer position: e.g. oldX 100 and offset X 5 give a
        /// delta of 5, the rectangle shifts right if its right edge stays inside the limit, and
        /// oldX becomes 105. It ends with no handle selected and mMove false, whatever the state
        /// was before.
        /// </summary>
        public void OffsetRectangle(PointF offset)
        {
            nodeSelected = PosSizableRect.Move;
            mMove = true;

            PointF newLocation = new PointF(oldX + offset.X, oldY + offset.Y);
            TransformRectangle(newLocation);

            mMove = false;
            nodeSelected = PosSizableRect.None;
        }

        /// <summary>
        /// All four limit checks use the rectangle before this step; an edge that would leave
        /// LimitRectangle stays where it is instead of stopping at the limit, e.g. X 3 with offset
        /// -5 and limit X 0 leaves X at 3.
        /// </summary>
        void TransformRectangle(PointF newLocation)
        {
            RectangleF oldRect = rect;

            float offsetX = newLocation.X - oldX;
            float offsetY = newLocation.Y - oldY;

            var isTopAvailable = rect.Y + offsetY >= LimitRectangle.Y;
            var isLeftAvailable = rect.X + offsetX >= LimitRectangle.X;
            var isBotAvailable = rect.Bottom + offsetY <= LimitRectangle.Bottom;
            var isRightAvailable = rect.Right + offsetX <= LimitRectangle.Right;

            switch (nodeSelected)
            {
                // Moving a left or top edge also changes Width or Height by the opposite amount,
                // so the right and bottom edges stay fixed.
                case PosSizableRect.LeftUp:
                    if (isLeftAvailable)
                    {
                        rect.X += offsetX;
                        rect.Width -= offsetX;
                    }
                    if (isTopAvailable)
                    {
                        rect.Y += offsetY;
                        rect.Height -= offsetY;
                    }
                    break;

                case PosSizableRect.LeftMiddle:
                    if (isLeftAvailable)
                    {
                        rect.X += offsetX;
                        rect.Width -= offsetX;
                    }
                    break;

                case PosSizableRect.LeftBottom:
                    if (isLeftAvailable)
                    {
                        rect.X += offsetX;
                        rect.Width -= offsetX;
                    }
                    if (isBotAvailable)
                    {
                        rect.Height += offsetY;
                    }

                    break;

                case PosSizableRect.BottomMiddle:
                    if (isBotAvailable)
                    {
                        rect.Height += offsetY;
                    }
                    break;

                case PosSizableRect.RightUp:
                    if (isRightAvailable)
                    {
                        rect.Width += offsetX;
                    }
                    if (isTopAvailable)
                    {
                        rect.Y += offsetY;
                        rect.Height -= offsetY;
                    }
                    break;

                case PosSizableRect.RightBottom:
                    if (isRightAvailable)
                    {
                        rect.Width += offsetX;
                    }
                    if (isBotAvailable)
                    {
                        rect.Height += offsetY;
                    }
                    break;

                case PosSizableRect.RightMiddle:
                    if (isRightAvailable)
                    {
                        rect.Width += offsetX;
                    }
                    break;

                case PosSizableRect.UpMiddle:
                    if (isTopAvailable)
                    {
                        rect.Y += offsetY;
                        rect.Height -= offsetY;
                    }
                    break;
                case PosSizableRect.Move:
                    // Each axis shifts only if its leading edge stays inside: offsetX -4 checks
                    // the left edge, +4 the right edge; a blocked axis gets 0 while the other may
                    // still move.
                    if (mMove)
                    {
                        offsetX = offsetX < 0
                            ? isLeftAvailable ? offsetX : 0
                            : isRightAvailable ? offsetX : 0;
                        offsetY = offsetY < 0
                            ? isTopAvailable ? offsetY : 0
                            : isBotAvailable ? offsetY : 0;
                        rect.X += offsetX;
                        rect.Y += offsetY;
                    }
                    break;
            }

            // A result under 12 pixels on either side undoes the whole step, on both axes; this
            // also catches an edge dragged past the opposite edge, e.g. width 14 reduced by 3 to
            // 11 is undone.
            if (rect.Width < 12 || rect.Height < 12)
            {
                rect = oldRect;
            }

            // Raised only when the step survived and changed something.
            if (rect != oldRect && OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }

            // The pointer base advances even when the step was undone, so blocked movement is
            // dropped, not applied later.
            oldX = newLocation.X;
            oldY = newLocation.Y;
        }


        /// <summary>
        /// The zoom is undone if the rounded result leaves LimitRectangle or has a side under 12
        /// pixels; the pointer base is left unchanged.
        /// </summary>
        public void ZoomRectangle(float ratio)
        {
            RectangleF oldRect = rect;
            rect = DrawingUtils.Zoom(rect, ratio);

            if (!LimitRectangle.Contains(Rectangle))
            {
                rect = oldRect;
            }

            if (rect.Width < 12 || rect.Height < 12)
            {
                rect = oldRect;
            }

            if (rect != oldRect && OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Example: x 10.4, y 20 give RectangleF(7.4, 17, 6, 6), and Ceiling makes Rectangle(8, 17,
        /// 6, 6).
        /// </summary>
        static Rectangle CreateRectSizableNode(float x, float y)
        {
            return Rectangle.Ceiling(new RectangleF(x - sizeNodeRect / 2, y - sizeNodeRect / 2, sizeNodeRect, sizeNodeRect));
        }

        /// <summary>
        /// Handles sit at the four corners and four edge midpoints; Move and None fall through to
        /// an empty rectangle at the origin, whose Contains is always false.
        /// </summary>
        Rectangle GetHandleRect(PosSizableRect p)
        {
            switch (p)
            {
                case PosSizableRect.LeftUp:
                    return CreateRectSizableNode(rect.X, rect.Y);
                case PosSizableRect.LeftMiddle:
                    return CreateRectSizableNode(rect.X, rect.Y + (rect.Height / 2));
                case PosSizableRect.LeftBottom:
                    return CreateRectSizableNode(rect.X, rect.Y + rect.Height);
                case PosSizableRect.BottomMiddle:
                    return CreateRectSizableNode(rect.X + (rect.Width / 2), rect.Y + rect.Height);
                case PosSizableRect.RightUp:
                    return CreateRectSizableNode(rect.X + rect.Width, rect.Y);
                case PosSizableRect.RightBottom:
                    return CreateRectSizableNode(rect.X + rect.Width, rect.Y + rect.Height);
                case PosSizableRect.RightMiddle:
                    return CreateRectSizableNode(rect.X + rect.Width, rect.Y + (rect.Height / 2));
                case PosSizableRect.UpMiddle:
                    return CreateRectSizableNode(rect.X + (rect.Width / 2), rect.Y);
            }
            return new Rectangle();
        }

        /// <summary>
        /// Handles are tested first, so a press on a handle resizes even inside CropRectangle;
        /// otherwise a point inside CropRectangle means Move, and anything else None.
        /// </summary>
        PosSizableRect GetNodeSelectable(Point p)
        {
            foreach (PosSizableRect pos in Enum.GetValues(typeof(PosSizableRect)))
            {
                if (GetHandleRect(pos).Contains(p))
                {
                    return pos;
                }
            }

            if (CropRectangle.Contains(p))
            {
                return PosSizableRect.Move;
            }

            return PosSizableRect.None;
        }

        void ChangeCursor(Point p)
        {
            mControl.Cursor = GetCursor(GetNodeSelectable(p));
        }

        /// <summary>
        /// Corner handles get diagonal cursors that match their drag direction, edge handles get
        /// horizontal or vertical ones, and None the default cursor.
        /// </summary>
        static Cursor GetCursor(PosSizableRect p)
        {
            switch (p)
            {
                case PosSizableRect.LeftUp:
                    return Cursors.SizeNWSE;
                case PosSizableRect.LeftMiddle:
                    return Cursors.SizeWE;
                case PosSizableRect.LeftBottom:
                    return Cursors.SizeNESW;
                case PosSizableRect.BottomMiddle:
                    return Cursors.SizeNS;
                case PosSizableRect.RightUp:
                    return Cursors.SizeNESW;
                case PosSizableRect.RightBottom:
                    return Cursors.SizeNWSE;
                case PosSizableRect.RightMiddle:
                    return Cursors.SizeWE;
                case PosSizableRect.UpMiddle:
                    return Cursors.SizeNS;
                case PosSizableRect.Move:
                    return Cursors.NoMove2D;
                default:
                    return Cursors.Default;
            }
        }
    }
}
