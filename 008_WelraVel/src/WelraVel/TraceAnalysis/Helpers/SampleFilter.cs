/*
 * Low-pass filters sample batches with an 8th-order Bessel filter that NWaves designs once,
 * running the difference equation one sample at a time. The delay line _z keeps its values between
 * calls, so consecutive batches are filtered as one continuous signal.
 */
using NWaves.Filters.Bessel;
using NWaves.Filters.Base;


namespace WelraVel.TraceAnalysis.Helpers
{
    public class SampleFilter : ISampleFilter
    {
        private readonly uint _sampleRate_Hz;
        private readonly uint _cutoff_Hz;

        private double[] _b = new double[9];
        private double[] _a = new double[9];
        private double[] _z = new double[8];

        public SampleFilter(uint sampleRate_Hz, uint cutoff_Hz)
        {
            _sampleRate_Hz = sampleRate_Hz;
            _cutoff_Hz = cutoff_Hz;
            _calculateBesselFilterCoefficients();
        }

        private void _calculateBesselFilterCoefficients()
        {
            // The cutoff is given as a fraction of the sample rate; for example, 20000 Hz at
            // 250000 Hz gives 0.08.
            var cutoffNormalized = (double)_cutoff_Hz / (double)_sampleRate_Hz;
            var order = 8;
            var filter = new LowPassFilter(cutoffNormalized, order);

            _b = filter.Tf.Numerator; 
            _a = filter.Tf.Denominator; 
        }

        public float[] ApplyBesselFilter(float[] samples)
        {
            var samplesBesselFiltered = new float[samples.Length];
            for (var sampleIndex = 0; sampleIndex < samples.Length; sampleIndex++)
            {
                double sample = samples[sampleIndex];
                // Transposed direct form II: the output is b0 times the input plus the first delay
                // value left by the previous sample.
                var sampleOutput = _b[0] * sample + _z[0];

                for (var zIndex = 0; zIndex < _z.Length; zIndex++)
                {
                    // Each delay takes this sample's b and a terms plus the old value of the next
                    // delay. The last delay has no successor, hence the bound check.
                    _z[zIndex] = _b[zIndex + 1] * sample - _a[zIndex + 1] * sampleOutput;

                    if (zIndex <= _z.Length - 2)
                    {
                        _z[zIndex] += _z[zIndex + 1];
                    }
                }
                samplesBesselFiltered[sampleIndex] = (float)sampleOutput;
            }
            return samplesBesselFiltered;
        }
    }
}
