/*
 * Root item component whose virtual UseComponent does nothing until a subclass overrides it.
 */
using Tellera.TelleraCore.TelleraObjects.Creature;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class ItemComponentBase
    {
        public virtual void UseComponent(CreatureObject target)
        {
        }
    }
}
