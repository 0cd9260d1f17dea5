/*
 * Builds the visitor for each project item operation. A delete operation gets the unit of work
 * passed in per call, an edit gets the configuration plus the event publisher held by the factory,
 * and a rename gets only its renaming configuration.
 */
using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;
using Domain.Services.DomainEvents;

namespace WellaRia.Services.ProjectItem
{
	public class ProjectItemOperationFactory : IProjectItemOperationFactory
	{
		private readonly IDomainEventPublisher domainEventPublisher;

		public ProjectItemOperationFactory(IDomainEventPublisher domainEventPublisher)
		{
			this.domainEventPublisher = domainEventPublisher;
		}

		/// <summary>
		/// A new operation is created on every call, so each delete works against the unit of work
		/// it was given.
		/// </summary>
		public IProjectItemOperationVisitor CreateDeleteOperation(IUnitOfWork uow)
		{
			return new DeleteProjectItemOperation(uow);
		}

		public IProjectItemOperationVisitor CreateEditOperation(IUserDefinedConfiguration configuraiton)
		{
			return new EditProjectItemOperation(configuraiton, domainEventPublisher);
		}

		public IProjectItemOperationVisitor CreateRenameOperation(IUserDefinedRenamingConfiguration renamingConfiguration)
		{
			return new RenameProjectItemOperation(renamingConfiguration);
		}
	}
}
