/*
 * Holds the result of fitting one blockade with a curve of offset, amplitude, peak time and gamma,
 * along with the raw baseline, the noise and the starting guesses the fit began from.
 */
namespace WelraVel.Blockade;

public readonly record struct BlockadeCharacterisation(
    bool FittingSuccess,
    bool MaximumIterationsExceeded,
    int IterationCount,

    // initial guess values
    double RawBaselineSignal_nA,
    double RawAverageNoise_nA,
    double InitialGuessOffset_nA,
    double InitialGuessAmplitude_nA,
    double InitialGuessPeakTime_s,
    double InitialGuessGamma_s,
    
    // curve-fitted values
    double CurveFittedOffset_nA,
    double CurveFittedAmplitude_nA,
    double CurveFittedPeakTime_s,
    double CurveFittedGamma_s)
{
    /// <summary>
    /// A fit counts as usable only if it succeeded and did not stop at its iteration limit.
    /// </summary>
    public bool IsValid => FittingSuccess && !MaximumIterationsExceeded;
};

public readonly record struct LorentzianInitialGuess(
    double RawBaselineSignal_nA,
    double RawAverageNoise_nA,
    double Offset_nA,
    double Amplitude_nA,
    double PeakTime_s,
    double Gamma_s);
