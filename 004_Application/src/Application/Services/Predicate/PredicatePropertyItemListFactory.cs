using WellaRia.Entities.SelectionCriteria;
using WellaRia.Services.Predicate;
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
                PredicateProperty.BlockadeLowerBound,
                PredicateProperty.BlockadeMaximum,
                PredicateProperty.BlockadeRms,
                PredicateProperty.BlockadeAverageDuration,
                PredicateProperty.BlockadeTotalDuration,
                PredicateProperty.BlockadeAttributionValue
            ];
        }

        public static List<PredicateProperty> CreateParticleProperties()
        {
            return
            [
                PredicateProperty.ParticleDiameter,
                PredicateProperty.ParticleVolume,
                PredicateProperty.ParticleAttributionValue
            ];
        }

        public static List<PredicateProperty> CreateAllProperties()
        {
            var properties = new List<PredicateProperty>();
            properties.AddRange(CreateBlockadeProperties());
            properties.AddRange(CreateParticleProperties());
            return properties;
        }

    }
}
