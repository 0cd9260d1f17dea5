namespace IdsInfrastructure.Services;

/// <summary>
/// The running program's process: lets the close action shut it down.
/// </summary>
public interface IProcessService
{
    bool IsShuttingDown { get; }

    void ShutDown();
}
