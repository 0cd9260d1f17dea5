namespace WellaRia.Services.Repositories;

/// <summary>
/// Any exception thrown while handling an event dispatched during <see cref="IUnitOfWork.Save"/>,
/// even if the failing handler is in a different area of the codebase than the saving caller.
/// By the time this is thrown, the saved data has already been committed to the database and
/// cannot be rolled back by simply catching this exception. This is needed to avoid the caller
/// trying to recover from the failure by repeating the work, which would cause the same data
/// to be written more than once.
/// </summary>
public class DomainEventPublishingException : Exception
{
    /// <summary>
    /// Creates a new <see cref="DomainEventPublishingException"/> with the exception thrown by the failing event handler.
    /// </summary>
    /// <param name="innerException">The exception thrown by the failing event handler.</param>
    public DomainEventPublishingException(Exception innerException)
        : base("The changes were saved, but handling one of their domain events failed.", innerException)
    {
    }
}
