/*
 * Project settings: version string, original author, and relative database path.
 */
namespace WellaRia.Services.Projects;

public class ProjectConfig
{
    public string IdsVersion { get; set; }
    public string OriginalProjectAuthor { get; set; }
    public string ProjectDbRelativePath { get; set; }

}
