/*
 * Names four kinds of change: added, replaced, removed and cleared.
 */
namespace TalbeNia.Shared
{
    public enum ChangeType
    {
        Added,
        Replaced,
        Removed,
        Cleared
    }
}
