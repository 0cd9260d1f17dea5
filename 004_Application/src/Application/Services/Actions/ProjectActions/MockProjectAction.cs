/*
 * Always-executable project action whose execution completes immediately without doing any work.
 */
using System.Threading.Tasks;

namespace Application.Services.Actions.ProjectActions;

public class MockProjectAction : IProjectAction
{
    public bool CanExecute()
    {
        return true;
    }
    
    public async Task ExecuteAsync()
    {
        
    }
}
