/*
 * Characterises blockades on thread-pool tasks but hands the results on in the order their
 * detections arrived. Enqueue builds each blockade and starts its task in a first-in, first-out
 * queue. The emit methods drain that queue from the front, so a slow early task holds back later
 * ones that have finished. Only valid results are plotted, recalculated and added to the
 * recording.
 */
namespace WelraVel.Blockade;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelraVel.Recording;

/// <summary>
/// Coordinates blockade characterisation in parallel.
/// Each blockade is characterised by a task. Multiple blockades are able to be characterised concurrently as they are
/// enqueued.
/// It waits for the characterisation of the earliest enqueued blockade to finish before emitting characterised blockades.
/// </summary>
public class BlockadeCharacterisationPipeline
{
    private readonly IBlockadeFactory _blockadeFactory;
    private readonly IBlockadeCharacteriser _blockadeCharacteriser;
    private readonly RecordingCommon _recording;

    private readonly double _timeShift;
    private readonly uint _sampleShift;
    /// <summary>
    /// Counts blockades added to the recording, and its +1 value numbers the CSV rows and plots.
    /// Invalid results don't advance it, so an invalid blockade's CSV number is reused by the next
    /// blockade.
    /// </summary>
    private int _blockadeCount;

    // Optional characterisation debug features
    private readonly bool _exportBlockadesCsv;
    private readonly string _csvFilePath;

    private readonly bool _plotBlockades;
    private readonly string _plotFolderPath;

    public BlockadeCharacterisationPipeline(IBlockadeFactory blockadeFactory, IBlockadeCharacteriser blockadeCharacteriser, RecordingCommon recording, double timeShift, uint sampleShift)
    {
        _blockadeFactory = blockadeFactory;
        _blockadeCharacteriser = blockadeCharacteriser;
        _recording = recording;
        _timeShift = timeShift;

        _blockadeCount = 0;
        _sampleShift = sampleShift;

        _exportBlockadesCsv = false;
        _csvFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                     @"IDS Blockades\Blockades.csv");

        //reset blockades from previous recording
        if (_exportBlockadesCsv && System.IO.File.Exists(_csvFilePath))
        {
            System.IO.File.Delete(_csvFilePath);
        }

        _plotBlockades = false;
        _plotFolderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                     @"IDS Blockades\Plots");

        //reset blockades from previous recording
        if (_plotBlockades && System.IO.Directory.Exists(_plotFolderPath))
        {

            foreach (string file in System.IO.Directory.GetFiles(_plotFolderPath))
            {
                System.IO.File.Delete(file);
            }
        }
    }

    /// <summary>
    /// Keeps the started tasks in enqueue order. Only the pipeline's own methods read or change it;
    /// the tasks never touch it.
    /// </summary>
    private readonly Queue<Task<(BlockadeCommon Blockade, BlockadeCharacterisation Result)>> _pendingCharacterisations = new();

    /// <summary>
    /// Enqueues a blockade for characterisation. Characterisation is started in another thread immediately.
    /// </summary>
    public void Enqueue(BlockadeDetection blockadeDetection)
    {
        float widthAtHalfMagnitude = 0.5f;
        // First throws if no duration was measured at half magnitude, so Enqueue fails before any
        // blockade is created or any task is queued.
        double initialFwhm = blockadeDetection.Durations.First(d => d.BlockadeMagnitudeFactor == widthAtHalfMagnitude).Duration_s;

        var blockade = _blockadeFactory.CreateBlockade(blockadeDetection);

        _pendingCharacterisations.Enqueue(Task.Run(() =>
        {
            // Tasks may overlap, so the one characteriser instance can receive several
            // Characterise calls at the same time.
            var characterisation = _blockadeCharacteriser.Characterise(blockade, initialFwhm, _sampleShift);

            return (blockade, characterisation);
        }));
    }

    public void EmitCompleted() => _emitCharacterisedBlockades(false);
    public void EmitAll() => _emitCharacterisedBlockades(true);

    private void _emitCharacterisedBlockades(bool waitForAll)
    {
        // Without waitForAll, the loop stops at the first unfinished task. With A, B and C queued
        // and only B done, nothing is emitted, which keeps the order. With waitForAll, every task
        // is drained in turn.
        while (_pendingCharacterisations.Count > 0 &&
               (waitForAll || _pendingCharacterisations.Peek().IsCompleted))
        {
            // GetResult blocks until the task ends and rethrows its exception unwrapped. The task
            // has already been dequeued by then, so a later call continues with the next one.
            var (blockade, result) = _pendingCharacterisations.Dequeue().GetAwaiter().GetResult();

            if (_exportBlockadesCsv)
            {
                _blockadeCharacteriser.ExportCsv(blockade, result, _csvFilePath, _blockadeCount + 1);
            }
            
            // Invalid fits are dropped here, after the optional CSV export has already written
            // them.
            if (result.IsValid)
            {
                if (_plotBlockades)
                {
                    _blockadeCharacteriser.Plot(blockade, result, _plotFolderPath, _blockadeCount+1, _timeShift, _sampleShift);
                }

                _blockadeCharacteriser.Recalculate(blockade, result, _sampleShift);

                _recording.AddBlockadeToRecording(blockade);
                _blockadeCount++;
            }
        }
    }
}
