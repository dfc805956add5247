/*
 * Has no members, so a receiver can act only on its type.
 */
namespace PelriFen.Core.Messages
{
    public class CloseNavigationPaneMessage
    {
    }
}
