/*
 * Keeps one graph data entry per project item for a widget, in a list that writers and readers
 * share under a reader-writer lock. Subclasses implement the visitor methods to build GraphData
 * for a visited item. They store it with AppendGraphData and drop it with RemoveGraphData. Readers
 * take a snapshot through ProjectItemGraphData, and Reset empties the list.
 */
using WellaRia.Entities;
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using WellaRia.Services.ProjectItem;
using WellaRia.Services.Projects;
using WellaRia.ValueObjects;
using IdsInfrastructure.DataStructures.Widgets.Graphing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IdsInfrastructure.Services.Widget.Graphing;

public abstract class ProjectItemGraphDataService : IProjectItemDataService, IProjectItemOperationVisitor
{
    private readonly ReaderWriterLockSlim _readerWriterLock = new();
    /// <summary>
    /// Pairs of item handle and data, in insertion order. Handles stay unique because
    /// AppendGraphData replaces an existing entry rather than adding a duplicate.
    /// </summary>
    private List<(ProjectItemHandle projectItemHandle, GraphData graphData)> _graphData;

    public ProjectItemGraphDataService()
    {
        this._graphData = [];
    }

    public abstract void Visit(Recording recording);
    public abstract void Visit(Measurement measurement);
    public abstract void Visit(CalibratedMeasurement calibratedMeasurement);
    public abstract void Visit(MeasurementSubset measurementSubset);

    public abstract bool ProjectItemSupported(IProjectItem projectItem);
    public abstract bool RecordingsSupported { get; }

    protected void AppendGraphData(ProjectItemHandle projectItemHandle, GraphData graphData)
    {
        this._readerWriterLock.EnterWriteLock();

        // The search by handle equality runs under the write lock, so finding and inserting happen
        // as one step and two appends for the same handle cannot both add.
        var index = _graphData.FindIndex(entry => entry.projectItemHandle.Equals(projectItemHandle));

        if (index >= 0)
        {
            // Replacing in place keeps the item's first position, so the graph order stays the
            // order in which items were first added.
            this._graphData[index] = (projectItemHandle, graphData);
        }
        else
        {
            this._graphData.Add((projectItemHandle, graphData));
        }
        this._readerWriterLock.ExitWriteLock();
    }

    protected void RemoveGraphData(ProjectItemHandle projectItemHandle)
    {
        this._readerWriterLock.EnterWriteLock();
        this._graphData.RemoveAll(entry => entry.projectItemHandle.Equals(projectItemHandle));
        this._readerWriterLock.ExitWriteLock();
    }

    public List<GraphData> ProjectItemGraphData
    {
        get
        {
            this._readerWriterLock.EnterReadLock();
            // Builds a new list while the read lock is held, so callers can enumerate it after the
            // lock is released.
            var data = _graphData.Select(entry => entry.Item2).ToList();
            this._readerWriterLock.ExitReadLock();
            return data;
        }
    }

    public void Reset()
    {
        this._readerWriterLock.EnterWriteLock();
        this._graphData.Clear();
        this._readerWriterLock.ExitWriteLock();
    }
}
