/*
 * Records one particle derived from a blockade, with its diameter, volume and optional charge,
 * linked to its calibrated measurement and blockade by Id rather than by reference.
 */
using WellaRia.Entities.Recordings;

namespace WellaRia.Entities.Measurements;

public class Particle
{
    protected Particle()
    {
    }

    private CalibratedMeasurement _calibratedMeasurement { get; set; }

    /// <summary>
    /// Only the Ids of calibratedMeasurement and blockade are kept; charge is null when not
    /// supplied.
    /// </summary>
    public Particle(CalibratedMeasurement calibratedMeasurement, Blockade blockade, double diameter_nM, double volume_nMCubed, double? charge_mV = null)
    {
        CalibratedMeasurementId = calibratedMeasurement.Id;
        BlockadeId = blockade.Id;
        Diameter_nM = diameter_nM;
        Volume_nMCubed = volume_nMCubed;
        Charge_mV = charge_mV;
    }
    
    public ulong Id { get; protected set; }
    public ulong CalibratedMeasurementId { get; private set; }
    public ulong BlockadeId { get; private set; }
    public double Diameter_nM { get; private set; }
    public double Volume_nMCubed { get; private set; }
    public double? Charge_mV { get; private set; }
}
