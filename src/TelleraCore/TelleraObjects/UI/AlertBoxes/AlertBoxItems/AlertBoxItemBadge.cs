/*
 * Alert box for a badge item. When the user has unlocked the badge and it is an ItemBadge, the box
 * shows the badge's negative and positive activation texts and offers Wear, which sets it as the
 * user icon, and Activate or Deactivate. The constructor reads the user's unlock, activation and
 * current-icon state to choose the button texts, sounds and visible buttons. The right action
 * records the pre-toggle state in ActivatePin or DeactivatePin, then toggles and saves. Draw
 * stacks the two texts below the description.
 */
using Tellera.GameFramework;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems
{
    internal class AlertBoxItemBadge : AlertBoxItem
    {
        private const float TextScaleConst = 0.4f;

        private readonly UserObject _user;
        private readonly String _textNegative;
        private readonly String _textPositive;

        public bool ActivatePin;
        public bool DeactivatePin;

        private Vector2 TextNegativePosition
        {
            // Places the negative text 50 units below the description, with the offset scaled
            // vertically along with the box.
            get { return DescriptionPosition + new Vector2(0, 50 * Scale.Y); }
        }

        private Vector2 TextPositivePosition
        {
            get {
                 // This offset is the negative text's measured height at TextScale; with no
                 // negative text the positive one takes its place.
                 return TextNegativePosition + new Vector2(0, GameFramework.GameHost.GameFont.MeasureString(_textNegative ?? "").Y * TextScale.Y);}
        }

        private Vector2 TextScale
        {
            get { return Scale*TextScaleConst; }
        }

        public AlertBoxItemBadge(TelleraMainGame game, Item item)
            : base(game, item, item.Description, item.Name, "")
        {
            _user = DataManager.User;
            // A locked badge, or an item that is not an ItemBadge, returns here with both texts
            // null. Draw then shows neither text, and the lower buttons keep whatever the base
            // class set up.
            if (!DataManager.User.IsBadgeUnlocked(item.Key)) {return;}

            var songBadge = item as ItemBadge;
            if (songBadge == null){return;}

            _textNegative = songBadge.ActivationTextNegative;
            _textPositive = songBadge.ActivationTextPositive;

            if (_user.IsBadgeActivated(item.Key))
            {
                LowerButtonRight.Text = "Deactivate";
                LowerButtonRight.ClickSound = game.SoundEffects["DenySound"];
            }
            else
            {
                LowerButtonRight.Text = "Activate";
                LowerButtonRight.ClickSound = game.SoundEffects["ConfirmSound"];
            }

            LowerButtonLeft.Text = "Wear";
            // Wear appears only while the badge is not already the user icon, and the check
            // compares item names.
            if (DataManager.User.UserIcon.Name != item.Name)
            {
                ShowBothLowerButtons();
                return;
            }

            ShowLowerButtonRight();
        }

        protected override void LowerButtonLeftAction()
        {
            var songBadge = SelectedItem as ItemBadge;
            if (songBadge == null) { return; }
            DataManager.User.SetUserIcon(songBadge);
            DataManager.SaveUser();
            NavigationManager.Navigate(NavigationManager.NavigationLocations.ModeTellera);
            DismissAlertBox();
        }

        protected override void LowerButtonRightAction()
        {
            var songBadge = SelectedItem as ItemBadge;
            if (songBadge == null) { return; }
            // The pin flags record the state before ToggleBadge flips it, so ActivatePin means the
            // badge has just gone from inactive to active.
            if (_user.IsBadgeActivated(songBadge.Key))
            {
                DeactivatePin = true;
            }
            else
            {
                ActivatePin = true;
            }
            DataManager.User.ToggleBadge(songBadge);
            DataManager.SaveUser();
            base.LowerButtonRightAction();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (_textNegative != null)
            {
                spriteBatch.DrawString(GameFramework.GameHost.GameFont, _textNegative, TextNegativePosition,
                    Color.DarkRed, 0f, GameFramework.FrameworkCalculators.TextureCalculator.TextCentre(GameFramework.GameHost.GameFont, _textNegative), TextScale,
                    EffectForSprite, LayerDepth - TextLayerDepthAlteration);
            }
            if (_textPositive != null)
            {
                spriteBatch.DrawString(GameFramework.GameHost.GameFont, _textPositive, TextPositivePosition,
                    Color.DarkGreen, 0f, GameFramework.FrameworkCalculators.TextureCalculator.TextCentre(GameFramework.GameHost.GameFont, _textPositive), TextScale,
                    EffectForSprite, LayerDepth - TextLayerDepthAlteration);
            }
            base.Draw(gameTime, spriteBatch);
        }

    }
}
