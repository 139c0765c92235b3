/*
 * Shows an NPC's item inventory as pages of nine boxes in a three-by-three grid, switched by a
 * three-button tab bar, and greys out items the current inventory mode does not allow. HandlerBag
 * builds the decorator, tab bar and boxes, and each Update redraws the current page when the tab
 * or the inventory count changes. When an item reports ActionComplete, HandlerBag creates a
 * HandlerBagNotifications, which queues the item's alert box through NotificationManager, pauses
 * the game while boxes are waiting and applies a confirmed use or forget. If an item was used,
 * that handler raises ItemUsed when its last box closes, and HandlerBag passes this on once
 * through its own ItemUsed. HandlerBagItemBadge is a separate handler that pauses the game, shows
 * a badge box and, if the pin is activated, a follow-up description box before dismissing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Tellera.TelleraCore.TelleraObjects;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes;
using Tellera.TelleraCore.TelleraObjects.UI.Decorators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlertBoxItems = Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxItems;
using AlertBoxSingle = Tellera.TelleraCore.TelleraObjects.UI.AlertBoxes.AlertBoxSingle;
using Creature = Tellera.TelleraCore.TelleraObjects.Creature;
using ItemComponents = Tellera.TelleraCore.TelleraObjects.Items.ItemComponents;
using User = Tellera.TelleraCore.TelleraObjects.User;


namespace Tellera.TelleraCore.TelleraHandlers
{
    /// <summary>
    /// Holds page and mode state; the boxes themselves are BagItemDecorator objects in
    /// game.GameObjects, found again by exact type when a page is cleared.
    /// </summary>
    public class HandlerBag : GameObjectBase
    {
        private readonly TelleraMainGame _game;
        private readonly NpcObject _npc;
        private readonly TabBarObject _bagTabBar;
        private HandlerBagNotifications _itemHandler;
        /// <summary>
        /// Inventory count seen at the last redraw. Update compares it with the live count, so only
        /// an addition or removal triggers a redraw, not a change that keeps the count.
        /// </summary>
        private int _initialUserInventoryCount;
        /// <summary>
        /// One-based tab number (1 to 3) of the page currently shown, compared against the tab
        /// bar's CurrentTab each frame.
        /// </summary>
        private int _currentTab;
        private readonly InventoryModes _inventoryMode;
        public enum InventoryModes { All, Battle, Creature, Crafting }
        /// <summary>
        /// Items per page; the grid in DisplayItemsInBoxes fits exactly three rows of three.
        /// </summary>
        protected const int DisplayInventoryCount = 9;
        public static Item TargetedItem;
        /// <summary>
        /// Backing flag for ItemUsed, set from Update when the notification handler reports a used
        /// item.
        /// </summary>
        private bool _itemUsed;

        /// <summary>
        /// Order matters: the count is captured before the first page is drawn, and the decorator
        /// is added first because the tab bar's position and layer depth are derived from it.
        /// </summary>
        public HandlerBag(TelleraMainGame game, NpcObject npc, InventoryModes inventoryMode)
        {
            _game = game;
            _npc = npc;
            _inventoryMode = inventoryMode;
            _initialUserInventoryCount = npc.GetItemInventory().Count;
            _currentTab = 1;

            UiContentGenerator.ShowTopMenuDecorator(game);

            ScreenDecorator screenDecorator;
            // Creature mode shows the creature's icon over the creature decorator texture, scaled
            // to 0.43; every other mode uses the plain bag button texture.
            if (inventoryMode == InventoryModes.Creature)
            {
                var creatureIconBackImage = game.Textures["CreatureIconDecorator"];
                var bagIconImage = DataManager.Creature.Icon;

                var sprite = new GameFramework.SpriteObjects.UiSpriteObject(game, Vector2.Zero, creatureIconBackImage){SpriteIcon = bagIconImage};

                screenDecorator = new ScreenDecorator(game,sprite);
                screenDecorator.SetModeIconScale(0.43f);
            }
            else
            {
                screenDecorator = new ScreenDecorator(game, game.Textures["BagButton"]);
            }


            screenDecorator.LayerDepth = 0.4f;
            game.GameObjects.Add(screenDecorator);


            // The tab bar starts 10 pixels right of the decorator's texture: a decorator at (20,
            // 0) with a 100-wide texture puts the tabs at (130, 0).
            var tabPosition = screenDecorator.Position + new Vector2(screenDecorator.SpriteTexture.Width + 10, 0);
            // 0.4 plus 0.01 gives the tab bar a layer depth of 0.41, next to the decorator's 0.4;
            // the item boxes later use 0.51.
            var farthestLayer = screenDecorator.LayerDepth + 0.01f;
            _bagTabBar = GenerateTabBar(game, tabPosition, farthestLayer);

            game.GameObjects.Add(_bagTabBar);

            // Draws page 1, which holds inventory indices 0 to 8.
            ShowInventoryBasedOnTab(game,npc,_currentTab);
        }

        /// <summary>
        /// Read-once flag: a true result clears the flag, so a caller polling every frame sees each
        /// use only once.
        /// </summary>
        public bool ItemUsed
        {
            get
            {
                if (!_itemUsed)
                {
                    return false;
                }

                _itemUsed = false;
                return true;
            }
            set { _itemUsed = value; }
        }



        /// <summary>
        /// Builds three round tab buttons labelled 1 to 3, all created at the same position and
        /// handed to TabBarObject with the given layer depth; the labels match the tab numbers
        /// ShowInventoryBasedOnTab accepts.
        /// </summary>
        static TabBarObject GenerateTabBar(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            var buttonRound = game.Textures["ButtonRound"];
            var textPosition = new Vector2(0, 5);

            var button1 = new TabButton(game, position, buttonRound){TextPosition = textPosition};
            button1.SetText("1", GameHost.GameFont);

            var button2 = new TabButton(game, position, buttonRound) { TextPosition = textPosition };
            button2.SetText("2", GameHost.GameFont);

            var button3 = new TabButton(game, position, buttonRound) { TextPosition = textPosition };
            button3.SetText("3", GameHost.GameFont);

            var tabs = new List<TabButton>
            {
                button1,
                button2,
                button3
            };


            return new TabBarObject(game, position, tabs, layerDepth);
        }

        /// <summary>
        /// Matches the exact type, so subclasses of BagItemDecorator are skipped. ClearItemHolder
        /// takes each box and its item out of GameObjects.
        /// </summary>
        static void ClearItemHolders(TelleraMainGame game)
        {
            // Iterates a copy because ClearItemHolder removes objects from GameObjects during the
            // loop.
            foreach (var gameObject in game.GameObjects.ToList())
            {
                if (gameObject.GetType() != typeof (BagItemDecorator))
                {
                    continue;
                }

                var gameObjectThatCouldBeABagItem = gameObject as BagItemDecorator;
                //Just in Case?
                if (gameObjectThatCouldBeABagItem == null)
                {
                    return;
                }
                gameObjectThatCouldBeABagItem.ClearItemHolder();
            }
        }




        /// <summary>
        /// Clears the old boxes, then shows the page for a one-based tab: tab n covers indices
        /// 9(n-1) to 9n-1, so tab 2 shows items 9 to 17 and tab 3 items 18 to 26. Any other tab
        /// value only clears the page.
        /// </summary>
        void ShowInventoryBasedOnTab(TelleraMainGame game, NpcObject target, int tab)
        {
            ClearItemHolders(game);

            switch (tab)
            {
                case 1:
                    DisplayInventory(game, target, 0, DisplayInventoryCount);
                    break;

                case 2:
                    DisplayInventory(game, target, DisplayInventoryCount, DisplayInventoryCount);
                    break;

                case 3:
                    DisplayInventory(game, target, DisplayInventoryCount + DisplayInventoryCount, DisplayInventoryCount);
                    break;
            }
        }

        /// <summary>
        /// Greys out an item by disabling its button and marking it inactive; DisplayInventory
        /// undoes both on the next redraw of its page.
        /// </summary>
        static void DisableItem(Item item)
        {
            item.DisableButton();
            item.Activated = false;
        }

        /// <summary>
        /// Leaves the item usable only when its type equals the one the mode allows.
        /// </summary>
        static void DisableIfTypeDoesNotMatch(Item item, Item.ItemTypes type)
        {
            if (item.ItemType == type)
            {
                return;
            }

            DisableItem(item);
        }

        /// <summary>
        /// Re-enables and reactivates every item on the page, then applies the mode's restrictions,
        /// so each redraw resets earlier greying before deciding it again. All and Creature modes
        /// leave every item usable.
        /// </summary>
        void DisplayInventory(TelleraMainGame game, NpcObject target, int start, int ammount)
        {
            // Resyncs the count here as well, so any redraw, not only one started by Update,
            // counts as seen.
            _initialUserInventoryCount = target.GetItemInventory().Count;

            var holder = target.GetItemInventory();
            // Clamps the page to what remains: with 12 items on tab 2, start 9 plus 9 exceeds 12,
            // so ammount becomes 3 and items 9 to 11 are shown.
            if (holder.Count < start + ammount)
            {
                ammount = holder.Count - start;
            }

            var itemList = new List<Item>();
            // When the page starts past the end (say 5 items on tab 2), ammount has gone negative
            // but GetRange is skipped, so itemList stays empty and nine empty boxes are drawn.
            if (start < holder.Count)
            {
                // GetRange copies the list but not the items, so the enabling and disabling below
                // change the inventory's own Item objects.
                itemList = holder.GetRange(start, ammount);

                foreach (Item item in itemList)
                {
                    item.EnableButton();

                    if (!item.Activated)
                    {
                        item.Activated = true;
                    }

                    // Battle keeps only Tonic items usable; Crafting keeps only Item-type items
                    // and also greys out any item whose Key matches one already stored in
                    // CraftingManager, skipping null slots.
                    switch (_inventoryMode)
                    {
                        case InventoryModes.Battle:
                            DisableIfTypeDoesNotMatch(item, Item.ItemTypes.Tonic);
                            break;

                        case InventoryModes.Crafting:
                            DisableIfTypeDoesNotMatch(item, Item.ItemTypes.Item);

                            foreach (var craftingItem in CraftingManager.StoredCraftingItems)
                            {
                                if (craftingItem != null && item.Key == craftingItem.Key)
                                {
                                    DisableItem(item);
                                }
                            }
                            break;
                    }
                }
            }

            DisplayItemsInBoxes(game, itemList);
        }

        /// <summary>
        /// Lays out nine boxes on a 3 by 3 grid, row by row, filling them in list order; slots past
        /// the end of the list get a box with no item. Columns sit at 1/6, 3/6 and 5/6 of the
        /// useful width, so a useful width of 600 puts them at 100, 300 and 500.
        /// </summary>
        void DisplayItemsInBoxes(TelleraMainGame game, List<Item> selectedItemList)
        {
            const int ItemsPerColumn = 3;
            var usableYScreenSize = ResolutionCalculator.UsefulScreenSize.Y - ResolutionCalculator.TopPadding;
            var screenOffsetX = ResolutionCalculator.UsefulScreenSize.X/6;
            // ItemsPerColumn * 2 gives six vertical steps below TopPadding; boxes use the odd
            // steps 1, 3 and 5, so each row sits in the middle of its third.
            var screenOffsetY = usableYScreenSize/(ItemsPerColumn * 2);

            var xPos = 1;
            var yPos = 1;
            for (var i = 0; i < DisplayInventoryCount; i++)
            {
                var position = new Vector2(screenOffsetX*xPos, screenOffsetY*yPos);
                position.Y += ResolutionCalculator.TopPadding;
                var box = new BagItemDecorator(game, position){LayerDepth = 0.51f};

                if (selectedItemList.Count > i)
                {
                    if (selectedItemList[i] != null)
                    {
                        box.AssociatedItem = selectedItemList[i];
                    }
                }
                
                game.GameObjects.Add(box);

                // xPos runs 1, 3, 5; past 5 it wraps to 1 and yPos moves down a row, so boxes 0-2,
                // 3-5 and 6-8 form the three rows.
                xPos += 2;
                if (xPos > 5)
                {
                    xPos = 1;
                    yPos += 2;
                }
            }
        }




        /// <summary>
        /// Opens a notification handler for the item and keeps it as _itemHandler so Update can
        /// read its ItemUsed; a later call replaces the reference.
        /// </summary>
        void DisplayItem(TelleraMainGame game, Item item)
        {
            _itemHandler = new HandlerBagNotifications(game, _inventoryMode, item);
            game.GameObjects.Add(_itemHandler);
        }

        /// <summary>
        /// Redraws only when the tab bar's selection differs from the page shown, so an unchanged
        /// tab costs nothing per frame.
        /// </summary>
        void CheckForBagTabUpdate(TelleraMainGame game, NpcObject npc)
        {
            if (_bagTabBar.CurrentTab == _currentTab)
            {
                return;
            }

            _currentTab = _bagTabBar.CurrentTab;
            ShowInventoryBasedOnTab(game, npc, _currentTab);
        }

        /// <summary>
        /// Every inventory item reporting ActionComplete gets its own notification handler this
        /// frame; when several do, _itemHandler keeps only the last one.
        /// </summary>
        void CheckIfItemIsPressed(TelleraMainGame game, NpcObject npc)
        {
            foreach (var item in npc.GetItemInventory().Where(item => item.ActionComplete))
            {
                DisplayItem(game, item);
            }
        }

        /// <summary>
        /// Per frame: pass on a finished item use, redraw if the count changed, repeat the Battle
        /// greying, then handle tab changes and item presses.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The item's use is passed on once, as the handler that reported it is let go.
            if (_itemHandler != null && _itemHandler.ItemUsed)
            {
                ItemUsed = true;
                _itemHandler = null;
            }

            // Using an item removes it from the inventory in HandlerBagNotifications.UseItem,
            // which lands here and redraws the current page so the remaining items refill it.
            if (_initialUserInventoryCount != _npc.GetItemInventory().Count)
            {
                ShowInventoryBasedOnTab(_game, _npc, _currentTab);
                _initialUserInventoryCount = _npc.GetItemInventory().Count;
            }


            // In Battle mode every enabled non-Tonic item on any page, not only the one shown, has
            // its button disabled again each frame.
            if (_inventoryMode == InventoryModes.Battle)
            {
                foreach (var holder in _npc.GetItemInventory())
                {
                    if (holder.ItemType != Item.ItemTypes.Tonic && holder.Enabled)
                    {
                        holder.DisableButton();
                    }
                }
            }

            
            CheckForBagTabUpdate(_game, _npc);
            CheckIfItemIsPressed(_game, _npc);

            base.Update(gameTime);
        }
    }

    /// <summary>
    /// Shows one badge box with the game paused and removes itself, which unpauses, once the player
    /// has dismissed it; if the pin was activated, a pin-activation box is shown first and its
    /// dismissal ends the handler.
    /// </summary>
    class HandlerBagItemBadge : TelleraHandlerBase
    {
        private readonly AlertBoxItems.AlertBoxItemBadge _alertBoxItemBadge;
        private AlertBox _alertBoxPinDetails;
        private readonly ItemBadge _badge;

        public HandlerBagItemBadge(TelleraMainGame game, ItemBadge badge) : base(game)
        {
            // Paused here; the matching unpause happens in DismissHandler.
            GameFramework.FrameworkManagers.GameActionManager.PauseGame();

            _alertBoxItemBadge = new AlertBoxItems.AlertBoxItemBadge(game, badge);
            _badge = badge;
            ShowPin();
        }

        public void ShowPin()
        {
            TelleraGame.GameObjects.Add(_alertBoxItemBadge);
        }


        private void ShowPinActivationDescription()
        {
            // ExplodeObject is called before adding, the same order ShowAlertBox in the base class
            // uses.
            _alertBoxPinDetails = new AlertBoxPinActivated(TelleraGame, _badge);
            _alertBoxPinDetails.ExplodeObject();

            TelleraGame.GameObjects.Add(_alertBoxPinDetails);
        }


        /// <summary>
        /// Deactivating and plain dismissal both end the handler; only ActivatePin leads to the
        /// second box.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (_alertBoxItemBadge.AlertBoxDismissed)
            {
                if (_alertBoxItemBadge.ActivatePin)
                {
                    ShowPinActivationDescription();
                }
                else if (_alertBoxItemBadge.DeactivatePin)
                {
                    DismissHandler();
                }
                else
                {
                    DismissHandler();
                }
            }

            // Ends the handler once the pin description box has been dismissed as well.
            if (_alertBoxPinDetails != null)
            {
                if (_alertBoxPinDetails.AlertBoxDismissed)
                {
                    DismissHandler();
                }
            }

            base.Update(gameTime);
        }







    }

    /// <summary>
    /// Walks one item's alert boxes in turn: the constructor queues the item's box, and each Update
    /// deploys the next queued BagItem notification once the previous one is dismissed, applies the
    /// dismissed box's chosen action, and dismisses the handler when the queue is empty.
    /// </summary>
    public class HandlerBagNotifications : TelleraHandlerBase
    {
        /// <summary>
        /// Static and shared by all instances: cleared by each constructor, set by UseItem, and
        /// read when the last box closes to decide ItemUsed.
        /// </summary>
        public static bool NotifyOfItemUse;
        /// <summary>
        /// Also static, so a new handler overwrites the mode and item of any earlier one; the
        /// constructor sets _bagMode before ShowItemNotification reads it.
        /// </summary>
        private static HandlerBag.InventoryModes _bagMode;
        private static Item _item;
        /// <summary>
        /// Set when the handler closes after a use; HandlerBag reads it and then drops its
        /// reference.
        /// </summary>
        public bool ItemUsed;
        /// <summary>
        /// Box currently on screen; null until the first deploy.
        /// </summary>
        private UiBox _currentItemNotification;

        public HandlerBagNotifications(TelleraMainGame game, HandlerBag.InventoryModes bagMode, Item item) : base(game)
        {
            _bagMode = bagMode;
            _item = item;

            // Cleared before the box is queued so a use from an earlier handler does not count for
            // this one.
            NotifyOfItemUse = false;
            ShowItemNotification(game, item);
        }


        /// <summary>
        /// Queues one result box per recognised component: Hp gives a healed box for the creature,
        /// Buff a box with the component's description and the creature's icon, and Cure a cured
        /// box only while the creature is sick. Other component types queue nothing.
        /// </summary>
        static void ShowItemEffects(TelleraMainGame game, Creature.CreatureObject creature, Item item)
        {
            if (!item.GetItemComponents().Any())
            {
                return;
            }

            foreach (var component in item.GetItemComponents())
            {
                string message;
                UiBox uiBox = null;

                switch (component.TypeOfComponent)
                {
                    case ItemComponents.ItemComponent.ItemComponents.Hp:
                        message = "Healed!";
                        uiBox = new AlertBoxSingle.AlertBoxSingleHp(game, message, creature);
                        break;

                    case ItemComponents.ItemComponent.ItemComponents.Buff:
                        message = "Activated!";
                        var description = component.GetDescription();
                        uiBox = new AlertBox(game, description, message)
                        {
                            DescriptionScaleAlteration = 0.9f
                        };
                        uiBox.ShowCreatureIcon(creature);
                        break;

                    // IsSick is read at this point, which UseItem reaches before it applies the
                    // item to the creature.
                    case ItemComponents.ItemComponent.ItemComponents.Cure:
                        if (!creature.IsSick)
                        {
                            break;
                        }

                        message = "Cured!";
                        uiBox = new AlertBoxSingle.AlertBoxSingle(game, message);
                        uiBox.ShowCreatureIcon(creature);
                        break;
                }

                if (uiBox != null)
                {
                    NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, uiBox);
                }
            }
        }

        /// <summary>
        /// Applies the dismissed box's choice only when confirmed: ConfirmUse uses the item and
        /// ConfirmForget makes the creature forget it; any other action does nothing.
        /// </summary>
        void ItemAlertBoxActions(TelleraMainGame game, UiBox alertBox, Item item, User.UserObject user, Creature.CreatureObject creature)
        {
            switch (alertBox.SelectedItemAction)
            {
                case UiBox.ItemAction.ConfirmUse:
                    if (alertBox.Confirm)
                    {
                        UseItem(game, user, creature, item);
                    }
                    break;

                case UiBox.ItemAction.ConfirmForget:
                    if (alertBox.Confirm)
                    {
                        // The cast throws if the item is not an ItemAbility, so ConfirmForget has
                        // to come from a box for an ability item.
                        creature.ForgetAbility((ItemAbility)item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes the next queued BagItem box from NotificationManager and puts it on screen as the
        /// current one.
        /// </summary>
        void DeployNotification(TelleraMainGame game)
        {
            _currentItemNotification = NotificationManager.DeployNotification(NotificationManager.NotifcationTypes.BagItem);
            game.GameObjects.Add(_currentItemNotification);
        }


        /// <summary>
        /// Runs each frame. A dismissed current box has its action applied first, so a confirmed
        /// use queues its effect boxes before the queue is checked. While boxes wait, the game is
        /// paused and the next is deployed when there is no current box or it was dismissed; with
        /// the queue empty, a dismissed box ends the handler. Each dismissed box is therefore
        /// replaced or ends the handler in the same frame, so its action runs once.
        /// </summary>
        void CheckItemNotifications(TelleraMainGame game, User.UserObject user, Creature.CreatureObject creature)
        {
            var itemNotificationDismissed = _currentItemNotification != null && _currentItemNotification.AlertBoxDismissed;
            if (itemNotificationDismissed)
            {

                ItemAlertBoxActions(game, _currentItemNotification, _item, user, creature);
            }

            if (NotificationManager.NotifcationsToDeploy(NotificationManager.NotifcationTypes.BagItem))
            {
                if (!GameActionManager.GamePaused)
                {
                    GameActionManager.PauseGame();
                }

                if (_currentItemNotification == null)
                {
                    DeployNotification(game);
                }
                else if (itemNotificationDismissed)
                {
                    DeployNotification(game);
                }


            }
            else
            {
                // Queue empty but the current box is still open: keep waiting.
                if (!itemNotificationDismissed)
                {
                    return;
                }

                // ItemUsed is raised only if UseItem ran since this handler was built.
                if (NotifyOfItemUse)
                {
                    ItemUsed = true;
                }
                DismissHandler();
            }
        }

        /// <summary>
        /// Applies an item and removes it from the user's inventory. Eggs switch the game to
        /// ModeTellera, recipes show a notification for their output item, and every other type
        /// queues its effect boxes and is applied to the creature.
        /// </summary>
        public static void UseItem(TelleraMainGame game, NpcObject user, Creature.CreatureObject creature, Item item)
        {


            switch (item.ItemType)
            {
                case Item.ItemTypes.Egg:
                    item.UseItem();
                    game.SetGameMode<ModeTellera>();
                    break;

                case Item.ItemTypes.Recipe:
                    item.UseItem();
                    NotificationManager.ShowRecipeNotification(game, item.OutputItem);
                    break;

                default:
                    // Effects are queued before the item is applied, so checks such as Cure's
                    // IsSick see the creature's state from before the use.
                    ShowItemEffects(game, creature, item);
                    item.UseItem(creature);
                    break;



            }


            // Removing the item changes the inventory count, which makes HandlerBag redraw its
            // page on its next Update.
            user.RemoveItemFromInventory(item);

            // Read by CheckItemNotifications when the last box closes.
            NotifyOfItemUse = true;
        }

        /// <summary>
        /// Queues the item's first box, chosen by item type; a type without its own box gets the
        /// default box, which also receives the bag mode.
        /// </summary>
        static void ShowItemNotification(TelleraMainGame game, Item item)
        {
            UiBox itemBox;
            switch (item.ItemType)
            {
                case Item.ItemTypes.Ability:
                    itemBox = new AlertBoxItems.AlertBoxItemAbility(game, item);
                    break;

                case Item.ItemTypes.Egg:
                    itemBox = new AlertBoxItems.AlertBoxItemEgg(game, item);
                    break;

                case Item.ItemTypes.Food:
                    itemBox = new AlertBoxItems.AlertBoxItemFood(game, item);
                    break;

                case Item.ItemTypes.Tonic:
                    itemBox = new AlertBoxItems.AlertBoxItemTonic(game, item);
                    break;

                case Item.ItemTypes.Virus:
                    itemBox = new AlertBoxItems.AlertBoxItemVirus(game, item);
                    break;

                case Item.ItemTypes.Recipe:
                    itemBox = new AlertBoxItems.AlertBoxItemRecipe(game, item);
                    break;

                default:
                    itemBox = new AlertBoxItems.AlertBoxItemDefault(game, item, _bagMode);
                    break;
            }

            NotificationManager.AddNotification(NotificationManager.NotifcationTypes.BagItem, itemBox);
        }

        /// <summary>
        /// Uses the user and creature held by DataManager, not the NPC whose bag was opened.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            CheckItemNotifications(TelleraGame, DataManager.User, DataManager.Creature);
            base.Update(gameTime);
        }
    }

}
