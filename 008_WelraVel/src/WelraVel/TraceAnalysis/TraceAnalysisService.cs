/*
 * Runs the analysis over batches of recorded current samples. Each batch is Bessel-filtered,
 * turned into future trace states and appended to the trace. The trace is then stepped one state
 * at a time: the context updates the state through its current mode, waiting detections get padded
 * once enough later states exist, and new blockades that pass validation join the waiting list.
 * After the batch, padded detections are characterised and added to the recording, and Complete
 * pads whatever still waits with the states available.
 */
using WelraVel.Blockade;
using WelraVel.Recording;
using WelraVel.TraceAnalysis.DataStructures;
using WelraVel.TraceAnalysis.Helpers;
using System.IO;
using System.Linq;
using NWaves.Filters.Base;

namespace WelraVel.TraceAnalysis
{
    public class TraceAnalysisService : ITraceAnalysisService
    {
        private ITraceAnalysisContext _traceAnalysisContext;
        private List<BlockadeDetection> _blockadeDetections;
        private List<BlockadeDetection> _blockadeDetectionsNeedPadding;
        private RecordingCommon _recording;
        private ITrace _trace;
        private ISampleFilter _sampleFilter;
        private ITraceStateFactory _traceStateFactory;
        private IBlockadeValidationStrategy _blockadeValidationStrategy;
        private IBlockadeFactory _blockadeFactory;
        private IBlockadeCharacteriser _blockadeCharacteriser;
        /// <summary>
        /// Global index of the first sample in the next batch. It grows by each batch's length, so
        /// state indices run on across batches.
        /// </summary>
        private ulong _currentSampleBatchStartIndex;
        private readonly uint _sampleRate_Hz;
        private readonly uint _padding;
        private readonly double _timeShift;
        private readonly uint _sampleShift;
        private readonly uint _paddingBeforeBlockade;
        private readonly uint _paddingAfterBlockade;
        private int _blockadeCount;
        private readonly bool _exportBlockadesCsv;
        private readonly string? _csvFilePath;
        private readonly bool _plotBlockades;
        private readonly string? _plotFolderPath;

