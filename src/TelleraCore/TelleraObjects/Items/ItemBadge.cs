/*
 * Badge item that, when activated, runs each badge component's activate hook, and when
 * deactivated, each deactivate hook, recording the state in Activated. While activated, Update
 * advances a rotation and a pulsing scale, and Draw uses them to draw two extra tinted copies of
 * the button texture before the base sprite. The unlock target and amount are kept as read-only
 * data for callers.
 */
using System.Collections.Generic;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Items.BadgeComponents;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.Items
{
    public class ItemBadge : Item
    {
        //CONST DATA
        private const string TextureKeyConst = "ButtonRoundWhite";
        private const string SoundKeyConst = "ConfirmSound";

        //DATA
        private readonly List<BadgeComponent> _userPinComponentList;

        //STYLE DATA
        private float _activatedRotation;
        private const float RotationRate = 0.01f;

        //ACTIVE DATA
        private float _activatedScale = 1.25f;
        private bool _activatedCollapsing;
        private const float ActivatedScaleIncrease = 0.001f;

        private int _activatedTimer;
        private const int ActivatedTick = 1000;

        //OBJECTIVE DATA
        public readonly string UnlockTarget;
        public readonly int UnlockAmmount;

        /// <summary>
        /// Colour follows rarity, a click plays ConfirmSound, and the supplied icon becomes the
        /// sprite icon; the component list is kept as passed.
        /// </summary>
        public ItemBadge(TelleraMainGame game, string key, string name, Texture2D buttonIcon, string description, ItemRarity rarity,
            string activationTextNegative, string activationTextPositive, string unlockTarget, int unlockAmmount, List<BadgeComponent> componentList)
            : base(
                game, key, name, game.Textures[TextureKeyConst],
                description, rarity)
        {
            SetColour(ColourBasedOnRarity(this));
            ClickSound = game.SoundEffects[SoundKeyConst];
            _userPinComponentList = componentList;
            UnlockTarget = unlockTarget;
            UnlockAmmount = unlockAmmount;
            SpriteIcon = buttonIcon;
            ActivationTextNegative = activationTextNegative;
            ActivationTextPositive = activationTextPositive;
        }

        public override bool Activated { get; set; }

        public string ActivationTextNegative { get; private set; }

        public string ActivationTextPositive { get; private set; }

        /// <summary>
        /// Nothing guards against repeated calls: activating twice runs every activate hook twice,
        /// so activate and deactivate calls have to be paired.
        /// </summary>
        public void ActivateBadge()
        {
            foreach (var component in _userPinComponentList)
            {
                component.ActivateBadgeComponent();
            }
            Activated = true;
        }

        public void DeactivateBadge()
        {
            foreach (var component in _userPinComponentList)
            {
                component.DeactivateBadgeComponent();
            }
            Activated = false;
        }

        /// <summary>
        /// Flips between growing and shrinking once at least 1000 ms has gathered, resetting the
        /// timer to 0 and dropping the overshoot. The scale moves 0.001 per update, not per
        /// millisecond, so at 60 updates a second it climbs from 1.25 to about 1.31 in the first
        /// second and then falls back.
        /// </summary>
        private void PulseActivated(GameTime gameTime)
        {
            _activatedTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (_activatedTimer >= ActivatedTick)
            {
                _activatedTimer = 0;
                _activatedCollapsing = !_activatedCollapsing;
            }
            if (_activatedCollapsing)
            {
                _activatedScale -= ActivatedScaleIncrease;
            }
            else
            {
                _activatedScale += ActivatedScaleIncrease;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Rotation and pulse state advance only while activated and are not reset on
            // deactivation, so they resume where they stopped.
            if (Activated)
            {
                _activatedRotation += RotationRate;
                PulseActivated(gameTime);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Activated)
            {
                // A yellow copy turns forward at the pulsing scale and an orange copy turns
                // backward at a fixed 1.1 times scale, each at a small depth offset from the
                // badge.
                spriteBatch.Draw(SpriteTexture, Position, null, GameColours.Yellow, _activatedRotation, Origin, Scale * _activatedScale, EffectForSprite, LayerDepth + 0.00002f);
                spriteBatch.Draw(SpriteTexture, Position, null, GameColours.Orange, -_activatedRotation, Origin, Scale * 1.1f, EffectForSprite, LayerDepth + 0.00001f);
            }
            base.Draw(gameTime, spriteBatch);
        }

    }
}
