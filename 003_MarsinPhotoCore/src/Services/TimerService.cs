using System;
using System.Threading;
using System.Windows.Forms;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// The self-timer: when enabled, Start waits Seconds before it returns, so the capture that
    /// called it follows after that delay. The status bar counts the seconds down meanwhile.
    /// </summary>
    internal class TimerService : ITimerService, IService
    {
        private readonly IStatusService status;

        public TimerService(IStatusService status)
        {
            this.status = status;
        }

        public bool Enabled { get; set; }

        public int Seconds { get; set; }

        public void Start()
        {
            if (!Enabled || Seconds <= 0)
                return;

            Log.InfoFormat("Timer: capturing in {0} s", Seconds);
            var end = DateTime.UtcNow.AddSeconds(Seconds);
            var shown = -1;
            for (var left = end - DateTime.UtcNow; left > TimeSpan.Zero; left = end - DateTime.UtcNow)
            {
                var seconds = (int)Math.Ceiling(left.TotalSeconds);
                if (seconds != shown)
                {
                    shown = seconds;
                    status.Update(() => string.Format("{0}: {1}", Resources.Main_Timer, seconds));
                }
                // On the UI thread the window keeps painting, and shows the countdown, while
                // waiting.
                if (Application.MessageLoop)
                    Application.DoEvents();
                Thread.Sleep(Math.Min(50, (int)Math.Ceiling(left.TotalMilliseconds)));
            }
        }
    }
}
