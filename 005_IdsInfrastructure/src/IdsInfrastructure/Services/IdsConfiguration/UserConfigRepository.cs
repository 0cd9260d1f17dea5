/*
 * Loads and saves the user configuration as JSON in one fixed file under the local application
 * data folder. Both methods take the same per-instance lock, so a read and a write through one
 * repository never interleave. Nothing coordinates separate instances or processes.
 */
using IdsInfrastructure.DataStructures.IdsConfiguration;
using System;
using System.IO;
using System.Text.Json;

namespace IdsInfrastructure.Services.IdsConfiguration
{
    public class UserConfigRepository : IUserConfigRepository
    {
        /// <summary>
        /// SpecialFolderOption.Create ensures the base folder exists. The subfolders are only
        /// created when saving.
        /// </summary>
        private readonly string userConfigFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Belvonia_Science_Limited", "IDS2", "UserConfig.json");

        private object _lock = new();

        public UserConfigRepository()
        {

        }

        public UserConfig? RetrieveUserConfig()
        {
            lock (_lock)
            {
                if(!File.Exists(userConfigFilePath))
                {
                    // Null means no configuration has been saved yet.
                    return null;
                }

                using FileStream jsonFs = File.OpenRead(userConfigFilePath);

                // A file containing the JSON literal null, which is what saving null writes, also
                // reads back as null.
                return JsonSerializer.Deserialize<UserConfig>(jsonFs);
            }
        }

        public void UpdateAndPersistUserConfig(UserConfig? userConfig)
        {
            lock (_lock)
            {
                // File.Create truncates any existing file before the new JSON is written.
                Directory.CreateDirectory(Path.GetDirectoryName(userConfigFilePath)!);


                using FileStream jsonFs = File.Create(userConfigFilePath);

                JsonSerializer.Serialize(jsonFs, userConfig);
            }
        }
    }
}
