/*
 * An empty marker interface, so implementing it requires no members.
 */
namespace Models
{
    public interface IPersistentState
    {
    }
}
