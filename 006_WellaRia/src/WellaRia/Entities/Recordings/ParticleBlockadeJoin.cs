/*
 * Groups a particle with a blockade and its recording; it holds no logic.
 */
using WellaRia.Entities.Measurements;

namespace WellaRia.Entities.Recordings;

public class ParticleBlockadeJoin
{
    public Particle Particle { get; set; }
    public Blockade Blockade { get; set; }
    public Recording Recording { get; set; }
}
