/*
 * An immutable histogram bin that pairs the bin's lower edge with its value, both fixed when it is
 * constructed.
 */
namespace IdsInfrastructure.Services.Widget.Graphing
{
    public class HistogramBin
    {
        public HistogramBin(double binStart, double binValue)
        {
            BinStart = binStart;
            BinValue = binValue;
        }

        public double BinStart { get; }
        public double BinValue { get; }
    }
}
