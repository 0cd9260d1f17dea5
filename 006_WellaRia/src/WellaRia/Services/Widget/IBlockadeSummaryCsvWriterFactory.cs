/*
 * Asynchronously creates a blockade summary CSV writer for a file path and metadata.
 */
using WellaRia.Other.Widgets;
using WellaRia.Services.Widgets;

namespace WellaRia.Services.Widget;

public interface IBlockadeSummaryCsvWriterFactory
{
    Task<IBlockadeSummaryCsvWriter> Create(string filePath, BlockadeSummaryMetaData metaData);
}
