/*
 * Asynchronously creates a summary statistics CSV writer bound to one file path.
 */
namespace WellaRia.Services.Widgets
{
    public interface ISummaryStatsCsvWriterFactory
    {
        Task<ISummaryStatsCsvWriter> Create(string filePath);
    }
}
