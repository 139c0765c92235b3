/*
 * Gates an adventure navigation button behind a readiness check chosen by adventure type. The
 * constructor maps Battle and Explore to their navigation locations and stores the type.
 * ClickAction runs the matching check and calls the base NavButton click only when that check
 * returns true. When a check fails it queues an alert through NotificationManager instead, and the
 * battle alerts carry NavigationLocation with them.
 */
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using AlertBoxSingle = Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.Buttons
{
    internal class AdventureButton : NavButton
    {
        public enum AdventureTypes { Battle, Explore }
        private readonly AdventureTypes _adventureType;
      
        

        public AdventureButton(TelleraMainGame game, Vector2 position, Texture2D texture, AdventureTypes adventureType) :
            base(game, position, texture)
        {
            switch (adventureType)
            {
                case AdventureTypes.Battle: NavigationLocation = NavigationManager.NavigationLocations.ModeBattle;
                    break;

                case AdventureTypes.Explore: NavigationLocation = NavigationManager.NavigationLocations.ModeExplore;
                    break;
            }

            _adventureType = adventureType;

        }





        /// <summary>
        /// Explore succeeds only while DataManager reports an adventure gift, and success also
        /// records the current time in TimerManager.TimeOfLastAdventure, so the check has a side
        /// effect. Otherwise an exhausted alert with the creature icon is queued.
        /// </summary>
        private bool CheckExploreStatus()
        {
            if (DataManager.AdventureGiftAvailable)
            {
                TimerManager.TimeOfLastAdventure = TimeCalculator.GetTimeNow();
                return true;
            }

            var alertBox = new AlertBoxSingle.AlertBoxSingleExhausted(TelleraGame, "Exhausted");
            alertBox.ShowCreatureIcon(DataManager.Creature);

            NotificationManager.AddNotification(alertBox);

            return false;
        }



        /// <summary>
        /// Battle succeeds only for a non-egg creature with both GPS and network available. An egg
        /// gets a confirm/dismiss alert instead. GPS is tested before network, so with both off
        /// only the GPS message appears. Every path that is not a success returns false.
        /// </summary>
        private bool CheckBattleStatus()
        {
            bool gpsAvailable = TelleraGame.GameLocation.IsGpsAvailable();
            bool networkAvailable = TelleraGame.GameLocation.IsNetworkAvailable();
            

            if (DataManager.Creature.IsEgg)
            {
                var uiBox = new AlertBoxNavigation(TelleraGame, "I mean...", "Really Fight?", NavigationLocation)
                {
                    SubDescription = "It's an egg."
                };

                uiBox.ShowCreatureIcon(DataManager.Creature);

                uiBox.ShowBothConfirmDismissButtons();

                NotificationManager.AddNotification(uiBox);
            }
            else
            {
                if (!gpsAvailable)
                {
                    NotificationManager.ShowNetworkIssueNotification(TelleraGame, "GPS Disabled", "Continue?", NavigationLocation);
                }
                else if (!networkAvailable)
                {
                    NotificationManager.ShowNetworkIssueNotification(TelleraGame, "WiFi Disabled", "Continue?", NavigationLocation);
                }
                else
                {
                    return true;
                }
            }

            return false;
        }





        public override void ClickAction(GameTime gameTime)
        {
            bool adventureAvailable = false;

            // An adventure type with no case leaves adventureAvailable false, so the click does
            // nothing.
            switch (_adventureType)
            {
                case AdventureTypes.Battle: 
                    adventureAvailable = CheckBattleStatus();
                    break;

                case AdventureTypes.Explore: 
                    adventureAvailable = CheckExploreStatus();
                    break;
            }



            if (adventureAvailable)
            {
                base.ClickAction(gameTime);
            }

            
        }
        
    }
}
