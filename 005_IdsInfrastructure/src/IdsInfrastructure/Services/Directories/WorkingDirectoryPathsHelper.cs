/*
 * Builds the fixed file paths used inside a working directory: Project.db for the live database,
 * and names starting with ProjectTemp for the intermediate database, project-file and tar copies.
 * For example, "w" gives "w" joined to "Project.db" with the platform's separator.
 */
namespace IdsInfrastructure.Services.Directories;

public static class WorkingDirectoryPathsHelper
{
    public static string GetWorkingDirectoryDbFilePath(string workingDirectoryPath) =>
        Path.Combine(workingDirectoryPath, "Project.db");

    public static string GetWorkingDirectoryTempDbFilePath(string workingDirectoryPath) =>
        Path.Combine(workingDirectoryPath, "ProjectTemp.db");

    public static string GetWorkingDirectoryTempProjectFilePath(string workingDirectoryPath) =>
        Path.Combine(workingDirectoryPath, "ProjectTemp.Idsproj");

    public static string GetWorkingDirectoryTempTarFilePath(string workingDirectoryPath) =>
        Path.Combine(workingDirectoryPath, "ProjectTemp.Tar");
}
