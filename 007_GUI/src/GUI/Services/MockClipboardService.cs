/*
 * Implements IClipboardService by ignoring the text and returning an already completed task.
 */
namespace GUI.ViewModels.MockPreviewerViewModels;
using GUI.Services;
using System.Threading.Tasks;

public class MockClipboardService : IClipboardService
{
    public Task SetTextAsync(string text)
    {
        return Task.CompletedTask;
    }
}