        public TraceAnalysisService(ITraceAnalysisContext context, RecordingCommon recording, ITraceStateFactory traceStateFactory,  
            ITrace trace, ISampleFilter sampleFilter, IBlockadeValidationStrategy blockadeValidationStrategy, 
            IBlockadeFactory blockadeFactory, IBlockadeCharacteriser blockadeCharacteriser, double timeShift, uint padding, uint sampleShift)
        {
            _traceAnalysisContext = context;
            _recording = recording;
            _traceStateFactory = traceStateFactory;
            _trace = trace;
            _sampleFilter = sampleFilter;
            _blockadeValidationStrategy = blockadeValidationStrategy;
            _blockadeFactory = blockadeFactory;
            _blockadeCharacteriser = blockadeCharacteriser;
            _timeShift = timeShift;

            _blockadeDetections = new List<BlockadeDetection>();
            _blockadeDetectionsNeedPadding = new List<BlockadeDetection>();
            _sampleRate_Hz = trace.SampleRate_Hz;
            _padding = padding;
            _sampleShift = sampleShift;
            // With padding 25 and sample shift 5, this gives 30 states before and 20 after.
            // TraceAnalysisServiceFactory rejects a shift above the padding, so the uint
            // subtraction below stays non-negative.
            _paddingBeforeBlockade = _padding + _sampleShift;
            _paddingAfterBlockade = _padding - _sampleShift;
            _blockadeCount = 0; // for debugging purposes
            _exportBlockadesCsv = false; // for debugging purposes
            _csvFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "IDS Blockades\\Blockades.csv");
            if (_exportBlockadesCsv && File.Exists(_csvFilePath))
                File.Delete(_csvFilePath);
            _plotBlockades = false; // for debugging purposes
            _plotFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "IDS Blockades\\Plots");
            if (_plotBlockades && Directory.Exists(_plotFolderPath))
            {
                var files = Directory.GetFiles(_plotFolderPath);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }

        }

        public void ProcessBatch(float[] incomingSamples)
        {
            var filteredSampleSignal_nA = _sampleFilter.ApplyBesselFilter(incomingSamples);
            // Raw and filtered samples are both handed over, starting at the running index; for
            // example, the second batch of 1000 samples starts at 1000.
            var traceStates = _traceStateFactory.CreateFutureStatesFromSamples(incomingSamples, filteredSampleSignal_nA,_currentSampleBatchStartIndex, _sampleRate_Hz);
            _currentSampleBatchStartIndex += (ulong)incomingSamples.Length;
            _trace.AppendFutureStates(traceStates);

            // Mode changes made inside an iteration take effect from the next iteration.
            while (_trace.NextState is not null)
            {
                _traceAnalysisContext.UpdateCurrentState(_trace);

                // if there are blockades to add to the recording, check if we have enough padding
                if (_blockadeDetectionsNeedPadding.Count > 0)
                {
                    // A copy is enumerated because _addPadding removes entries from the original,
                    // and changing a List while enumerating it throws.
                    var blockadeDetectionsNeedPaddingList = new List<BlockadeDetection>(_blockadeDetectionsNeedPadding);
                    foreach (var blockadeDetection in blockadeDetectionsNeedPaddingList)
                    {
                       
                        // Padding waits until the current index is past the end plus the
                        // after-padding. For example, with end 1000 and 20 after-padding the
                        // condition is first met at 1021, so the walk back yields states 1001 to
                        // 1020.
                        if (blockadeDetection.BlockadeEndIndex + _paddingAfterBlockade < _trace.CurrentState.SampleIndex)
                        {
                            _addPadding(blockadeDetection);
                        }
                    }
                }

                // Short-circuit evaluation means validation only sees a detection that was
                // actually returned. A blockade found here is padded on a later iteration at the
                // earliest, since the padding check has already run for this one.
                if (_traceAnalysisContext.TryFindBlockade(_trace, out var currentBlockadeDetection) && _blockadeValidationStrategy.BlockadeIsValid(currentBlockadeDetection))
                {
                    _blockadeDetectionsNeedPadding.Add(currentBlockadeDetection);
                }
            }
            
            // add all blockades to recording after the first pass is done
            _addBlockadesToRecording();

            // update the recording with the latest trace state
            if (_trace.CurrentState != null)
            {
                _recording.UpdateCurrentTraceState(_trace.CurrentState, _sampleRate_Hz, _timeShift);
            }
        }

        /// <summary>
        /// The trace has ended: the blockades still waiting for their padding are padded with the states there are
        /// and added to the recording.
        /// </summary>
        public void Complete()
        {
            // Iterates a copy because _addPadding removes each entry from the waiting list. The
            // padding after the blockade is whatever states lie between its end and the current
            // state.
            foreach (var blockadeDetection in new List<BlockadeDetection>(_blockadeDetectionsNeedPadding))
            {
                _addPadding(blockadeDetection);
            }
            _addBlockadesToRecording();
        }

        /// <summary>
        /// Moves a detection from the waiting list to the ready list after attaching its padding
        /// states on both sides.
        /// </summary>
        private void _addPadding(BlockadeDetection blockadeDetection)
        {
            // add padding at the beginning
            var blockadeBeginningState = blockadeDetection.StatesInBlockade.First();
            var statesBeforeBlockade =
                _traceAnalysisContext.GetStatesBeforeBlockade(_trace, blockadeBeginningState, _paddingBeforeBlockade);
            blockadeDetection.AddStartPadding(statesBeforeBlockade);

            // add padding at the end
            var blockadeEndState = blockadeDetection.StatesInBlockade.Last();
            var statesAfterBlockade =
                _traceAnalysisContext.GetStatesAfterBlockade(_trace, blockadeEndState, _paddingAfterBlockade);
            blockadeDetection.AddEndPadding(statesAfterBlockade);

            _blockadeDetections.Add(blockadeDetection);
            _blockadeDetectionsNeedPadding.Remove(blockadeDetection);
        }

        private void _addBlockadesToRecording()
        {
            foreach (var blockadeDetection in _blockadeDetections)
            {
                // Every detection here passed validation, which required an entry with factor 0.5,
                // so First finds one.
                var blockadeDurationAt0_50_s =
                    blockadeDetection.Durations.First(d => d.BlockadeMagnitudeFactor == 0.50).Duration_s;
                var blockade = _blockadeFactory.CreateBlockade(blockadeDetection);
                // Detections that fail characterisation are dropped: they are neither added nor
                // counted.
                var characterisationSucess = _blockadeCharacteriser.Characterise(blockade, blockadeDurationAt0_50_s, _sampleShift);
                if(_exportBlockadesCsv)
                    _blockadeCharacteriser.ExportCsv(blockade, _csvFilePath, _blockadeCount+1);//for debugging purposes
                if (characterisationSucess)
                {
                    if(_plotBlockades)
                        _blockadeCharacteriser.Plot(blockade, _plotFolderPath, _blockadeCount+1, _timeShift, _sampleShift);//for debugging purposes
                    // Runs after characterisation and any plot, right before the blockade enters
                    // the recording.
                    _blockadeCharacteriser.Recalculate(blockade, _sampleShift);//as last step in characterisation
                    _recording.AddBlockadeToRecording(blockade);
                    _blockadeCount++;
                }
            }
            // Cleared so that a detection is added only once, even though this runs after every
            // batch and at completion.
            _blockadeDetections.Clear();
        }
    }
}
