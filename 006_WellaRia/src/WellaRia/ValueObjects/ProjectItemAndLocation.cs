/*
 * Identifies a project item by its CLR type plus an id of any type, as an immutable value with
 * value equality. Two handles are equal when the types are the same and the ids are equal by
 * object.Equals. A boxed int 5 and a boxed long 5 therefore differ. The hash combines the hashes
 * of both parts.
 */
using System;

namespace WellaRia.ValueObjects;

public readonly struct ProjectItemHandle : IEquatable<ProjectItemHandle>
{
    public ProjectItemHandle(Type projectItemType, object projectItemId)
    {
        ProjectItemType = projectItemType ?? throw new ArgumentNullException(nameof(projectItemType));
        ProjectItemId = projectItemId ?? throw new ArgumentNullException(nameof(projectItemId));
    }

    public Type ProjectItemType { get; }
    public object ProjectItemId { get; }

    public bool Equals(ProjectItemHandle other)
    {
        return ProjectItemType == other.ProjectItemType && Equals(ProjectItemId, other.ProjectItemId);
    }

    public override bool Equals(object obj)
    {
        return obj is ProjectItemHandle other && Equals(other);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 23 + ProjectItemType.GetHashCode();
            hash = hash * 23 + (ProjectItemId?.GetHashCode() ?? 0);
            return hash;
        }
    }

    public static bool operator ==(ProjectItemHandle left, ProjectItemHandle right) => left.Equals(right);
    public static bool operator !=(ProjectItemHandle left, ProjectItemHandle right) => !left.Equals(right);
}
