/*
 * Builds the lists of predicate properties for blockade and particle criteria. Every call returns
 * a new list, so a caller may change its list without affecting other callers.
 */
using WellaRia.Entities.SelectionCriteria;
using System;
using System.Collections.Generic;

namespace Application.Services.Predicate
{
    public static class PredicatePropertyItemListFactory
    {
        public static List<PredicateProperty> CreateBlockadeProperties()
        {
            return
            [
                PredicateProperty.BlockadeBaseline_nA,
                PredicateProperty.ParticleBlockadeAverageNoise_nA,
                PredicateProperty.BlockadeMagnitude_nA,
                PredicateProperty.ParticleStartTime_s,
                PredicateProperty.ParticleDwellTime_ms,
                PredicateProperty.ParticleFWHM_ms,
                PredicateProperty.ParticleFWQM_ms
            ];
        }

        public static List<PredicateProperty> CreateParticleProperties()
        {
            return
            [
                PredicateProperty.ParticleDiameter_nM,
                PredicateProperty.ParticleVolume_nMCubed,
                PredicateProperty.ParticleCharge_mV
            ];
        }

        /// <summary>
        /// Blockade properties come first, then particle properties: seven plus three gives ten
        /// entries in that fixed order.
        /// </summary>
        public static List<PredicateProperty> CreateAllProperties()
        {
            var properties = new List<PredicateProperty>();
            properties.AddRange(CreateBlockadeProperties());
            properties.AddRange(CreateParticleProperties());
            return properties;
        }

    }
}
