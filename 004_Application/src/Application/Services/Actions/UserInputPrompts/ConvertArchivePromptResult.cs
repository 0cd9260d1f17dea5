/*
 * Result of a convert-archive prompt: whether to convert, and whether that answer applies to the
 * remaining archives.
 */
namespace Application.Services.Actions.UserInputPrompts
{
    public record ConvertArchivePromptResult(bool Convert, bool ApplyToRemainingArchives);
}
