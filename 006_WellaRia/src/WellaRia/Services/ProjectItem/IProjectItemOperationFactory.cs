using GUI.ViewModels.DialogWindows;
using WellaRia.Entities.Measurements;
using WellaRia.Services.Projects;
using WellaRia.Services.Repositories;

namespace WellaRia.Services.ProjectItem;

/// <summary>
/// Creates visitors which inspect and perform operations on objects which can appear in the
/// project tree
/// </summary>
public interface IProjectItemOperationFactory
{
	/// <summary>
	/// Creates a visitor responsible for deleting an item (for items stored in database)
	/// </summary>
	/// <param name="uow"></param>
	/// <returns></returns>
	IProjectItemOperationVisitor CreateDeleteOperation(IUnitOfWork? uow);
	/// <summary>
	/// Creates a visitor responsible for editing an item
	/// </summary>
	/// <param name="configuraiton"></param>
	/// <returns></returns>
	IProjectItemOperationVisitor CreateEditOperation(IUserDefinedConfiguration configuraiton);
	/// <summary>
	/// Creates a visitor responsible for renaming an item
	/// </summary>
	/// <param name="renamingConfiguration"></param>
	/// <returns></returns>
	IProjectItemOperationVisitor CreateRenameOperation(IUserDefinedRenamingConfiguration renamingConfiguration);
}
