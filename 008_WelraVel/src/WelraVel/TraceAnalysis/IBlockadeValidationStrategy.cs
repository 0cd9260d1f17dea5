/*
 * Declares a yes-or-no check applied to a detected blockade.
 */
using WelraVel.Blockade;

namespace WelraVel.TraceAnalysis
{
    public interface IBlockadeValidationStrategy
    {
        bool BlockadeIsValid(BlockadeDetection blockadeDetection);
    }
}
