/*
 * Supplies a UserConfig built by its parameterless constructor.
 */
using IdsInfrastructure.DataStructures.IdsConfiguration;

namespace IdsInfrastructure.Services.IdsConfiguration
{
    public class UserConfigFactory : IUserConfigFactory
    {
        public UserConfig CreateDefaultUserConfig() => new();
    }
}
