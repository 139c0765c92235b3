/*
 * Declares a menu class that holds no state and whose constructor does nothing.
 */
namespace Tellera.TelleraCore.TelleraObjects.UI.Menus
{
    class MenuCreatureAbilities
    {
        public MenuCreatureAbilities()
        {
            
        }
    }
}
