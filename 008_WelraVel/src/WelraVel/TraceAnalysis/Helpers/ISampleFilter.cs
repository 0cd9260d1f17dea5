/*
 * Declares a filter that maps an array of samples to a filtered array.
 */
namespace WelraVel.TraceAnalysis.Helpers
{
    public interface ISampleFilter
    {
        float[] ApplyBesselFilter(float[] samples);
    }
}
