/*
 * Opens a unit of work over the database behind a file handle.
 */
using WellaRia.Services.Repositories;
using ValmemexCommon.Files;

namespace IdsInfrastructure.Services.Repositories;

public interface IUnitOfWorkFactory
{
    IUnitOfWork CreateUnitOfWork(ValmemexFileHandle dbFileHandle);
}
