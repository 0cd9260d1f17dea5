/*
 * Pairs a project's display name with the file path it refers to.
 */
namespace GUI.ViewModels.DialogWindows;

public record ProjectSelectionOption(string DisplayName, string FilePath);
