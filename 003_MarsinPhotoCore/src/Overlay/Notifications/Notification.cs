/*
 * Provides ready-made preview notifications: None is one shared instance that draws nothing, and
 * Info builds a new notification on each call that paints its message centred in a band across the
 * top of the bounds.
 */
using System.Drawing;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Overlay.Notifications
{
    public static class Notification
    {
        public static readonly PreviewNotification None = new NoneNotification();
        public static PreviewNotification Info(string message) => new InfoNotification(message);

        private class InfoNotification : PreviewNotification
        {
            public InfoNotification(string message) : base(message)
            {
            }

            public override void Draw(Graphics graphics, Rectangle bounds)
            {
                // The brushes and the string format are created and disposed on every draw, while
                // the font is the static one shared by all notifications.
                using (var backBrush = new SolidBrush(ColorUtils.SetAlpha(Color.ForestGreen, 0.5)))
                using (var foreBrush = new SolidBrush(Color.WhiteSmoke))
                {
                    // The band height is fixed at 40 px whatever the bounds height or the message
                    // length.
                    var informationRect = new RectangleF(bounds.Left, bounds.Top, bounds.Width, 40);
                    graphics.FillRectangle(backBrush, informationRect);
                    using (var sfmt = new StringFormat(StringFormat.GenericTypographic) 
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    })
                        graphics.DrawString(Message, Font, foreBrush, informationRect, sfmt);
                }
            }
        }

        private class NoneNotification : PreviewNotification
        {
            public NoneNotification() : base("")
            {
            }

            public override void Draw(Graphics graphics, Rectangle bounds)
            {
            }
        }
    }
}
