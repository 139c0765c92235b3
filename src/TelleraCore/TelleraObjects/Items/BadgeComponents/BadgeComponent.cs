/*
 * Base badge effect: stores a percentage for subclasses and exposes virtual activate and
 * deactivate hooks that do nothing until a subclass overrides them.
 */
namespace Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents
{
    public class BadgeComponent
    {

        protected float Percentage;

        public BadgeComponent() { }

        public BadgeComponent(float percentage)
        {
            Percentage = percentage;
        }

        public virtual void ActivateBadgeComponent()
        {
        }

        public virtual void DeactivateBadgeComponent()
        {
        }
    }
}
