/*
 * Item component that teaches a skill by looking up the named ability and adding it to the target
 * creature's inventory.
 */
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.User;

namespace Tellera.TelleraCore.TelleraObjects.Items.ItemComponents
{
    public class VirusItemComponent : ItemComponent
    {
        private readonly string _skillToLearn;

        public VirusItemComponent(string skillToLearn) : base(ItemComponents.Virus)
        {
            _skillToLearn = skillToLearn;
        }

        public override void UseComponent(CreatureObject target)
        {
            target.AddItemToInventory(GameFileAccess.GetAbility(TelleraMainGame.Invoke, _skillToLearn));
            base.UseComponent(target);
        }

        /// <summary>
        /// Performs a fresh GetAbility lookup on every read instead of keeping the result.
        /// </summary>
        public ItemAbility AssociatedSkill => GameFileAccess.GetAbility(TelleraMainGame.Invoke, _skillToLearn);
    }
}
