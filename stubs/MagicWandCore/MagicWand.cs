// Stand-in for the MagicWandCore library (background retouching with a magic wand). It is reached
// only in another product, so this plain stand-in just lets the code compile and run: the form
// shows the picture with OK and Cancel, its task records no retouching, and applying a task
// returns the picture unchanged.
using System.Drawing;
using System.Windows.Forms;

namespace MagicWandCore
{
    /// <summary>
    /// The retouching chosen in the form, to be replayed on a picture; this one holds none.
    /// </summary>
    public class Task
    {
    }

    public static class Worker
    {
        /// <summary>
        /// A copy of the picture, unchanged.
        /// </summary>
        public static Bitmap ApplyTask(Bitmap image, Task task)
        {
            return new Bitmap(image);
        }
    }

    public class MagicWandForm : Form
    {
        // Settings shared by all forms, kept as given.
        public static Color BackgroundColor1 { get; set; }
        public static Color BackgroundColor2 { get; set; }
        public static int Threshold { get; set; }
        public static uint BrushSize { get; set; }
        public static string LogDir { get; set; }

        public MagicWandForm(Bitmap image, Task task)
        {
            Task = task ?? new Task();
            Text = "Magic wand";
            ClientSize = new Size(640, 520);
            var picture = new PictureBox
            {
                Image = image,
                SizeMode = PictureBoxSizeMode.Zoom,
                Dock = DockStyle.Fill
            };
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                Height = 40
            };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(picture);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public Task Task { get; private set; }
    }
}
