/*
 * Holds the list of external tools, saves a replacement list, and runs either one tool or the
 * post-process step on an array of files.
 */
using System.Collections.Generic;

namespace Mars.inPhoto.Core.Services
{
    [ServiceMeta(Shared = true)]
    public interface IExternalToolsService : IService
    {
        IEnumerable<ExternalTool> Tools { get; }

        void SaveTools(IEnumerable<ExternalTool> tools);

        void Execute(ExternalTool tool, string[] files);

        void ExecutePostProcess(string[] files);
    }
}
