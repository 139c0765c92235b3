/*
 * Builds and shows the scenery for either the main Tellera scene or a battle scene: sky flag,
 * clouds, floor, forest trees and bushes, foreground plants and tentacles. It does this by adding
 * sprite objects to the game's object list. Most sprite sets are generated once into static lists
 * and re-added on later calls, so the same random layout comes back each time until a cache is
 * cleared. ShowHollowWoods drives a scene: it records the cloud depth, base position and cloud
 * count, then shows clouds, the foreground (Tellera only), the floor and the forest. Each Update
 * moves the active clouds, drops those that reach the right edge plus a tolerance, and tops the
 * set back up to the cloud count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkContent;
using Tellera.GameFramework.SpriteObjects;
using Tellera.TelleraCore.TelleraGenerators;
using Tellera.TelleraCore.TelleraObjects.UI;
using Tellera.TelleraCore.TelleraObjects.UI.Background;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore.TelleraManagers
{
    /// <summary>
    /// All state is static and shared. In the shown code the instance only receives Update calls as
    /// a game component, and those calls drive cloud movement.
    /// </summary>
    public class BackgroundManager : GameComponent
    {
        /// <summary>
        /// The active cloud set. It is swapped to point at CloudsBattle or CloudsTellera, so
        /// clearing it also empties whichever cached set it currently aliases.
        /// </summary>
        private static List<CloudObject> _cloudList = new List<CloudObject>(); 
        /// <summary>
        /// Filled once by GenerateTentacles with three tentacles and reused by every ShowTentacles
        /// call.
        /// </summary>
        private static readonly List<TentacleObject> TentacleList = new List<TentacleObject>();

        /// <summary>
        /// Cached trees and bushes for battle scenes. ClearBackgroundBattle empties it, so the next
        /// battle background is generated again.
        /// </summary>
        private static readonly List<SpriteObject> BackgroundListBattle = new List<SpriteObject>();
        /// <summary>
        /// Cached trees and bushes for the Tellera scene. Nothing in this class clears it, so its
        /// layout is generated once.
        /// </summary>
        private static readonly List<SpriteObject> BackgroundListTellera = new List<SpriteObject>();

        /// <summary>
        /// Holds the central tentacle sprite and four plants, generated on the first Tellera show
        /// and reused afterwards.
        /// </summary>
        private static readonly List<SpriteObject> ForegroundList = new List<SpriteObject>(); 

        /// <summary>
        /// Target size of the active cloud set. SetNumberOfClouds sets it at random, and
        /// UpdateClouds keeps adding clouds until the active list reaches it.
        /// </summary>
        private static int _cloudCount;

        /// <summary>
        /// Cloud cache for one context. It is replaced with a fresh list only when empty, and
        /// _cloudList then points at it.
        /// </summary>
        private static List<CloudObject> CloudsBattle = new List<CloudObject>(); 
        private static List<CloudObject> CloudsTellera = new List<CloudObject>();

        /// <summary>
        /// Depth given to newly generated clouds. ShowHollowWoods sets it to the scene depth plus
        /// 0.001, just offset from the floor's depth.
        /// </summary>
        private static float _cloudLayerDepth = 0f;

        /// <summary>
        /// When false, UpdateClouds still refills the cloud list but does not add the new clouds to
        /// the game objects, so hidden clouds stay hidden.
        /// </summary>
        private static bool _showClouds;

        private const string TentacleKey = "Tentacle1";

        /// <summary>
        /// Added to the Y of every generated tree and bush, placing them 70 units below the given
        /// position.
        /// </summary>
        private const int BackgroundObjectHeightAlteration = 70;

        /// <summary>
        /// Its Y is used for clouds spawned during updates, matching the clouds generated when the
        /// scene started.
        /// </summary>
        private static Vector2 _basePosition = Vector2.Zero;

        public static bool ShowSky;
        public static Texture2D SkyTexture;

        public static Color BackgroundColour = GameColours.BackgroundColour;

        /// <summary>
        /// Clouds travel to the screen width plus this amount before UpdateClouds removes them. For
        /// example, a width of 1280 gives a destination of 1530.
        /// </summary>
        public const int CloudOverflowTolerance = 250;

        /// <summary>
        /// Within this class only the constructor assigns SkyTexture, taken from the game's texture
        /// table.
        /// </summary>
        public BackgroundManager(TelleraMainGame game) : base(game)
        {
            SkyTexture = game.Textures["BgSky"];
        }

        /// <summary>
        /// Creates a new distant-forest sprite on every call, with no caching. It hangs from its
        /// top-middle point, 350 units above the floor position.
        /// </summary>
        private static void ShowDistantBackgroundTrees(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            const string forestKey = "BgForest";
            var forestBg = game.Textures[forestKey];
            var forestPosition = position - new Vector2(0, 350);
            var spriteObject = new SpriteObject(game, forestPosition, forestBg)
            {
                LayerDepth = layerDepth,
                Origin = TextureCalculator.GetOrigin(forestBg, TextureCalculator.Origin.MiddleTop)
            };
            spriteObject.SetOpacity(1);
            
            game.GameObjects.Add(spriteObject);
        }

        /// <summary>
        /// Picks one of four plant textures at random and anchors it at its bottom centre, so the
        /// given position is where the plant stands. Its scale is random between 0.5 and 0.7, and a
        /// random bool decides whether it is mirrored.
        /// </summary>
        private static SpriteObject GenerateForegroundObject(TelleraMainGame game, Vector2 position)
        {
            var textureBush1 = game.Textures["Bush1"];
            var textureBush2 = game.Textures["Bush2"];
            var textureThistle = game.Textures["FgThistle"];
            var textureBush3 = game.Textures["FgBush"];
            var texturePool = new List<Texture2D>
            {
                textureBush1,
                textureBush2,
                textureThistle,
                textureBush3
            };
            var texture = RandomNumberCalculator.RandomEntryFromList(texturePool);
            var spriteObject = new SpriteObject(game, position, texture)
            {
                Origin = new Vector2(texture.Width/2f, texture.Height),
                Pulse = true,
                LayerDepth = GameLayers.ForegroundLayerDepth
            };
            var scale = RandomNumberCalculator.RandomNext(0.5f, 0.7f);
            spriteObject.SetScale(scale);
            spriteObject.SetOpacity(0.95f);
            spriteObject.RandomizePulseTick();
            if (RandomNumberCalculator.RandomBool())
            {
                spriteObject.EffectForSprite = SpriteEffects.FlipHorizontally;
            }
            return spriteObject;
        }

        /// <summary>
        /// Lays sprites across the screen in 11 equal columns, keeping only some columns per
        /// context. In battle only even columns up to 6 are used (0, 2, 4 and 6, so four sprites),
        /// and baseScale shrinks by 0.9 before each one: a base of 1.0 gives 0.9, 0.81, 0.729 and
        /// 0.6561. Otherwise columns 4 to 8 are skipped, leaving columns 0 to 3, 9 and 10 (six
        /// sprites) at an unchanged base scale.
        /// </summary>
        private static List<SpriteObject> GenerateBackgroundObjects(TelleraMainGame game, Vector2 position, float layerDepth,
            GameContext context, List<Texture2D> textureList, float baseScale, float opacity)
        {
            var list = new List<SpriteObject>();
            var iterations = 11;

            for (var i = 0; i < iterations; i++)
            {
                if (context == GameContext.Battle)
                {
                    if (i%2 != 0 || i > 6)
                    {
                        continue;
                    }
                    // Multiplies the parameter itself, so the shrink compounds and later columns
                    // get smaller.
                    baseScale *= 0.9f;
                }
                else
                {
                    if (i > 3 && i <= 8)
                    {
                        continue;
                    }
                }
                var texture = RandomNumberCalculator.RandomEntryFromList(textureList);
                // Each sprite's scale is random between the base and 1.3 times the base; a base of
                // 0.9 gives 0.9 to 1.17.
                var scale = RandomNumberCalculator.RandomNext(baseScale, baseScale + (0.3f*baseScale));

                var origin = TextureCalculator.GetOrigin(texture, TextureCalculator.Origin.MiddleBottom);
                // Column width. On a screen 1100 wide each column is 100, so column i sits at x =
                // 100·i.
                var screenPartition = ResolutionCalculator.ScreenSize.Width/iterations;
                // X comes only from the column, so the X of the passed position is ignored.
                var positionFinal = new Vector2(screenPartition*i, position.Y) + new Vector2(0, BackgroundObjectHeightAlteration);

                var spriteObject = new SpriteObject(game, positionFinal, texture)
                {
                    Origin = origin,
                    Pulse = true,
                    LayerDepth = layerDepth
                };
                spriteObject.SetOpacity(opacity);
                spriteObject.SetScale(scale);
                spriteObject.RandomizePulseTick();
                if (RandomNumberCalculator.RandomBool())
                {
                    spriteObject.EffectForSprite = SpriteEffects.FlipHorizontally;
                }
                list.Add(spriteObject);
            }
            return list;
        }

        /// <summary>
        /// Bushes use base scale 0.2 and opacity 0.75 in the shared column layout.
        /// </summary>
        private static IEnumerable<SpriteObject> GenerateBushes(TelleraMainGame game, Vector2 position, float layerDepth,
            GameContext context)
        {
            var textureBush = game.Textures["Bush3"];
            var textureBush2 = game.Textures["FgBush"];
            var texturePool = new List<Texture2D> { textureBush, textureBush2 };

            return GenerateBackgroundObjects(game, position, layerDepth, context, texturePool, 0.2f, 0.75f);
        } 

        /// <summary>
        /// Trees use base scale 1 and opacity 0.9. Their depths are then reordered by size so that
        /// overlapping trees layer by scale.
        /// </summary>
        private static IEnumerable<SpriteObject> GenerateTrees(TelleraMainGame game, Vector2 position, float layerDepth,
            GameContext context)
        {
            var textureTree1 = game.Textures["BgTree1"];
            var textureTree2 = game.Textures["BgTree2"];
            var texturePool = new List<Texture2D> { textureTree1, textureTree2 };
            var treeList = GenerateBackgroundObjects(game, position, layerDepth, context, texturePool, 1f, 0.9f);
            OrderLayerDepth(treeList, layerDepth);
            return treeList;
        }

        /// <summary>
        /// Depth offsets are +0.02 for bushes, +0.03 for near trees (then spread just under that by
        /// OrderLayerDepth) and +0.04 for the distant forest. Only the first call per context
        /// generates sprites. Later calls re-add the cached sprites with their original positions
        /// and scales, even if a different position is passed.
        /// </summary>
        private static void ShowForest(TelleraMainGame game, Vector2 position, float layerDepth,
            GameContext context)
        {
            var layerDepthBushes = layerDepth + 0.02f;
            var layerDepthForest = layerDepth + 0.04f;
            var layerDepthForest2 = layerDepth + 0.03f;

            List<SpriteObject> list;

            if (context == GameContext.Battle)
            {
                if (!BackgroundListBattle.Any())
                {
                    BackgroundListBattle.AddRange(GenerateTrees(game, position, layerDepthForest2, context));
                    BackgroundListBattle.AddRange(GenerateBushes(game, position, layerDepthBushes, context));
                }
                list = BackgroundListBattle;
            }
            else
            {
                if (!BackgroundListTellera.Any())
                {
                    BackgroundListTellera.AddRange(GenerateTrees(game, position, layerDepthForest2, context));
                    BackgroundListTellera.AddRange(GenerateBushes(game, position, layerDepthBushes, context));
                }
                list = BackgroundListTellera;
            }
            game.GameObjects.AddRange(list);
            // The distant forest is not cached, so it is created again on every call.
            ShowDistantBackgroundTrees(game, position, layerDepthForest);
        }
        /// <summary>
        /// The floor comes from BackgroundGenerator; in battle it is scaled to 0.8.
        /// </summary>
        private static void ShowFloor(TelleraMainGame game, Vector2 position, float layerDepth,
            GameContext context)
        {
            var spriteObject = BackgroundGenerator.GenerateFloor(game, position, layerDepth);
            if (context == GameContext.Battle)
            {
                spriteObject.SetScale(0.8f);
            }
            game.GameObjects.Add(spriteObject);
        }
        /// <summary>
        /// Places the central tentacle sprite 5 units below the screen bottom, anchored at its
        /// bottom middle. Four plants go along the bottom edge: at both corners and one column in
        /// from each side.
        /// </summary>
        private static IEnumerable<SpriteObject> GenerateForeground(TelleraMainGame game)
        {
            var list = new List<SpriteObject>();
            var textureTentacles = game.Textures["FgTentacles"];
            var positionCentral = new Vector2(ResolutionCalculator.ScreenCentre.X,
                ResolutionCalculator.ScreenSize.Height + 5);
            var spriteObjectCentral = new SpriteObject(game, positionCentral, textureTentacles)
            {
                Origin =
                    TextureCalculator.GetOrigin(textureTentacles,
                        TextureCalculator.Origin.MiddleBottom),
                LayerDepth = GameLayers.ForegroundLayerDepth,
                Pulse = true
            };
            spriteObjectCentral.RandomizePulseTick();
            if (RandomNumberCalculator.RandomBool())
            {
                spriteObjectCentral.EffectForSprite = SpriteEffects.FlipHorizontally;
            }
            list.Add(spriteObjectCentral);

            //Bottom Objects
            var height = ResolutionCalculator.ScreenSize.Height;
            // Uses the same 11-column width as the background layout, so the inner plants line up
            // with columns 1 and 10.
            var screenPartition = ResolutionCalculator.ScreenSize.Width/11;

            var positions = new List<Vector2>
            {
                new Vector2(0, height),
                new Vector2(screenPartition, height),
                new Vector2(ResolutionCalculator.ScreenSize.Width, height),
                new Vector2(ResolutionCalculator.ScreenSize.Width - screenPartition, height)
            };

            foreach (var currentPosition in positions.ToList())
            {
                var spriteObject = GenerateForegroundObject(game, currentPosition);
                list.Add(spriteObject);
                positions.Remove(currentPosition);
            }
            return list;
        }

        /// <summary>
        /// Generates the sprites on the first call, then re-adds the same sprites on later calls.
        /// </summary>
        private static void ShowForeground(TelleraMainGame game)
        {
            if (!ForegroundList.Any())
            {
                ForegroundList.AddRange(GenerateForeground(game));
            }
            game.GameObjects.AddRange(ForegroundList);
        }

        /// <summary>
        /// Runs every frame. The first pass moves each cloud and removes any whose X is within 1
        /// unit of the right-hand destination, from both the active list and the game; looping over
        /// a ToList copy lets the list change inside the loop. The second pass spawns clouds at the
        /// base position, with initialLoad false, until the count is met again. Because _cloudList
        /// points at a cached set, these changes also alter that cache.
        /// </summary>
        private static void UpdateClouds(TelleraMainGame game)
        {
            // With an empty list nothing moves and nothing is refilled, so a cleared set stays
            // empty until a set is shown again.
            if (!_cloudList.Any())
            {
                return;
            }

            var xDestination = ResolutionCalculator.ScreenSize.Width + CloudOverflowTolerance;

            try
            {
                foreach (var cloud in _cloudList.ToList())
                {
                    if (cloud != null)
                    {
                        cloud.UpdateCloudPosition();
                        if (Math.Abs(cloud.PositionX - xDestination) < 1)
                        {
                            if (_cloudList.Contains(cloud))
                            {
                                _cloudList.Remove(cloud);
                            }
                            game.RemoveObject(cloud);
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Pray I don't try to write to list while you're enumerating it.
            }
            

            try
            {
                while (_cloudList.Count() < _cloudCount)
                {
                    var cloud = GenerateCloud(game, _basePosition, false);
                    _cloudList.Add(cloud);
                    // Clouds added while hidden are tracked in the list but not added to the game.
                    if (_showClouds)
                    {
                        game.GameObjects.Add(cloud);
                    }
                }
            }
            catch (Exception)
            {
                //Pray I don't try to write to list while you're enumerating it.
            }
        }

        /// <summary>
        /// Places a cloud at the Y of the position, using the current cloud depth and 0.65 opacity.
        /// initialLoad is true for clouds made at scene start and false for refills.
        /// </summary>
        private static CloudObject GenerateCloud(TelleraMainGame game, Vector2 position, bool initialLoad)
        {
            var cloud = new CloudObject(game, position.Y, initialLoad)
            {
                Pulse = true,
                LayerDepth = _cloudLayerDepth
            };
            cloud.SetOpacity(0.65f);
            return cloud;
        }

        private static void SetNumberOfClouds()
        {
            // Random count between 2 and 4, with 4 passed as the upper bound to RandomNext.
            _cloudCount = RandomNumberCalculator.RandomNext(2, 4);
        }

        /// <summary>
        /// Picks a count first if none has been set, then makes that many starting clouds.
        /// </summary>
        private static List<CloudObject> GenerateClouds(TelleraMainGame game, Vector2 position)
        {
            if (_cloudCount == 0)
            {
                SetNumberOfClouds();
            }
            var clouds = new List<CloudObject>();
            for (var i = 0; i < _cloudCount; i++)
            {
                var cloud = GenerateCloud(game, position, true);
                clouds.Add(cloud);
            }
            return clouds;
        }

        /// <summary>
        /// If the active list was already the battle set, the Clear empties it and a fresh battle
        /// set is generated. Switching from the Tellera set empties that set instead and reuses the
        /// cached battle clouds.
        /// </summary>
        private static void ShowCloudsBattle(TelleraMainGame game, Vector2 position)
        {
            _cloudList.Clear();
            if (!CloudsBattle.Any())
            {
                CloudsBattle = GenerateClouds(game, position);
            }
            _cloudList = CloudsBattle;
            ShowClouds(game);
        }

        private static void ShowCloudsTellera(TelleraMainGame game, Vector2 position)
        {
            _cloudList.Clear();
            if (!CloudsTellera.Any())
            {
                CloudsTellera = GenerateClouds(game, position);
            }
            _cloudList = CloudsTellera;
            ShowClouds(game);
        }

        /// <summary>
        /// Adds every active cloud to the game and sets the show flag so that refills are added
        /// too.
        /// </summary>
        private static void ShowClouds(TelleraMainGame game)
        {
            foreach (var cloud in _cloudList)
            {
                game.GameObjects.Add(cloud);
            }
            _showClouds = true;
        }

        /// <summary>
        /// Takes clouds out of the game but keeps them in the list, and stops refills from being
        /// added to the game. UpdateClouds keeps moving the listed clouds.
        /// </summary>
        private static void RemoveClouds(TelleraMainGame game)
        {
            _showClouds = false;
            foreach (var cloud in _cloudList)
            {
                if (game.GameObjects.Contains(cloud))
                {
                    game.GameObjects.Remove(cloud);
                }
            }
        }

        /// <summary>
        /// The check on the cached list means the three tentacles are built only once. All three
        /// start at the bottom-left corner. The second is 0.01 deeper at 80% scale. The third is
        /// 0.02 deeper, with its own starting angle and an origin at the bottom, two thirds across
        /// its width.
        /// </summary>
        private static void GenerateTentacles(TelleraMainGame game)
        {
            if (TentacleList.Any())
            {
                return;
            }
            //Set Up Background Objects
            var textureTentacle = game.Textures[TentacleKey];
            var position = new Vector2(0, ResolutionCalculator.ScreenSize.Height);

            var tentacle1 = new TentacleObject(game, position, textureTentacle) {LayerDepth = GameLayers.TentacleDepth};

            var tentacle2 = new TentacleObject(game, position, textureTentacle)
            {
                LayerDepth = tentacle1.LayerDepth + 0.01f
            };
            tentacle2.Scale *= 0.8f;

            var tentacle3 = new TentacleObject(game, position, textureTentacle)
            {
                LayerDepth = tentacle1.LayerDepth + 0.02f,
                InitialAngle = 1.727876f,
                Origin = new Vector2(textureTentacle.Width - (textureTentacle.Width/3), textureTentacle.Height)
            };

            TentacleList.Add(tentacle1);
            TentacleList.Add(tentacle2);
            TentacleList.Add(tentacle3);
        }

        /// <summary>
        /// The sky flag, cloud depth, base position and a new random cloud count are set first,
        /// because GenerateCloud reads _cloudLayerDepth and UpdateClouds reads _basePosition and
        /// _cloudCount. Battle clears the active cloud list first; Tellera also shows the
        /// foreground. Both then show the floor and the forest.
        /// </summary>
        private static void ShowHollowWoods(TelleraMainGame game, Vector2 floorPosition, float layerDepth,
            GameContext context)
        {
            ShowSky = true;
            _cloudLayerDepth = layerDepth + 0.001f;
            _basePosition = floorPosition;
            // Cached cloud sets keep their old size. UpdateClouds tops the active set up to this
            // new count but never removes clouds above it.
            SetNumberOfClouds();
            if (context == GameContext.Battle)
            {
                ClearClouds(game);
                ShowCloudsBattle(game, floorPosition);
            }
            else
            {
                ShowCloudsTellera(game, floorPosition);
                ShowForeground(game);
            }

            ShowFloor(game, floorPosition, layerDepth, context);
            ShowForest(game, floorPosition, layerDepth, context);
        }

        /// <summary>
        /// Adds the cached tentacles to the game objects on every call.
        /// </summary>
        public static void ShowTentacles(TelleraMainGame game)
        {
            GenerateTentacles(game);
            foreach (var tentacleObject in TentacleList)
            {
                game.GameObjects.Add(tentacleObject);
            }
        }

        public static void ClearBackgroundBattle()
        {
            BackgroundListBattle.Clear();
        }

        /// <summary>
        /// Shows a plain backdrop: sky off, clouds taken out of the game, tentacles shown.
        /// </summary>
        public static void ShowBasicBackground(TelleraMainGame game)
        {
            ShowSky = false;
            RemoveClouds(game);
            ShowTentacles(game);
        }

        /// <summary>
        /// Because UpdateClouds returns early on an empty list, no clouds are refilled until a Show
        /// method switches sets again.
        /// </summary>
        public static void ClearClouds(TelleraMainGame game)
        {
            _cloudList.Clear();
        }

        public static void ShowTelleraBackground(TelleraMainGame game)
        {
            // Puts the floor at the centre of the usable screen; the depth is 35 × 0.02 = 0.7.
            var positionAlteration = new Vector2(0, 0);
            var floorPosition = (ResolutionCalculator.UsefulScreenSize/2) - positionAlteration;
            const float layerDepth = 35*0.02f;
            ShowHollowWoods(game, floorPosition, layerDepth, GameContext.Tellera);
        }

        /// <summary>
        /// Battle callers supply their own floor position and depth.
        /// </summary>
        public static void ShowBattleBackground(TelleraMainGame game, Vector2 position, float layerDepth)
        {
            ShowHollowWoods(game, position, layerDepth, GameContext.Battle);
        }

        public override void Update(GameTime gameTime)
        {
            // TelleraMainGame.Invoke supplies the game instance, since the cloud helpers are
            // static.
            UpdateClouds(TelleraMainGame.Invoke);
            base.Update(gameTime);
        }

        /// <summary>
        /// Selects which caches and which column rules a scene uses.
        /// </summary>
        private enum GameContext
        {
            Tellera,
            Battle
        }

        private enum BackgroundSetting
        {
            HollowWoods
        }

        /// <summary>
        /// Sorts by horizontal scale, smallest first, and gives each sprite a depth stepping down
        /// by 0.001 from base − 0.002. With base 0.73 the smallest gets 0.728 and the next 0.727,
        /// so larger sprites get lower depth values. The passed list itself is not reordered.
        /// </summary>
        public static void OrderLayerDepth(IEnumerable<SpriteObject> list, float baseLayerDepth)
        {
            const float diff = 0.001f;
            var layerDepth = diff;
            baseLayerDepth = baseLayerDepth - diff;
            foreach (var spriteObject in list.OrderBy(o => o.Scale.X))
            {
                spriteObject.LayerDepth = baseLayerDepth - layerDepth;
                layerDepth += diff;
            }
        }
    }
}
