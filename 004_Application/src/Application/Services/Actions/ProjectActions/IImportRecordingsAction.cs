using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IdsInfrastructure.Services.Tabs;

namespace Application.Services.Actions.ProjectActions
{
    /// <summary>
    ///     Imports the recordings of archive files into the open project.
    /// </summary>
    public interface IImportRecordingsAction : IProjectAction
    {
        Task<ImportProblems?> ImportArchiveFilesAsync(IEnumerable<string> archiveFilePaths,
            bool checkForDuplicates, CancellationToken cancellationToken, TabHandle? targetPlotTab = null);
    }
}
