/*
 * Builds a BlockadeSummary either from one blockade plus the sample frequency, with optional
 * parent recordings that default to null, or from one particle join.
 */
using WellaRia.Entities.Recordings;
using WellaRia.Other.Widgets;

namespace IdsInfrastructure.Services.Widget;

public interface IBlockadeSummaryFactory
{
    BlockadeSummary CreateBlockadeSummary(Blockade blockade, double sampleFrequency_Hz, IEnumerable<Recording>? parentRecordings = null);
    BlockadeSummary CreateParticleSummary(ParticleBlockadeJoin particle);
}
