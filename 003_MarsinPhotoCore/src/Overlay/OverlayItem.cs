using System.Drawing;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Overlay
{
    /// <summary>
    /// One choice of an overlay list (a grid, a cross hair, a ruler, a scale bar): a title shown in
    /// the list, a colour and the drawing itself.
    /// </summary>
    internal abstract class OverlayItem
    {
        private Color color = Color.White;

        protected OverlayItem(string title)
        {
            Title = title;
            Pen = new Pen(color);
        }

        public string Title { get; }

        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Pen.Color = value;
            }
        }

        /// <summary>
        /// One pixel wide, in Color; each item (and each clone) has its own.
        /// </summary>
        protected Pen Pen { get; private set; }

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            InternalDraw(graphics, bounds);
        }

        protected abstract void InternalDraw(Graphics graphics, Rectangle bounds);

        /// <summary>
        /// A copy to restore the item from after a cancelled edit; it equals the item.
        /// </summary>
        public OverlayItem Clone()
        {
            var clone = (OverlayItem) MemberwiseClone();
            clone.Pen = new Pen(color);
            return clone;
        }

        /// <summary>
        /// Items are the same choice when they are of one kind with one title, so a clone selects
        /// its original in a list.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as OverlayItem;
            return other != null && other.GetType() == GetType() && other.Title == Title;
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode() ^ (Title ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// The "no overlay" choice: draws nothing.
        /// </summary>
        internal class None : OverlayItem
        {
            public None() : base(Resources.NoneOverlay)
            {
            }

            protected override void InternalDraw(Graphics graphics, Rectangle bounds)
            {
            }
        }
    }
}
