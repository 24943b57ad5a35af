/*
 * Checks for a newer program version. CheckUpdate first tests whether the automatic check is due
 * and records the check time. It then reads the description name from the local update file,
 * resolves it against the server address, fetches and parses the description, and compares its
 * version with CurrentVersion. The period, server address and last check time live as strings in
 * the program's registry key through ReadValue and WriteValue. A failure at any step ends the
 * check through Report, which shows a box only for a check the user asked for.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Mars.Common;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Stored in the registry by name and read back case-insensitively.
    /// </summary>
    internal enum UpdatePeriod
    {
        None,
        Weekly,
        Monthly
    }

    /// <summary>
    /// Compares the program's version with the one in the update description. The local update
    /// file beside the program names the description (&lt;Update&gt;&lt;Description&gt;name.xml&lt;/Description&gt;&lt;/Update&gt;);
    /// it is read from the update server address set in the registry value UpdateServer (a URL or
    /// a folder) and holds &lt;Update&gt;&lt;Version&gt;x.y.z&lt;/Version&gt;&lt;Url&gt;download page&lt;/Url&gt;&lt;/Update&gt;.
    /// The automatic check (checkDate true) runs only at the period in the registry value
    /// UpdatePeriod (None, Weekly, Monthly) and reports only a new version; its errors go to the log.
    /// </summary>
    internal class UpdaterService : IUpdaterService, IService
    {
        internal const string LocalFileName = "update.xml";
        internal const string PeriodValue = "UpdatePeriod";
        internal const string LastCheckValue = "LastUpdateCheck";
        internal const string ServerValue = "UpdateServer";
        /// <summary>
        /// Used when the registry value is missing or cannot be parsed.
        /// </summary>
        internal const UpdatePeriod DefaultPeriod = UpdatePeriod.Monthly;

        private readonly IMessagingService messaging;

        public UpdaterService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        internal string LocalFile { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LocalFileName);

        internal Version CurrentVersion { get; set; } = ProgramVersion();

        /// <summary>
        /// Time source for the due test and the stored check time; it can be replaced through the
        /// internal setter.
        /// </summary>
        internal Func<DateTime> Now { get; set; } = () => DateTime.Now;

        public void CheckUpdate(bool checkDate)
        {
            if (checkDate && !IsDue(Period, LastCheck, Now()))
            {
                return;
            }
            // Written before any step can fail, so a failed automatic check waits a whole period
            // before it runs again.
            LastCheck = Now();

            XElement local;
            try
            {
                local = XDocument.Load(LocalFile).Root;
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                Report(checkDate, Resources.UpdateLocalXmlFileNotFound, e);
                return;
            }
            catch (XmlException e)
            {
                Report(checkDate, Resources.UpdateLocalXmlFileInvalid, e);
                return;
            }
            // A missing root or Description element casts to null, and a blank one trims to empty;
            // both count as an invalid local file.
            var descriptionName = ((string)local?.Element("Description"))?.Trim();
            if (string.IsNullOrEmpty(descriptionName))
            {
                Report(checkDate, Resources.UpdateLocalXmlFileInvalid, null);
                return;
            }

            Version available;
            string url;
            try
            {
                var description = XDocument.Parse(Read(DescriptionAddress(ServerAddress, descriptionName))).Root;
                // A missing Version element becomes an empty string, which Version.Parse rejects,
                // so it ends in the catch below along with the other fetch and parse errors.
                available = Version.Parse(((string)description.Element("Version") ?? "").Trim());
                url = (string)description.Element("Url");
            }
            catch (Exception e)
            {
                Report(checkDate, Resources.UpdateError + Environment.NewLine + e.Message, e);
                return;
            }

            Log.InfoFormat("Update check: installed {0}, available {1}", CurrentVersion, available);
            // Versions compare field by field, so 2.10 is newer than 2.9. An absent field counts
            // as lower than 0, so an available 1.2.3 is not newer than an installed 1.2.3.0.
            if (available > CurrentVersion)
            {
                var text = string.Format("{0}: {1}", Resources.UpdatePresents, available);
                if (!string.IsNullOrEmpty(url))
                {
                    text += Environment.NewLine + url.Trim();
                }
                messaging.Info(text);
            }
            else if (!checkDate)
            {
                messaging.Info(Resources.UpdateLatestInstalled);
            }
        }

        /// <summary>
        /// Example: with Weekly and a last check on the 1st, the check is due from the 8th on.
        /// Without a recorded check it is due at once, unless the period is None.
        /// </summary>
        internal static bool IsDue(UpdatePeriod period, DateTime? lastCheck, DateTime now)
        {
            if (period == UpdatePeriod.None)
            {
                return false;
            }
            if (lastCheck == null)
            {
                return true;
            }
            // AddMonths keeps the day where it can: a last check on 31 January is due again from
            // the same time on the last day of February.
            var next = period == UpdatePeriod.Weekly ? lastCheck.Value.AddDays(7) : lastCheck.Value.AddMonths(1);
            return now >= next;
        }

        /// <summary>
        /// An absolute name is used as it is; otherwise it is looked up under the server address,
        /// a URL or a folder.
        /// </summary>
        internal static Uri DescriptionAddress(string server, string name)
        {
            if (Uri.TryCreate(name, UriKind.Absolute, out var absolute))
            {
                return absolute;
            }
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new InvalidOperationException("No update server address is set.");
            }
            if (!Uri.TryCreate(server.Trim(), UriKind.Absolute, out var serverUri))
            {
                // A server value that is not an absolute URI is taken as a folder path, resolved
                // against the current directory if it is relative.
                serverUri = new Uri(Path.GetFullPath(server.Trim()));
            }
            if (!serverUri.AbsoluteUri.EndsWith("/"))
            {
                serverUri = new Uri(serverUri.AbsoluteUri + "/");
            }
            return new Uri(serverUri, name);
        }

        internal static Version ProgramVersion()
        {
            // Falls back to this library's assembly when there is no entry assembly.
            return (Assembly.GetEntryAssembly() ?? typeof(UpdaterService).Assembly).GetName().Version;
        }

        internal static UpdatePeriod Period
        {
            get
            {
                // Enum.TryParse also accepts digits, so "1" reads as Weekly.
                return Enum.TryParse(ReadValue(PeriodValue), true, out UpdatePeriod period) ? period : DefaultPeriod;
            }
            set { WriteValue(PeriodValue, value.ToString()); }
        }

        internal static string ServerAddress
        {
            get { return ReadValue(ServerValue) ?? string.Empty; }
            set { WriteValue(ServerValue, value ?? string.Empty); }
        }

        internal static DateTime? LastCheck
        {
            get
            {
                // An empty stored value fails to parse and gives null, which makes the next
                // automatic check due at once.
                return DateTime.TryParse(ReadValue(LastCheckValue), System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.RoundtripKind, out var date) ? date : (DateTime?)null;
            }
            // The round-trip format keeps the DateTime kind, which RoundtripKind restores on
            // reading.
            set { WriteValue(LastCheckValue, value?.ToString("o") ?? string.Empty); }
        }

        private static string Read(Uri address)
        {
            // A file URI, as a folder server gives, is read from disk; any other goes through
            // WebClient.
            if (address.IsFile)
            {
                return File.ReadAllText(address.LocalPath);
            }
            using (var client = new WebClient())
            {
                return client.DownloadString(address);
            }
        }

        private void Report(bool automatic, string message, Exception e)
        {
            Log.WarnFormat("Update check failed: {0} {1}", message, e?.Message);
            if (!automatic)
            {
                messaging.Error(message);
            }
        }

        private static string ReadValue(string name)
        {
            using (var key = AppInfo.OpenAppRegKey())
            {
                // A null key reads as no value here and makes WriteValue write nothing.
                return key?.GetValue(name) as string;
            }
        }

        private static void WriteValue(string name, string value)
        {
            using (var key = AppInfo.OpenAppRegKey())
            {
                key?.SetValue(name, value);
            }
        }
    }
}
