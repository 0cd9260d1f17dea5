/*
 * Supplies a UserConfig holding default settings.
 */
using IdsInfrastructure.DataStructures.IdsConfiguration;

namespace IdsInfrastructure.Services.IdsConfiguration
{
    public interface IUserConfigFactory
    {
        UserConfig CreateDefaultUserConfig();
    }
}
