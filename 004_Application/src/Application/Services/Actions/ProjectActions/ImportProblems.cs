namespace Application.Services.Actions.ProjectActions;

// Taken from ProjectImportScanner.cs, which stays out of the build (see Application.csproj):
// the import reports its problems with this record.
public sealed record ImportProblems(string Heading, string Message);
