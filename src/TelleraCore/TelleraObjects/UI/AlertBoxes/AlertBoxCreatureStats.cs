/*
 * Shows a creature's eight stats as two columns, each with a label block and a value block, plus a
 * Rename button for living creatures. The constructor reads each stat once into four
 * newline-joined strings, so the box does not reflect later stat changes. Draw right-aligns each
 * label block just left of its column anchor and left-aligns the values just right of it, then
 * lets the base box draw. Rename queues a naming box and dismisses this one.
 */
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    internal class AlertBoxCreatureStats : AlertBox
    {
        private const float TextScaleAlteration = 0.6f;
        private const byte YAlteration = 15;
        private Vector2 TextScale { get { return Scale * TextScaleAlteration; } }
        private readonly string _collumnOne;
        private readonly string _collumnTwo;
        private readonly string _collumnOneValues;
        private readonly string _collumnTwoValues;

        public AlertBoxCreatureStats(TelleraMainGame game, CreatureObject creature)
            : base(game, "")
        {
            ShowCreatureIcon(creature);
            _collumnOne = "Hp:\nStr:\nMag:\nDef:";
            // Every value but the last is followed by a newline, so each block has four lines and
            // each value sits on the same row as its label in _collumnOne.
            _collumnOneValues = string.Format("{0}\n", creature.Hp.GetValue())
                         + string.Format("{0}\n", creature.Str.GetValue())
                         + string.Format("{0}\n", creature.Mag.GetValue())
                         + string.Format("{0}", creature.Def.GetValue());
            _collumnTwo = "Res:\nSpd:\nAcc:\nLuk:";
            _collumnTwoValues = string.Format("{0}\n", creature.Res.GetValue())
                                 + string.Format("{0}\n", creature.Spd.GetValue())
                                 + string.Format("{0}\n", creature.Acc.GetValue())
                                 + string.Format("{0}", creature.Luk.GetValue());

            LowerButtonLeft.Text = "Rename";
            // A dead creature's box sets the button text but never shows the button.
            if (!creature.IsDead)
                ShowLowerButtonLeft();

        }
        protected override void LowerButtonLeftAction()
        {
            var alertBox = new AlertBoxName(TelleraGame, "Rename your Tellera?", "Really?");
            alertBox.ShowBothConfirmDismissButtons();
            // The naming box is queued under the creature notification type rather than shown
            // directly, and this box is dismissed before the base action runs.
            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.Creature, alertBox);
            DismissAlertBox();
            base.LowerButtonLeftAction();
        }

        private Vector2 GetCollumnOnePosition(float percentageOfTexture)
        {
            return new Vector2(PositionX, PositionY + YAlteration * ScaleY) - new Vector2(percentageOfTexture, 0);
        }

        private Vector2 GetCollumnTwoPosition(float percentageOfTexture)
        {
            // Mirrors column one on the other side of PositionX, with an extra 25 scaled units of
            // gap.
            return new Vector2(PositionX, PositionY + YAlteration * ScaleY) + new Vector2(percentageOfTexture, 0) + new Vector2(25 * Scale.X, 0);
        }
        private Vector2 TextPadding { get { return new Vector2(5 * Scale.X, 0); } }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // This is a tenth of the scaled texture width. For a 400-wide texture at scale 1 it is
            // 40, so column one's anchor is at X-40 and column two's at X+65, both 15 below
            // Position. Labels end 5 left of each anchor and values start 5 right of it.
            var percentageOfTexture = (SpriteTexture.Width * Scale.X / 10);
            spriteBatch.DrawString(GameHost.GameFont, _collumnOne, GetCollumnOnePosition(percentageOfTexture) - TextPadding,
                                                GameColours.TextColour, 0, TextOrigin(_collumnOne, TextObject.TextAlignment.Far), TextScale, SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);

            spriteBatch.DrawString(GameHost.GameFont, _collumnOneValues, GetCollumnOnePosition(percentageOfTexture) + TextPadding,
                                                GameColours.TextColour, 0, TextOrigin(_collumnOneValues, TextObject.TextAlignment.Near), TextScale, SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);

            spriteBatch.DrawString(GameHost.GameFont, _collumnTwo, GetCollumnTwoPosition(percentageOfTexture) - TextPadding,
                                                GameColours.TextColour, 0, TextOrigin(_collumnTwo, TextObject.TextAlignment.Far), TextScale, SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);

            spriteBatch.DrawString(GameHost.GameFont, _collumnTwoValues, GetCollumnTwoPosition(percentageOfTexture) + TextPadding,
                                                GameColours.TextColour, 0, TextOrigin(_collumnTwoValues, TextObject.TextAlignment.Near), TextScale, SpriteEffects.None, LayerDepth - TextLayerDepthAlteration);
            // Text is drawn at LayerDepth minus TextLayerDepthAlteration, a different depth from
            // the box that the base call draws.
            base.Draw(gameTime, spriteBatch);
        }

    }
}
