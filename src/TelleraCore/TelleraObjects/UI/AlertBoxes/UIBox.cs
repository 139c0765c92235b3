/*
 * Displays a centred alert box with a title, subtitle, description and sub-description, plus
 * optional buttons, decorators, a stat bar and two rotating background shine sprites. Constructors
 * chain from the simplest overload upward, so each richer overload adds text, a subtitle colour or
 * a decorator on top of the basic box. Components are not added to the game at once:
 * AddToObjectList queues them, and Update releases one every 150 ms. Update also polls the
 * buttons, tap and Back input. Once dismissal starts, it waits for Scale.X to reach zero, then
 * removes the box and raises the read-once AlertBoxDismissed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.Decorator;
using Tellera.TelleraCore.TelleraObjects.UI.Buttons;
using Tellera.TelleraCore.TelleraObjects.UI.StatBars;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes
{
    public class UiBox : GameFramework.SpriteObjects.SpriteObject
    {
        public enum ItemAction
        {
            ConfirmForget,
            ConfirmEquip,
            ConfirmUse
        }

        internal TelleraMainGame TelleraGame;
        private bool _alertBoxDismissed;
        private bool _collapseActionCompleted;
        /// <summary>
        /// One sixth of the texture height, used as the unit for text offsets; for a 300-pixel-high
        /// texture it is 50.
        /// </summary>
        private readonly float _textureHeightDivided;
        private readonly ButtonObject _confirmButton, _dismissButton;
        protected ButtonObject LowerButtonLeft, LowerButtonRight;
        private readonly Texture2D _lowerButtonTexture;
        internal Vector2 DecoratorPosition;
        /// <summary>
        /// Accumulates elapsed milliseconds only while components are queued, and keeps the
        /// remainder after each release.
        /// </summary>
        private int _alertBoxObjectsListTimer;
        private const int AlertBoxObjectsListTick = 150;
        protected bool Dismissing, FadeInFader;
        private const byte BothButtonPadding = 65;
        private const byte MarginDefault = 20;
        protected int MarginY, MarginButtonY;
        /// <summary>
        /// Depth offsets keep one order for the box's parts: buttons have the lowest value
        /// (LayerDepth - 0.05), then decorators (-0.02), then text (-0.01), then the box itself.
        /// The shine sprites sit on the other side at +0.01.
        /// </summary>
        internal const float TextLayerDepthAlteration = 0.01f;
        private const float DecoratorLayerDepthAlteration = 0.02f;
        private const float ButtonLayerDepthAlteration = 0.05f;
        private float DecoratorLayerDepth
        {
            get { return LayerDepth - DecoratorLayerDepthAlteration; }
        }
        private float ButtonLayerDepth
        {
            get { return LayerDepth - ButtonLayerDepthAlteration; }
        }
        private const int AdjustmentForAlertBoxBottom = 0;

        private bool _tapToDismiss = true;

        public bool Confirm;
        public ItemAction SelectedItemAction;
        public SoundEffect BoxSound;
        /// <summary>
        /// Two shine sprites are created in the constructor; even and odd indices rotate in
        /// opposite directions.
        /// </summary>
        private List<GameFramework.SpriteObjects.SpriteObject> _backgroundShineList = new List<GameFramework.SpriteObjects.SpriteObject>();

        /// <summary>
        /// Components waiting to be added to the game's object list, released one at a time by
        /// CheckAlertBoxObjectsList.
        /// </summary>
        internal readonly List<GameFramework.SpriteObjects.SpriteObject> AlertBoxObjectsList = new List<GameFramework.SpriteObjects.SpriteObject>();
        /// <summary>
        /// Components destroyed along with the box when it is dismissed; QuicklyDestroyUiComponent
        /// takes items out so they are not destroyed twice.
        /// </summary>
        private readonly List<GameFramework.SpriteObjects.SpriteObject> _objectsToBeDestroyed = new List<GameFramework.SpriteObjects.SpriteObject>();

        public Texture2D Icon;
        public Vector2 IconPosition, IconScale;
        public float IconLayerDepth;
        public string Title, Description, SubDescription;
        internal string SubTitle;
        public Vector2 TitlePositionAlteration;
        internal float TitleScaleAlteration = 0.8f;
        internal Vector2 TitleScale
        {
            get { return Scale * TitleScaleAlteration; }
        }
        internal Vector2 SubTitlePositionAlteration;
        private Vector2 TitlePosition
        {
            // The offset is scaled by TitleScale. With Scale 1, TitleScaleAlteration 0.8 and an
            // offset of -40, the title sits 32 pixels above the box centre.
            get { return Position + TitlePositionAlteration * TitleScale; }
        }
        private const float SubTitleScaleAlteration = 0.4f;
        private Vector2 SubTitlePosition
        {
            get { return Position + SubTitlePositionAlteration * SubTitleScale; }
        }
        private Vector2 SubTitleScale
        {
            get { return Scale * SubTitleScaleAlteration; }
        }
        internal Vector2 DescriptionPosition
        {
            get { return Position + DescriptionPositionAlteration * DescriptionScale; }
        }
        public Vector2 DescriptionPositionAlteration;
        public float DescriptionScaleAlteration = 0.55f;
        private Vector2 DescriptionScale
        {
            get { return Scale * DescriptionScaleAlteration; }
        }

        public Vector2 SubDescriptionPosition
        {
            get
            {
                // The description is measured unscaled and only its height is scaled, so the
                // sub-description starts one scaled description line below the description's
                // position.
                var measureTextLength = GameFramework.GameHost.GameFont.MeasureString(Description);
                return DescriptionPosition + new Vector2(0, measureTextLength.Y * DescriptionScale.Y);
            }
        }

        private readonly Color _subTitleColour;

        public UiBox(TelleraMainGame game, Texture2D texture)
            : base(game, Vector2.Zero, texture)
        {
            TelleraGame = game;

            // Both lists are freshly initialised field lists, so these clears leave them empty.
            AlertBoxObjectsList.Clear();
            _objectsToBeDestroyed.Clear();

            _textureHeightDivided = SpriteTexture.Height / 6f;

            SetPosition(GameFramework.FrameworkCalculators.ResolutionCalculator.ScreenCentre);
            LayerDepth = GameLayers.UiBoxMenuDepth;

            TitleFont = GameFramework.GameHost.GameFont;
            TitleColour = GameFramework.FrameworkContent.GameColours.TextColour;

            SubTitlePositionAlteration = new Vector2(0);
            _subTitleColour = GameFramework.FrameworkContent.GameColours.TextColour;

            DescriptionColour = GameFramework.FrameworkContent.GameColours.TextColour;

            _lowerButtonTexture = game.Textures["ButtonRectangle"];

            var shineTexture = game.Textures["BackgroundShine"];
            var depthAlterationForShine = LayerDepth + TextLayerDepthAlteration;

            var amount = 2;
            for (var i = 0; i < amount; i++)
            {
                // Every shine sprite starts at the box centre, at double scale, tinted yellow,
                // behind the box by the shine depth offset.
                _backgroundShineList.Add(new GameFramework.SpriteObjects.SpriteObject(game, Position, shineTexture, GameFramework.FrameworkContent.GameColours.Yellow) { LayerDepth = depthAlterationForShine, Scale = new Vector2(2) });
            }

            // The decorator anchor is the centre of the box's top edge.
            DecoratorPosition = Position - new Vector2(0, SpriteTexture.Height / 2f);

            var buttonRound = game.Textures["ButtonRound"];
            // Confirm and dismiss both start at the centre of the bottom edge;
            // ShowBothConfirmDismissButtons later spreads them apart.
            var buttonPositionDefault = GetDefaultButtonPosition(buttonRound);

            _confirmButton = new ButtonObject(game, buttonPositionDefault, buttonRound)
            {
                SpriteIcon = game.Textures["ButtonIconCheck"],
                LayerDepth = ButtonLayerDepth,
                ClickSound = game.SoundEffects["ConfirmSound"]
            };
            _dismissButton = new ButtonObject(TelleraGame, buttonPositionDefault, buttonRound)
            {
                SpriteIcon = game.Textures["ButtonIconX"],
                LayerDepth = ButtonLayerDepth,
                ClickSound = game.SoundEffects["DenySound"]
            };

            // Both lower buttons are built now with empty text and are only shown when one of the
            // ShowLowerButton methods queues them.
            LowerButtonLeft = CreateLowerButton();
            LowerButtonRight = CreateLowerButton();

            ExplodeObject();
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string text)
            : this(game, texture)
        {
            Description = text;
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string text, string title)
            : this(game, texture, text)
        {
            // A null title becomes empty so the Draw null check does not skip it; the title and
            // description offsets are then set for the no-subtitle layout.
            if (title == null)
                title = "";
            Title = title;

            SetTitlePosition();
            SetDescriptionPosition();
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string description, string title, string subTitle)
            : this(game, texture, description, title)
        {
            // SetSubtitle runs after the title constructor has already placed the text, and it
            // recomputes those offsets for the layout with a subtitle.
            SetSubtitle(subTitle);
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string description, string title, string subTitle, Texture2D icon)
            : this(game, texture, description, title, subTitle)
        {
            // This decorator sits 20 pixels above the top edge instead of at DecoratorPosition.
            var position = Position - new Vector2(0, SpriteTexture.Height / 2f + 20);
            var itemDecorator = new ItemDecoratorTeeth(game, position, icon);
            ShowDecorator(itemDecorator);
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string description, string subDescription, string title, string subTitle, GameFramework.SpriteObjects.UiSpriteObject uiSpriteObject)
            : this(game, texture, description, title, subTitle)
        {
            // A null or empty sub-description leaves SubDescription null, so Draw skips it.
            if (!string.IsNullOrEmpty(subDescription))
            {
                SubDescription = subDescription;
            }
            ShowItemDecorator(game, uiSpriteObject);
        }

        public UiBox(TelleraMainGame game, Texture2D texture, string description, string title, string subTitle, Item item)
            : this(game, texture, description, title, subTitle)
        {
            if (!string.IsNullOrEmpty(item.SubDescription))
            {
                SubDescription = item.SubDescription;
            }
            // The subtitle colour comes from the item's rarity and replaces the default text
            // colour set by the base constructor.
            _subTitleColour = Item.ColourBasedOnRarity(item);
            ShowItemDecorator(game, item);
        }

        /// <summary>
        /// The item supplies the subtitle, so the chain reaches the Item overload above with
        /// item.SubTitle.
        /// </summary>
        public UiBox(TelleraMainGame game, Texture2D texture, string description, string title, Item item)
            : this(game, texture, description, title, item.SubTitle, item)
        {
        }

        /// <summary>
        /// Description and title come from the item itself: item.Description and item.Name.
        /// </summary>
        public UiBox(TelleraMainGame game, Texture2D texture, Item item)
            : this(game, texture, item.Description, item.Name, item)
        {
        }

        /// <summary>
        /// A read-once flag: the first read after dismissal returns true and clears it, and later
        /// reads return false until it is set again.
        /// </summary>
        public bool AlertBoxDismissed
        {
            get
            {
                if (!_alertBoxDismissed)
                    return false;
                _alertBoxDismissed = false;
                return true;
            }
            set { _alertBoxDismissed = value; }
        }

        protected float TextLayerDepth
        {
            get { return LayerDepth - TextLayerDepthAlteration; }
        }

        public SpriteFont TitleFont { get; set; }
        public Color TitleColour { get; set; }
        public Color DescriptionColour { get; set; }

        /// <summary>
        /// Horizontal offset of half the sprite width plus 20. For two 200-wide lower buttons this
        /// gives ±120, leaving a 40-pixel gap between them.
        /// </summary>
        private static Vector2 GetButtonMarginX(GameFramework.SpriteObjects.SpriteObject spriteObject)
        {
            return new Vector2(spriteObject.SpriteTexture.Width / 2f + 20, 0);
        }

        protected Vector2 GetDefaultButtonPositionLower(Texture2D buttonTexture)
        {
            // Integer division is used for the heights. With a 300-high box, a 60-high button and
            // MarginY 0, the button centre is 150 + 30 + 20 = 200 pixels below the box centre.
            return Position + new Vector2(0, (SpriteTexture.Height / 2 + buttonTexture.Height / 2 + 20 + MarginY));
        }

        protected Vector2 GetDefaultButtonPosition(Texture2D buttonTexture)
        {
            // Because AdjustmentForAlertBoxBottom is 0, this is the centre of the box's bottom
            // edge.
            return Position + new Vector2(0, SpriteTexture.Height / 2f - AdjustmentForAlertBoxBottom);
        }

        private ButtonObject CreateLowerButton()
        {
            // The position is computed from the current Position and MarginY when the button is
            // built, so a button built earlier does not follow later changes.
            var lowerButtonRightPosition = GetDefaultButtonPositionLower(_lowerButtonTexture);
            return new ButtonObject(TelleraGame, lowerButtonRightPosition, _lowerButtonTexture, "")
            {
                TextPosition = new Vector2(0, 5),
                LayerDepth = ButtonLayerDepth
            };
        }

        private void CheckAlertBoxObjectsList(GameFramework.GameHost gameHost, GameTime gameTime)
        {
            // The timer does not advance while nothing is queued, so the first queued item waits a
            // full tick.
            if (AlertBoxObjectsList.Count <= 0)
                return;

            _alertBoxObjectsListTimer += gameTime.ElapsedGameTime.Milliseconds;

            if (_alertBoxObjectsListTimer < AlertBoxObjectsListTick)
                return;

            // Subtracting the tick instead of resetting keeps any overshoot. Three queued items
            // appear at about 150, 300 and 450 ms, and at most one is released per update.
            _alertBoxObjectsListTimer -= AlertBoxObjectsListTick;
            gameHost.GameObjects.Add(AlertBoxObjectsList.ElementAt(0));
            AlertBoxObjectsList.RemoveAt(0);
        }

        private void CheckIfConfirmButtonIsPressed()
        {
            // Button presses are polled each update through ActionComplete and do not arrive as
            // events.
            if (!_confirmButton.ActionComplete)
                return;
            ConfirmAction();
        }

        protected virtual void ConfirmAction()
        {
            // Confirm tells callers which button closed the box; subclasses can override this to
            // act before or instead of dismissing.
            Confirm = true;
            DismissAlertBox();
        }

        private void CheckIfDismissButtonIsPressed()
        {
            if (!_dismissButton.ActionComplete)
                return;
            DismissAction();
        }

        protected virtual void DismissAction()
        {
            // Marks the box as declined before collapsing it.
            Confirm = false;
            DismissAlertBox();
        }

        private void CheckIfLowerButtonLeftIsPressed()
        {
            if (!LowerButtonLeft.ActionComplete)
                return;
            LowerButtonLeftAction();
        }

        private void CheckIfLowerButtonRightIsPressed()
        {
            if (!LowerButtonRight.ActionComplete)
                return;
            LowerButtonRightAction();
        }

        private bool CheckIfButtonIsPressed(TouchCollection tc)
        {
            // The scan covers every enabled ClickableObject in the game's object list, not only
            // this box's buttons, and it returns true on the first touch that lands on one.
            if (tc.Count <= 0)
                return false;
            foreach (var touch in tc)
            {
                foreach (var item in TelleraGame.GameObjects.OfType<GameFramework.SpriteObjects.ClickableObject>())
                {
                    if (!item.Enabled)
                        continue;

                    if (item.IsSpriteAtPoint(touch.Position))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void CheckTapToDismiss()
        {
            // Tap-to-dismiss is ignored while disabled, while a dismissal is already running, or
            // during the collapse or explode animation.
            if (!_tapToDismiss)
                return;
            if (Dismissing)
                return;
            if (IsCollapsingOrExploding)
                return;
            // Any touch that does not hit an enabled clickable object closes the box; a touch on a
            // button is left to that button's own action.
            if (!CheckIfButtonIsPressed(TelleraGame.Touches) && TelleraGame.Touches.Count > 0)
            {
                DismissAlertBox();
            }
        }

        protected void QuicklyDestroyUiComponent(GameFramework.SpriteObjects.SpriteObject uiComponent)
        {
            // Removing the component first keeps a later DismissBoxComponents from destroying it a
            // second time.
            if (_objectsToBeDestroyed.Contains(uiComponent))
                _objectsToBeDestroyed.Remove(uiComponent);

            uiComponent.QuicklyDestroyObject();
        }

        private void DismissBoxComponents()
        {
            foreach (var item in _objectsToBeDestroyed)
            {
                item.DestroyObject();
            }
            // Shine sprites are not in _objectsToBeDestroyed, so they are faded out separately
            // here.
            DismissBackgroundShine();
        }

        private void QuicklyDismissBoxComponents()
        {
            foreach (var item in _objectsToBeDestroyed)
            {
                item.QuicklyDestroyObject();
            }
            DismissBackgroundShine();
        }

        private void DismissBackgroundShine()
        {
            foreach (var item in _backgroundShineList)
            {
                item.FadeOutAndDestroyObject();
            }
        }

        private void RotateBackgroundShine()
        {
            // Each update turns even-indexed shines by -0.01 and odd-indexed shines by +0.01,
            // reusing TextLayerDepthAlteration as the step, so the two sprites counter-rotate.
            for (var i = 0; i < _backgroundShineList.Count; i++)
            {
                var item = _backgroundShineList[i];
                if (item == null)
                    continue;
                if (i % 2 == 0)
                {
                    item.Angle -= TextLayerDepthAlteration;
                }
                else
                {
                    item.Angle += TextLayerDepthAlteration;
                }
            }
        }

        protected void ShowDecorator(GameFramework.SpriteObjects.SpriteObject spriteObject)
        {
            // The decorator is given the decorator depth and pulsing before it is queued with the
            // other components.
            spriteObject.LayerDepth = DecoratorLayerDepth;
            spriteObject.Pulse = true;
            spriteObject.ExplodeObject();
            AddToObjectList(spriteObject);
        }

        internal override void FirstUpdate()
        {
            // BoxSound is optional; when it is set, it plays on the box's first update.
            if (BoxSound != null)
                BoxSound.Play();
        }

        internal void AddToObjectList(List<GameFramework.SpriteObjects.SpriteObject> uiObjectList)
        {
            foreach (var item in uiObjectList)
            {
                AddToObjectList(item);
            }
        }

        internal void AddToObjectList(GameFramework.SpriteObjects.SpriteObject spriteObject)
        {
            // Each component is queued for staggered display and also recorded for destruction, so
            // everything shown this way goes away with the box.
            spriteObject.ExplodeObject();
            AlertBoxObjectsList.Add(spriteObject);
            _objectsToBeDestroyed.Add(spriteObject);
        }

        protected Vector2 TextOrigin(string text, GameFramework.SpriteObjects.TextObject.TextAlignment alignment)
        {
            // The text is always measured with the game font. Near anchors the left edge, Far
            // anchors the right edge, and any other value centres the text; each is vertically
            // centred.
            var textLength = GameFramework.GameHost.GameFont.MeasureString(text);
            switch (alignment)
            {
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Near:
                    return new Vector2(0, textLength.Y / 2);
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Far:
                    return new Vector2(textLength.X, textLength.Y / 2);
                default:
                    return textLength / 2f;
            }
        }

        public void SetTitleScale(float scale)
        {
            // Changing the title scale changes every scaled offset, so all three text positions
            // are recomputed.
            TitleScaleAlteration = scale;
            SetSubTitlePosition();
            SetTitlePosition();
            SetDescriptionPosition();
        }

        public void SetTitlePosition()
        {
            float alterY;
            // With a 300-high texture, the title offset is -40 without a subtitle and -60 with
            // one, before it is scaled by TitleScale.
            if (SubTitle == null)
            {
                alterY = _textureHeightDivided * 0.8f;
            }
            else
            {
                alterY = _textureHeightDivided * 1.2f;
            }
            SetTitlePosition(-alterY);
        }

        public void SetTitlePosition(float alterY)
        {
            TitlePositionAlteration = new Vector2(0, alterY);
        }

        public void SetSubTitlePosition()
        {
            // The subtitle sits just above centre, -5 for a 300-high texture before it is scaled
            // by SubTitleScale (Scale × 0.4).
            var alterY = _textureHeightDivided * 0.1f;
            SubTitlePositionAlteration = new Vector2(0, -alterY);
        }

        public void SetDescriptionPosition()
        {
            float alterY;
            if (SubTitle == null)
            {
                // The description moves lower when a subtitle is present: +30 without one and +70
                // with one for a 300-high texture, scaled by DescriptionScale.
                alterY = _textureHeightDivided * 0.6f;
            }
            else
            {
                alterY = _textureHeightDivided * 1.4f;
            }
            DescriptionPositionAlteration = new Vector2(0, alterY);
        }

        public void SetSubtitle(string subtitle)
        {
            // A null or empty subtitle changes nothing, so the no-subtitle layout stays in place.
            if (string.IsNullOrEmpty(subtitle))
                return;
            SubTitle = subtitle;
            SetSubTitlePosition();
            SetTitlePosition();
            SetDescriptionPosition();
        }

        public void RecreateLowerButtonRight()
        {
            // The replacement button takes its position from the current Position and MarginY and
            // keeps the old button's text.
            var lowerButtonRight = CreateLowerButton();
            lowerButtonRight.Text = LowerButtonRight.Text;
            LowerButtonRight = lowerButtonRight;
        }

        public void ShowBothLowerButtons()
        {
            // The left button moves left and the right button moves right of the shared lower
            // position by half their width plus 20.
            LowerButtonLeft.SetPosition(GetDefaultButtonPositionLower(LowerButtonLeft.SpriteTexture) - GetButtonMarginX(LowerButtonLeft));
            LowerButtonRight.SetPosition(GetDefaultButtonPositionLower(LowerButtonLeft.SpriteTexture) + GetButtonMarginX(LowerButtonRight));
            AddToObjectList(LowerButtonLeft);
            AddToObjectList(LowerButtonRight);
        }

        public void ShowLowerButtonLeft()
        {
            LowerButtonLeft.SetPosition(GetDefaultButtonPositionLower(LowerButtonLeft.SpriteTexture));
            AddToObjectList(LowerButtonLeft);
        }

        public void ShowLowerButtonRight()
        {
            LowerButtonRight.SetPosition(GetDefaultButtonPositionLower(LowerButtonRight.SpriteTexture));
            AddToObjectList(LowerButtonRight);
        }

        public void ShowBothConfirmDismissButtons()
        {
            // Dismiss goes 65 pixels left and confirm 65 pixels right of the bottom-edge centre.
            _dismissButton.SetPosition(GetDefaultButtonPosition(_dismissButton.SpriteTexture) + new Vector2(-BothButtonPadding, 0));
            _confirmButton.SetPosition(GetDefaultButtonPosition(_confirmButton.SpriteTexture) + new Vector2(BothButtonPadding, 0));
            ShowDismissButton();
            ShowConfirmButton();
        }

        public void ShowConfirmButton()
        {
            AddToObjectList(_confirmButton);
        }

        public void ShowDismissButton()
        {
            AddToObjectList(_dismissButton);
        }

        public void ShowStatBar(TelleraMainGame game, CreatureObject creature, StatBar.BarType type)
        {
            var defaultTexture = game.Textures["BarTop"];
            // The bar takes the lower-button slot, computed from the BarTop texture height, and is
            // tinted white at 60% opacity.
            var buttonPositionDefault = GetDefaultButtonPositionLower(defaultTexture);
            var statBar = new StatBar(game, buttonPositionDefault, creature, type)
            {
                LayerDepth = LayerDepth - TextLayerDepthAlteration
            };
            statBar.SetColour(Color.White * 0.6f);
            AddToObjectList(statBar);
        }

        public void ShowBackgroundShine()
        {
            // The shines fade in and join the staggered queue, but not the destruction list;
            // DismissBackgroundShine removes them.
            foreach (var item in _backgroundShineList)
            {
                item.FadeInObject();
                AlertBoxObjectsList.Add(item);
            }
        }

        public void ShowBackgroundShine(Color colour)
        {
            foreach (var item in _backgroundShineList)
            {
                item.SetColour(colour);
            }
            ShowBackgroundShine();
        }

        /// <summary>
        /// All three teardown methods set Dismissing, so Update still watches Scale.X and removes
        /// the box once it reaches zero.
        /// </summary>
        public virtual void DestroyAlertBox()
        {
            DismissBoxComponents();
            DestroyObject();
            Dismissing = true;
        }

        public virtual void DismissAlertBox()
        {
            DismissBoxComponents();
            // The box collapses instead of being destroyed outright; Update runs
            // AlertBoxCollapsedAction partway through and then removes the box at zero scale.
            CollapseObject();
            Dismissing = true;
        }

        public virtual void QuicklyDestroyAlertBox()
        {
            QuicklyDismissBoxComponents();
            QuicklyDestroyObject();
            Dismissing = true;
        }

        /// <summary>
        /// Hook for subclasses, called once when Scale.X first falls to 0.4 or below during
        /// dismissal.
        /// </summary>
        public virtual void AlertBoxCollapsedAction()
        {
        }

        public void ShowLoadingIcon()
        {
            // The loading icon is placed at the bottom-edge centre, unlike the creature and item
            // decorators, which use DecoratorPosition at the top edge.
            var loadingPos = Position - new Vector2(0, SpriteTexture.Height / 2f - AdjustmentForAlertBoxBottom);
            var loadingContentIcon = new DecoratorEyeSearch(TelleraGame, loadingPos);
            ShowDecorator(loadingContentIcon);
        }

        public void ShowCreatureIcon(Texture2D icon)
        {
            var item = new AlertBoxCreatureDecorator(TelleraGame, DecoratorPosition, icon);
            ShowDecorator(item);
        }

        public void ShowCreatureIcon(string creatureKey)
        {
            // The icon texture is looked up by key through ContentLoader before the decorator is
            // built.
            var icon = ContentLoader.GetCreatureIcon(TelleraGame, creatureKey);
            ShowCreatureIcon(icon);
        }

        public void ShowCreatureIcon(CreatureObject creature)
        {
            ShowCreatureIcon(creature.Icon);
        }

        public void ShowPlainDecorator(Texture2D texture)
        {
            var itemDecorator = new ItemDecoratorPlain(TelleraGame, DecoratorPosition, texture);
            ShowDecorator(itemDecorator);
        }

        public void ShowPlainDecorator(Item item)
        {
            var itemDecorator = new ItemDecoratorPlain(TelleraGame, DecoratorPosition, item);
            ShowDecorator(itemDecorator);
        }

        public void ShowItemDecorator(Texture2D texture)
        {
            var itemDecorator = new ItemDecoratorTeeth(TelleraGame, DecoratorPosition, texture);
            ShowDecorator(itemDecorator);
        }

        public void ShowItemDecorator(TelleraMainGame game, GameFramework.SpriteObjects.UiSpriteObject item)
        {
            // Teeth decorators are built around either a UI sprite or an Item, both at the
            // top-edge anchor.
            var itemDecorator = new ItemDecoratorTeeth(game, DecoratorPosition, item);
            ShowDecorator(itemDecorator);
        }

        public void ShowItemDecorator(TelleraMainGame game, Item item)
        {
            var itemDecorator = new ItemDecoratorTeeth(game, DecoratorPosition, item);
            ShowDecorator(itemDecorator);
        }

        public void EnableTapToDismiss()
        {
            _tapToDismiss = true;
        }

        public void DisableTapToDismiss()
        {
            _tapToDismiss = false;
        }

        protected virtual void LowerButtonLeftAction()
        {
        }

        protected virtual void LowerButtonRightAction()
        {
        }

        public override void Update(GameTime gameTime)
        {
            // The component queue and shine rotation advance on every update, including while the
            // box is dismissing.
            CheckAlertBoxObjectsList(TelleraGame, gameTime);
            RotateBackgroundShine();

            if (!Dismissing || !IsCollapsingOrExploding)
            {
                CheckTapToDismiss();
                CheckIfConfirmButtonIsPressed();
                CheckIfDismissButtonIsPressed();
                CheckIfLowerButtonLeftIsPressed();
                CheckIfLowerButtonRightIsPressed();

                // The Back button on player one's gamepad dismisses the box like a tap outside the
                // buttons.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                {
                    DismissAlertBox();
                }
            }

            if (Dismissing)
            {
                // The collapse hook fires at most once per box because _collapseActionCompleted is
                // never reset.
                if (Scale.X <= 0.4 && !_collapseActionCompleted)
                {
                    AlertBoxCollapsedAction();
                    _collapseActionCompleted = true;
                }
                // At zero scale the box removes itself from the game's objects and raises
                // AlertBoxDismissed for the owner to read once.
                if (Scale.X <= 0)
                {
                    Dismissing = false;
                    AlertBoxDismissed = true;
                    TelleraGame.GameObjects.Remove(this);
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The title is drawn with TitleFont and the rest with the game font. Each origin is the
            // centre of the measured string, so positions give the centre of each line.
            if (Title != null)
                spriteBatch.DrawString(TitleFont, Title, TitlePosition, TitleColour, 0,
                    TitleFont.MeasureString(Title) / 2, TitleScale, SpriteEffects.None, TextLayerDepth);
            if (SubTitle != null)
                spriteBatch.DrawString(GameFramework.GameHost.GameFont, SubTitle, SubTitlePosition, _subTitleColour, 0,
                    GameFramework.GameHost.GameFont.MeasureString(SubTitle) / 2, SubTitleScale, SpriteEffects.None, TextLayerDepth);
            if (Description != null)
                spriteBatch.DrawString(GameFramework.GameHost.GameFont, Description, DescriptionPosition, DescriptionColour, 0,
                    GameFramework.GameHost.GameFont.MeasureString(Description) / 2, DescriptionScale, SpriteEffects.None,
                    TextLayerDepth);
            // The sub-description uses the description's colour and scale, and its position
            // follows the measured height of the description.
            if (SubDescription != null)
                spriteBatch.DrawString(GameFramework.GameHost.GameFont, SubDescription, SubDescriptionPosition, DescriptionColour, 0,
                    GameFramework.GameHost.GameFont.MeasureString(SubDescription) / 2, DescriptionScale, SpriteEffects.None,
                    TextLayerDepth);
            base.Draw(gameTime, spriteBatch);
        }

        private Vector2 CalculateAlignmentOrigin(SpriteFont font, string text, GameFramework.SpriteObjects.TextObject.TextAlignment alignmentX, GameFramework.SpriteObjects.TextObject.TextAlignment alignmentY)
        {
            var originX = 0f;
            var originY = 0f;
            // Null font, null text or empty text gives a zero origin; an alignment that is not
            // listed leaves that axis at 0.
            if (font == null || text == null || text.Length == 0)
                return Vector2.Zero;

            // For text measuring 100×20, Center on X and Far on Y gives an origin of (50, 20).
            var textSize = font.MeasureString(text);

            switch (alignmentX)
            {
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Near:
                    originX = 0;
                    break;
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Center:
                    originX = textSize.X / 2;
                    break;
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Far:
                    originX = textSize.X;
                    break;
            }
            switch (alignmentY)
            {
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Near:
                    originY = 0;
                    break;
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Center:
                    originY = textSize.Y / 2;
                    break;
                case GameFramework.SpriteObjects.TextObject.TextAlignment.Far:
                    originY = textSize.Y;
                    break;
            }
            return (new Vector2(originX, originY));
        }
    }
}
