/*
 * Wraps an integer tab id in an immutable value whose equality operators compare only that id.
 */
namespace IdsInfrastructure.Services.Tabs
{
    public readonly struct TabHandle
    {
        public int Id { get; }
        public TabHandle(int id)
        {
            Id = id;
        }

        public static bool operator == (TabHandle left, TabHandle right) => left.Id == right.Id;
        public static bool operator != (TabHandle left, TabHandle right) => !(left == right);
    }
}
