/*
 * Base for messages drawn over the preview; subclasses implement Draw and share one static 12 px
 * font in the default family.
 */
using System.Drawing;

namespace Mars.inPhoto.Core.Overlay.Notifications
{
    public abstract class PreviewNotification
    {
        protected static readonly Font Font = new Font(SystemFonts.DefaultFont.FontFamily, 12f, GraphicsUnit.Pixel);

        public string Message { get; }

        protected PreviewNotification(string message)
        {
            Message = message;
        }
        
        public abstract void Draw(Graphics graphics, Rectangle bounds);
    }
}
