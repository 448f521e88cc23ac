/*
 * Who a chat entry comes from: the user, the assistant or the system.
 */
namespace AlreFen
{
    public enum RoleType
    {
        User,
        Assistant,
        System
    }
}
