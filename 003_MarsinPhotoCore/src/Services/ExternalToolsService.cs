using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Properties;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// Keeps the external tools in Settings.ExternalTools and starts them with $(ImageList) in
    /// their arguments replaced by the quoted file names. A tool is started and left running;
    /// nothing waits for it.
    /// </summary>
    internal class ExternalToolsService : IExternalToolsService
    {
        private const string ImageListMacro = "$(ImageList)";

        private readonly IMessagingService messaging;

        public ExternalToolsService(IMessagingService messaging)
        {
            this.messaging = messaging;
        }

        public IEnumerable<ExternalTool> Tools => Settings.Default.ExternalTools ?? new ExternalTool[0];

        /// <summary>
        /// Stores plain copies: the options page hands its own subclass, which the settings
        /// store could not write back as ExternalTool.
        /// </summary>
        public void SaveTools(IEnumerable<ExternalTool> tools)
        {
            Settings.Default.ExternalTools = tools.Select(Copy).ToArray();
            Settings.Default.Save();
        }

        public void Execute(ExternalTool tool, string[] files)
        {
            // Full paths, as the tool may start in a folder of its own.
            var imageList = string.Join(" ", files.Select(f => "\"" + Path.GetFullPath(f) + "\""));
            var arguments = (tool.Arguments ?? string.Empty).Replace(ImageListMacro, imageList);
            var startInfo = new ProcessStartInfo(tool.Command, arguments) { UseShellExecute = false };
            if (!string.IsNullOrEmpty(tool.Directory))
            {
                startInfo.WorkingDirectory = tool.Directory;
            }

            try
            {
                Log.InfoFormat("Starting external tool '{0}': {1} {2}", tool.Title, tool.Command, arguments);
                Process.Start(startInfo)?.Dispose();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("External tool '{0}' failed to start: {1}", tool.Title, e);
                messaging.Error(string.Format("{0}: {1}", tool.Title, e.Message));
            }
        }

        /// <summary>
        /// Runs the tool marked to execute after processing, if there is one and a file was
        /// saved.
        /// </summary>
        public void ExecutePostProcess(string[] files)
        {
            var tool = Tools.FirstOrDefault(x => x.ExecuteAfterProcessing);
            if (tool == null || files.Length == 0)
            {
                return;
            }
            Execute(tool, files);
        }

        private static ExternalTool Copy(ExternalTool tool)
        {
            return new ExternalTool
            {
                Title = tool.Title,
                Command = tool.Command,
                Arguments = tool.Arguments,
                Directory = tool.Directory,
                ExecuteAfterProcessing = tool.ExecuteAfterProcessing
            };
        }
    }
}
