/*
 * Builds deferred Entity Framework queries that pair each blockade with its recording and, through
 * a left join, with its particles, so a blockade without particles still gives one row whose
 * Particle is null. One builder limits the particles to a single calibrated measurement and the
 * other covers every measurement. GetPageFromParticles sorts any such query and cuts a page from
 * it. Nothing reaches the database until a caller enumerates the returned IQueryable, so callers
 * can keep adding filters first.
 */
using WellaRia.Entities.Measurements;
using WellaRia.Entities.Recordings;
using IdsInfrastructure.EF;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace IdsInfrastructure.Services.Repositories.QueryServices
{
    public class ParticleBlockadeJoinQueryService : IParticleBlockadeJoinQueryService
    {
        /// <summary>
        /// Both join builders use this context, and it must still be alive when a returned query is
        /// enumerated.
        /// </summary>
        LocalIdsDbContext _dbContext;

        public ParticleBlockadeJoinQueryService(LocalIdsDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>
        /// Pages are zero-based: with pageIndex 2 and pageSize 50 the query skips 100 rows and
        /// returns rows 101 to 150 of the sorted sequence.
        /// </summary>
        public IQueryable<ParticleBlockadeJoin> GetPageFromParticles(IQueryable<ParticleBlockadeJoin> particles,
            int pageIndex,
            int pageSize,
            bool orderByAscending,
            Expression<Func<ParticleBlockadeJoin, double>> sortExpression)
        {
            // Sorting comes before Skip and Take, so each page is cut from the sorted sequence and
            // not from the store's own row order.
            if (orderByAscending)
            {
                return particles.OrderBy(sortExpression).Skip(pageIndex * pageSize).Take(pageSize);
            }
            return particles.OrderByDescending(sortExpression).Skip(pageIndex * pageSize).Take(pageSize);

        }

        /// <summary>
        /// The inner join on RecordingId drops any blockade that has no matching recording.
        /// Particles are narrowed to calibratedMeasurementId before the left join, so a blockade
        /// whose particles all belong to other measurements still appears once, with a null
        /// Particle.
        /// </summary>
        public IQueryable<ParticleBlockadeJoin> GetParticleBlockadeJoinsFromBlockades(IQueryable<Blockade> blockades,
            ulong calibratedMeasurementId)
        {
            var blockadesWithRecordings = blockades.Join(_dbContext.Recording,
                b => b.RecordingId,
                r => r.Id,
                (b, r) => new { Blockade = b, Recording = r });

            // Get all particles from the calibrated measurement
            var particles = _dbContext.Particle
                .Where(p => p.CalibratedMeasurementId == calibratedMeasurementId);

            // Perform the left join
            var particleBlockadeJoins = blockadesWithRecordings
                .GroupJoin(particles,
                    br => br.Blockade.Id,
                    p => p.BlockadeId,
                    (br, ps) => new { br.Blockade, br.Recording, Particles = ps })
                .SelectMany(g => g.Particles.DefaultIfEmpty(),
                    (g, p) => new ParticleBlockadeJoin
                    {
                        Particle = p,
                        Blockade = g.Blockade,
                        Recording = g.Recording
                    });

            return particleBlockadeJoins;
        }

        /// <summary>
        /// Same join shape as the method above but with no measurement filter. It yields one row
        /// for each particle of every calibrated measurement, plus one null-particle row for each
        /// blockade that has no particles. Callers narrow the result afterwards.
        /// </summary>
        public IQueryable<ParticleBlockadeJoin> GetAllParticleBlockadeJoins()
        {
            // Load all blockades with their durations
            var blockadesWithDurations = _dbContext.Blockade
                .Include(b => b.Durations);

            // Load all recordings
            var recordings = _dbContext.Recording;

            // Join blockades with recordings
            var blockadesWithRecordings = blockadesWithDurations
                .Join(recordings, // Target collection
                    b => b.RecordingId, // Key selector for the blockade
                    r => r.Id, // Key selector for the recording
                    (b, r) => new { Blockade = b, Recording = r }); // Result selector forms a new anonymous type

            // Load all particles
            var particles = _dbContext.Particle;

            // Join the blockades with recordings and particles
            var particleBlockadeJoins = blockadesWithRecordings
                .GroupJoin(particles,
                    br => br.Blockade.Id,
                    p => p.BlockadeId,
                    (br, ps) => new { br.Blockade, br.Recording, Particles = ps })
                .SelectMany(g => g.Particles.DefaultIfEmpty(),
                    (g, p) => new ParticleBlockadeJoin
                    {
                        Particle = p,
                        Blockade = g.Blockade,
                        Recording = g.Recording
                    });

            return particleBlockadeJoins;
        }
        
    }
}
