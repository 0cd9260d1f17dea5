using System.Text.Json.Serialization;

namespace IdsInfrastructure.DataStructures.IdsConfiguration
{
    /// <summary>
    /// The user's settings kept between runs (as JSON, by UserConfigRepository): the last opened project and its
    /// working directory (for recovery after a crash) and whether deleting a project item asks first.
    /// </summary>
    public class UserConfig
    {
        [JsonInclude]
        public string? LastOpenedProjectPath { get; private set; }

        [JsonInclude]
        public string? LastWorkingDirectoryPath { get; private set; }

        [JsonInclude]
        public bool ShowDeleteProjectItemPromptInFuture { get; private set; } = true;

        public void UpdateProjectPaths(string? lastOpenedProjectPath, string? lastWorkingDirectoryPath)
        {
            LastOpenedProjectPath = lastOpenedProjectPath;
            LastWorkingDirectoryPath = lastWorkingDirectoryPath;
        }

        public void UpdateShowDeleteProjectItemPromptInFuture(bool showPromptInFuture)
        {
            ShowDeleteProjectItemPromptInFuture = showPromptInFuture;
        }
    }
}
