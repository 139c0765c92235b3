/*
 * Loads textures, sound effects and fonts through XNA content managers and caches them in the
 * game's shared dictionaries under their bare file names, so later code fetches an asset by name
 * alone. Every load goes through the Load helpers, and each helper skips a key that is already
 * cached, so repeat calls are cheap and a name reached from two folders keeps whichever file
 * loaded first. General UI, item, battle and sound assets load through game.Content. Creature,
 * evolution, cry and ability icon assets load through CreatureContentManager, which
 * UnloadCreatures empties after dropping their keys. LoadSounds also hands numbered sound variants
 * to SoundEffectGenerator lists.
 */
using System;
using System.Collections.Generic;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkContent;
using Tellera.TelleraCore.TelleraGenerators;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Tellera.TelleraCore.DataAccess
{
    /// <summary>
    /// Provides Content for in game use
    /// </summary>
    public static class ContentLoader
    {
        /// <summary>
        /// Folder prefixes are joined directly to a file key, so each ends in a slash;
        /// LoadCreatureTexture appends the creature key and another slash to CreatureTexturePath.
        /// </summary>
        private const string TexturePath = "Textures/";
        private const string CreatureTexturePath = "Textures/Creatures/";
        private const string CreatureIconPath = "Textures/Icons/CreatureIcons/";
        private const string IconPath = "Textures/Icons/";
        private const string SoundPath = "Sound/";
        private const string CrySoundPath = "Sound/Cries/";

        #region Detailed Content Loading
        #region Sub Methods
        /// <summary>
        /// Appends key followed by 1 through amount, e.g. "MeatSound" with 6 gives MeatSound1 to
        /// MeatSound6; an amount of zero or less adds nothing.
        /// </summary>
        static void AddNumberedEntries(ICollection<string> list, string key, int amount)
        {
            for (int i = 1; i <= amount; i++)
            {
                list.Add(string.Format("{0}{1}",key, i));
            }
        }

        /// <summary>
        /// Each name goes through LoadTexture with the same folder, so names that are already
        /// cached are skipped one by one rather than stopping the list.
        /// </summary>
        static void LoadTextureFromList(GameHost game, ContentManager content, string path, IEnumerable<string> fileNames)
        {            
            foreach (var fileName in fileNames)
            {
                LoadTexture(game, content, path, fileName);
            }
        }

        static void LoadSoundFromList(GameHost game, ContentManager content, string path, IEnumerable<string> fileNames)
        {
            foreach (var fileName in fileNames)
            {
                LoadSoundEffect(game, content, path, fileName);
            }
        }

        /// <summary>
        /// The asset is read from path + key but cached under key alone. The ContainsKey guard
        /// makes repeat calls no-ops, and it also means that once a name is cached, a file with the
        /// same name in another folder is never loaded.
        /// </summary>
        static void LoadTexture(GameHost game, ContentManager content, string path, string key)
        {
            if (!game.Textures.ContainsKey(key))
            {
                game.Textures.Add(key, content.Load<Texture2D>(path + key));
            }
        }

        /// <summary>
        /// Same caching rule as LoadTexture, applied to the game's SoundEffects dictionary.
        /// </summary>
        static void LoadSoundEffect(GameHost game, ContentManager content, string path, string key)
        {
            if (!game.SoundEffects.ContainsKey(key))
            {
                game.SoundEffects.Add(key, content.Load<SoundEffect>(path + key));
            }
        }

        /// <summary>
        /// Fonts go into the static GameHost.Fonts dictionary and load through game.Content, so
        /// they stay outside the creature content manager and UnloadCreatures does not clear them.
        /// </summary>
        static void LoadFont(GameHost game, string path, string key)
        {
            if (!GameHost.Fonts.ContainsKey(key))
            {
                GameHost.Fonts.Add(key, game.Content.Load<SpriteFont>(path + key));
            }
        }
        #endregion

        #region Inventory loader
        /// <summary>
        /// Loads on first request through the creature content manager, so ability icons are
        /// released with creature content; UnloadCreatures drops the names in AbilityIconList
        /// before that release.
        /// </summary>
        public static Texture2D GetAbilityIconTexture(TelleraMainGame game, string abilityKey)
        {
            LoadTexture(game, game.CreatureContentManager, "Textures/Icons/AbilityIcons/", abilityKey);

            return game.Textures[abilityKey];
        }
        #endregion

        #region Creature Loader
        /// <summary>
        /// Evolution frames are read from Textures/Creatures/evolve/ and cached under the animation
        /// name itself, e.g. "EggCracking"; UnloadCreatures removes only the FoetusExplode and
        /// EggCracking keys of this set.
        /// </summary>
        public static Texture2D GetEvolutionTexture(TelleraMainGame game, string animation)
        {
            LoadTexture(game, game.CreatureContentManager, "Textures/Creatures/evolve/", animation);

            return game.Textures[animation];
        }

        /// <summary>
        /// The cache key is the creature key plus the lower-cased mode: "grump001" with "FrontIdle"
        /// gives "grump001frontidle", read from Textures/Creatures/grump001/grump001frontidle.
        /// Lower-casing keeps the key in the same form as the names CreatureAnimationModes builds
        /// for unloading.
        /// </summary>
        public static Texture2D GetCreatureTexture(TelleraMainGame game, string key, string animationMode)
        {
            var textureKey = string.Format("{0}{1}", key, animationMode.ToLower());

            if (!game.Textures.ContainsKey(textureKey))
            {
                LoadCreatureTexture(game, key, textureKey);
            }

            return game.Textures[textureKey];
        }

        /// <summary>
        /// The icon key is key + "Icon", e.g. "egg" gives "eggIcon" from
        /// Textures/Icons/CreatureIcons/; it is read through the creature content manager, so
        /// UnloadCreatures frees it.
        /// </summary>
        public static Texture2D GetCreatureIcon(TelleraMainGame game, string key)
        {
            var iconKey = string.Format("{0}Icon", key);

            if (!game.Textures.ContainsKey(iconKey))
            {
                LoadTexture(game, game.CreatureContentManager, CreatureIconPath, iconKey);
            }

            return game.Textures[iconKey];
        }

        /// <summary>
        /// The cry key is key + "Cry", loaded from Sound/Cries/ on first use; a cry that is already
        /// cached is returned before any load.
        /// </summary>
        public static SoundEffect GetCreatureCry(TelleraMainGame game, string key)
        {
            var cryKey = string.Format("{0}Cry", key);

            if (game.SoundEffects.ContainsKey(cryKey))
            {
                return game.SoundEffects[cryKey];
            }
            LoadSoundEffect(game, game.CreatureContentManager, CrySoundPath, cryKey);
            return game.SoundEffects[cryKey];
        }


        /// <summary>
        /// Names of ability icon textures, with a new list built on each read; in the code here it
        /// is used only for key removal in UnloadCreatures.
        /// </summary>
        static IEnumerable<string> AbilityIconList
        {
            get
            { 
                //Root ability icons
                return new List<string>
                    {
                        "Abort",
                        "Bite",
                        "Blast",
                        "Blaze",
                        "BleedingGums",
                        "Bodyslam",
                        "Buzzed",
                        "Charm",
                        "Chomp",
                        "ClopClop",
                        "CordCut",
                        "Crack",
                        "CurlUp",
                        "Dismember",
                        "Dizzy",
                        "Dodge",
                        "Drop",
                        "EquineGrace",
                        "Friendship",
                        "Gallop",
                        "Headgoo",
                        "Hellfire",
                        "Hex",
                        "HorsePower",
                        "Hothead",
                        "Hyperactive",
                        "Inferno",
                        "Jawbreaker",
                        "Klutz",
                        "Lick",
                        "LuckyStrike",
                        "Mucus",
                        "Pyroslime",
                        "Rend",
                        "RockToss",
                        "Scatter",
                        "Sharptooth",
                        "SneakAttack",
                        "Spark",
                        "Spittle",
                        "Suprise",
                        "Terrify",
                        "ThunderHooves",
                        "Trot"
                    };
            }
        }

        /// <summary>
        /// The six creature keys whose textures, icons and cries UnloadCreatures removes; a new
        /// list is built on each read.
        /// </summary>
        static IEnumerable<string> CreatureList
        {
            get
            {
                return new List<string>
				       {
                           "egg", "foetus", "grump001", "grump002", "grump003", "grump004"
				       };
            }
        }

        /// <summary>
        /// Builds the five cache keys in the form GetCreatureTexture produces, key plus a
        /// lower-case mode, e.g. "egg" gives "eggbackattack" through "eggdead".
        /// </summary>
        static IEnumerable<string> CreatureAnimationModes(string key)
        {
            return new List<string>
				       {
                           key + "backattack", key + "backidle", key + "frontattack",key + "frontidle", key + "dead"
				       };
        }

        /// <summary>
        /// The third argument is the full cache key (creature key plus mode), which is also the
        /// file name inside the creature's own folder.
        /// </summary>
        static void LoadCreatureTexture(TelleraMainGame game, string creatureKey, string animationMode)
        {
            var filePath = CreatureTexturePath + creatureKey + "/";

            LoadTexture(game, game.CreatureContentManager, filePath, animationMode);
        }  
        #endregion

        #region Unloading
        /// <summary>
        /// Removes only the dictionary entry and ignores a missing key; the asset itself is
        /// released when its content manager is unloaded.
        /// </summary>
        private static void UnloadSoundEffect(TelleraMainGame game, string key)
        {
            if (game.SoundEffects.ContainsKey(key))
            {
                game.SoundEffects.Remove(key);
            }
        }

        private static void UnloadTexture(GameHost game, string key)
        {
            if (game.Textures.ContainsKey(key))
            {
                game.Textures.Remove(key);
            }
        }

        #region Creature Unloading
        /// <summary>
        /// Keys are removed before CreatureContentManager.Unload so that no dictionary entry is
        /// left holding an asset that Unload disposes, and the next Get call reloads the asset
        /// instead.
        /// </summary>
        public static void UnloadCreatures(TelleraMainGame game)
        {            
            // For each listed creature, removes its five animation keys, its Icon texture and its
            // Cry sound; the two evolution keys inside the loop are removed on the first pass, and
            // later passes skip them as absent.
            foreach (var creature in CreatureList)
            {
                foreach (var animation in CreatureAnimationModes(creature))
                {
                    UnloadTexture(game, animation);
                }
                UnloadTexture(game, creature + "Icon");

                UnloadSoundEffect(game, creature + "Cry");

                // Special Textures
                UnloadTexture(game, "FoetusExplode");
                UnloadTexture(game, "EggCracking");
            }
            // Ability icons also came from CreatureContentManager through GetAbilityIconTexture,
            // so their keys are dropped before the same Unload.
            foreach (var icon in AbilityIconList)
            {
                UnloadTexture(game, icon);
            }

            // Disposes every asset this manager has loaded, whether or not its key was removed
            // above.
            game.CreatureContentManager.Unload();
        }
        #endregion
        #endregion

        #endregion

        #region General Content Loading
        /// <summary>
        /// Loads the general texture set through game.Content, one folder per list. All keys share
        /// one dictionary with creature assets, so a name must be unique across every list here,
        /// because a repeated name is skipped.
        /// </summary>
        public static void LoadTelleraTextures(GameHost game)
        {
            //Background
            var backgroundTextures = new List<string>
                {
                    "BgCloud", "BgFloor", "BgSky"
                };

            LoadTextureFromList(game, game.Content, "Textures/Backgrounds/", backgroundTextures);

            var forestTextures = new List<string>()
                {
                    "BgTree1" , "BgTree2" , "BgForest"
                };

            LoadTextureFromList(game, game.Content, "Textures/Backgrounds/Forest/", forestTextures);

            var tentacleTextures = new List<string>()
                {
                    "Tentacle1"
                };

            LoadTextureFromList(game, game.Content, "Textures/Backgrounds/Tentacles/", tentacleTextures);

            var foregroundTextures = new List<string>
                {
                    "Bush1" , "Bush2" , "Bush3" , "FgTentacles" , "FgThistle" , "FgBush"
                };

            LoadTextureFromList(game, game.Content, "Textures/Backgrounds/Foregrounds/", foregroundTextures);

            // UI Textures
            var uiTextures = new List<string>
				{
                    "Card" , "CreatureShadow" , "Fader" , "LoadingScreen" , "DoubleCoin", "Globe"
                };
            LoadTextureFromList(game, game.Content, "Textures/UI/", uiTextures);

            var uiAlertBoxTextures = new List<string>
            {
                "AlertBox" , "AlertBoxLogo" , "AlertBoxSingle" , "BackgroundShine", "EyeSearch", "ItemDecoratorTeeth", 
                "ItemDecoratorTeethInterior"
            };

            LoadTextureFromList(game, game.Content, "Textures/UI/AlertBox/", uiAlertBoxTextures);

            LoadTexture(game, game.Content , "Textures/UI/Bars/", "BarTop");
            LoadTexture(game, game.Content, "Textures/UI/Bars/", "BarBottom");

            var battleUiTextures = new List<string>
            {
                "BattleInfoCircle" , "BattleInfoHpBarIcon" , "BattleInfoHpBarTexture" , "BloodSplatter" , "SkillBar"
            };

            LoadTextureFromList(game, game.Content, "Textures/UI/Battle/", battleUiTextures);

            //UI button textures
            var uiButtonTextures = new List<string>
				{
					 "AudioButton", "BagButton", "ButtonRectangle" ,"ButtonRound" ,"ButtonRoundWhite", "ButtonRoundDecorator", "CoinButton", "EyeButton", 
                     "GoldBagButton" , "ShopButton",
					 "ShopItemButton" , "SkillButton" , "StarButton" , "SwordButton"
				};

            LoadTextureFromList(game, game.Content, "Textures/UI/Buttons/", uiButtonTextures);

            //UI Decorator Textures
            var uiDecoratorTextures = new List<string>
				{
                    "AmountIndicatorDecorator", "BattleDecorator", "CreatureIconDecorator", "ItemDecorator", "ItemDecoratorSquare", 
                    "ModeIconDecorator", "UserMenuDecorator", "TabDecorator", "TopMenuDecorator"
				};
            LoadTextureFromList(game, game.Content, "Textures/UI/Decorators/", uiDecoratorTextures);

            //Emotion Textures
            var emotionTextures = new List<string>
				{
                    "SpeechBubble" , "Faces" , "Fed" ,"Gift" ,"Flies" , "Heart" , "Happy" , "Poop" , "Sick1" , "Sick2" , "Sick3", "Skull"
				};

            LoadTextureFromList(game, game.Content, "Textures/Emotion/", emotionTextures);

            //Item Textures
            var itemTextures = new List<string>
				{
					 "Catsup" ,"Egg", "EyeOfGrump", "Grumpguts" ,"MucusItem" ,"PuppyTails" , "Recipe" ,"Rock" , "RustyNails" ,"Snail" , "Teratoma"
				};

            LoadTextureFromList(game, game.Content, "Textures/Items/", itemTextures);

            // Item Subtypes
            var itemFoodTextures = new List<string>
				{
					"ChickenSoup" , "Grumpflesh" , "Toefu" , "Eyescream" , "Meatshroom" , "NoFood", "Pizza"
				};

            LoadTextureFromList(game, game.Content, "Textures/Items/Food/", itemFoodTextures);


            // Loads the pairs TonicBottle1 to TonicBottle3 and TonicBottleLiquid1 to
            // TonicBottleLiquid3 from the Tonic folder.
            for (int i = 1; i <= 3; i++)
            {
                var bottle = string.Format("TonicBottle{0}", i);
                var liquid = string.Format("TonicBottleLiquid{0}", i);
                LoadTexture(game, game.Content, "Textures/Items/Tonic/", bottle);
                LoadTexture(game, game.Content, "Textures/Items/Tonic/", liquid);
            }

            LoadTexture(game, game.Content, "Textures/Items/Syringe/", "Syringe");
            LoadTexture(game, game.Content, "Textures/Items/Syringe/", "SyringeLiquid");

            //Icons
            var iconTextures = new List<string>
				{
                    "MoneybagsForIAP" , "ExclamationPoint" , "IconCrafting", "IconTimer"
				};

            LoadTextureFromList(game, game.Content, IconPath, iconTextures);
            //ButtonIcons
            var buttonIconTextures = new List<string>
				{
					"ButtonIconBack" , "ButtonIconCheck" , "ButtonIconMinus" , "ButtonIconPlus" , "ButtonIconUser", "ButtonIconStar" , "ButtonIconX"
				};

            LoadTextureFromList(game, game.Content, "Textures/Icons/ButtonIcons/", buttonIconTextures);
            var badgeTextures = new List<string>
                {
                    "FedBadge", "HygineBadge" , "MoneybagsBadge" , "NoviceBadge" , "PuncherBadge" , "SwoleBadge" , 
                    "SwordBadge" , "WizardBadge" 
                };

            LoadTextureFromList(game, game.Content, "Textures/Icons/BadgeIcons/" , badgeTextures);           
        }

        /// <summary>
        /// Loads UI, item and battle sounds through game.Content. Numbered variants are also
        /// appended to SoundEffectGenerator lists; the load is guarded against repeats but the Add
        /// is not, so each call appends another set to those lists.
        /// </summary>
        public static void LoadSounds(GameHost game)
        {
            var uiSoundList = new List<string>
				{
					"BagSound" , "CoinSound" , "ConfirmSound" , "CraftingSound" ,  "DenySound" , "SwordSound", "UnlockedAbilitySound"
                    , "UnlockedSound"
                    
				};

            LoadSoundFromList(game, game.Content, "Sound/UI/", uiSoundList);
            // Covers CardSound1 to CardSound3; the indexer reads back the effect just loaded, or
            // the one already cached under that key.
            for (int i = 1; i <= 3; i++)
            {
                var file = string.Format("CardSound{0}", i);
                LoadSoundEffect(game, game.Content, "Sound/UI/CardSounds/", file);

                SoundEffectGenerator.CardSoundEffects.Add(game.SoundEffects[file]);
            }
            // Seven variants, PoopSound1 to PoopSound7, filled into their generator list the same
            // way.
            for (int i = 1; i <= 7; i++)
            {
                var file = string.Format("PoopSound{0}", i);
                LoadSoundEffect(game, game.Content, "Sound/UI/PoopSounds/", file);

                SoundEffectGenerator.PoopSoundEffects.Add(game.SoundEffects[file]);
            }

            var itemSoundList = new List<string>
				{
					"EggSound" , "EyeOfGrump" , "GrumpGuts" , "Mucus" , "PuppyTailsSound" , "Recipe" , "RockSound" , "RustyNails" , "Snail"
					, "VialSound"
				};

            // The item list ends up with 19 names: the ten above, MeatSound1 to MeatSound6 and
            // TonicSound1 to TonicSound3.
            AddNumberedEntries(itemSoundList, "MeatSound", 6);
            AddNumberedEntries(itemSoundList, "TonicSound", 3);

            LoadSoundFromList(game, game.Content, "Sound/Items/", itemSoundList);

            // Battle variants share Sound/Battle/: HitSound1 to 4, ImpactSound1 to 3 and
            // SwingSound1 to 3, each added to its own generator list.
            for (int i = 1; i <= 4; i++)
            {
                var file = string.Format("HitSound{0}", i);
                LoadSoundEffect(game, game.Content, "Sound/Battle/", file);

                SoundEffectGenerator.HitSoundEffects.Add(game.SoundEffects[file]);
            }

            for (int i = 1; i <= 3; i++)
            {
                var file = string.Format("ImpactSound{0}", i);
                LoadSoundEffect(game, game.Content, "Sound/Battle/", file);

                SoundEffectGenerator.ImpactSoundEffects.Add(game.SoundEffects[file]);
            }

            for (int i = 1; i <= 3; i++)
            {
                var file = string.Format("SwingSound{0}", i);
                LoadSoundEffect(game, game.Content, "Sound/Battle/", file);

                SoundEffectGenerator.SwingSoundEffects.Add(game.SoundEffects[file]);
            }
        }


        /// <summary>
        /// Font keys are the asset names themselves, so callers look fonts up as "BelisaTellera-48"
        /// and "BelisaTelleraOutline".
        /// </summary>
        public static void LoadFonts(GameHost game)
        {
            LoadFont(game, "fonts/", "BelisaTellera-48");
            LoadFont(game, "fonts/", "BelisaTelleraOutline");
        }


        public static void LoadEffects(GameHost game)
        {
        }

        #endregion
    }
}
