/*
 * Declares AckRule as a HideRule subtype that adds no members.
 */
namespace ArchestrA.AlarmGrid.Entity.Configuration
{
    public class AckRule:HideRule
    {
    }
}
