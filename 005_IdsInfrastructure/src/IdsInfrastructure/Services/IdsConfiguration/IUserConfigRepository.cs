/*
 * Loads and saves the persisted UserConfig; both signatures allow null.
 */
using IdsInfrastructure.DataStructures.IdsConfiguration;

namespace IdsInfrastructure.Services.IdsConfiguration
{
    public interface IUserConfigRepository
    {
        UserConfig? RetrieveUserConfig();
        void UpdateAndPersistUserConfig(UserConfig? userConfig);
    }
}
