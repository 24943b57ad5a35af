using System;

namespace Mars.inPhoto.Core.Services
{
    /// <summary>
    /// A program the user starts on the saved pictures: its command, arguments (where
    /// $(ImageList) stands for the pictures) and start folder. It is kept in
    /// Settings.ExternalTools, so it stays a plain class with a parameterless constructor.
    /// </summary>
    [Serializable]
    public class ExternalTool
    {
        public string Title { get; set; }

        public string Command { get; set; }

        public string Arguments { get; set; }

        public string Directory { get; set; }

        /// <summary>
        /// At most one tool has it set; that tool runs on the saved files after each capture.
        /// </summary>
        public bool ExecuteAfterProcessing { get; set; }
    }
}
