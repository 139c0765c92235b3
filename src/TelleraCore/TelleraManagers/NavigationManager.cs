using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraModes;

namespace Tellera.TelleraCore.TelleraManagers
{
    /// <summary>
    /// Moves between screens and remembers where the shop, bag and recipe library were opened
    /// from, so their back buttons return there.
    /// </summary>
    public static class NavigationManager
    {
        public enum NavigationLocations
        {
            ModeTellera,
            ModeExplore,
            ModeBattle,
            ModeBag,
            ModeCreatureInfo,
            ModeCreatureAbilities,
            ModeCreatureEvolve,
            ModeUserInfo,
            ModeUserBadges,
            ModeUserLibrary,
            ModeShop
        }

        public static NavigationLocations ShopOrigin { get; set; }
        public static NavigationLocations BagOrigin { get; private set; }
        public static NavigationLocations LibraryOrigin { get; private set; }

        public static void Navigate(NavigationLocations location)
        {
            Navigate(TelleraMainGame.Invoke, location);
        }

        public static void Navigate(GameHost game, NavigationLocations location)
        {
            switch (location)
            {
                case NavigationLocations.ModeTellera:
                    game.SetGameMode<ModeTellera>();
                    break;
                case NavigationLocations.ModeExplore:
                    game.SetGameMode<ModeExplore>();
                    break;
                case NavigationLocations.ModeBattle:
                    game.SetGameMode<ModeBattle>();
                    break;
                case NavigationLocations.ModeBag:
                    game.SetGameMode<ModeBag>();
                    break;
                case NavigationLocations.ModeCreatureInfo:
                    game.SetGameMode<ModeCreatureInfo>();
                    break;
                case NavigationLocations.ModeCreatureAbilities:
                    game.SetGameMode<ModeCreatureAbilities>();
                    break;
                case NavigationLocations.ModeCreatureEvolve:
                    game.SetGameMode<ModeCreatureEvolve>();
                    break;
                case NavigationLocations.ModeUserInfo:
                    game.SetGameMode<ModeUserInfo>();
                    break;
                case NavigationLocations.ModeUserBadges:
                    game.SetGameMode<ModeUserBadges>();
                    break;
                case NavigationLocations.ModeUserLibrary:
                    game.SetGameMode<ModeUserLibrary>();
                    break;
                case NavigationLocations.ModeShop:
                    game.SetGameMode<ModeShop>();
                    break;
            }
        }

        public static void SetModeToTellera()
        {
            Navigate(NavigationLocations.ModeTellera);
        }

        /// <summary>
        /// A main screen becomes the way back from the shop, the bag and the library.
        /// </summary>
        public static void SetOrigin(NavigationLocations location)
        {
            BagOrigin = location;
            SetOriginForBag(location);
        }

        /// <summary>
        /// The bag itself: the shop and library lead back to it, while its own back button keeps
        /// pointing where the bag was opened from.
        /// </summary>
        public static void SetOriginForBag(NavigationLocations location)
        {
            ShopOrigin = location;
            LibraryOrigin = location;
        }
    }
}
