using Tellera.GameFramework;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.GameFramework.FrameworkManagers;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraManagers;
using Tellera.TelleraCore.TelleraModes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tellera.TelleraCore
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class TelleraMainGame : GameHost
    {
        /// <summary>
        /// Set in the constructor so other code can reach the single running game instance.
        /// </summary>
        public static TelleraMainGame Invoke;

        public DataManager Data { get; private set; }
        public RenderTarget2D RenderTarget;

        /// <summary>
        /// The XNA Master Spritebatch for drawing to screen.
        /// </summary>
        public SpriteBatch Sprites;

        //MANAGERS
        public BackgroundManager Background;
        private const string LoadingScreenKey = "Textures/UI/LoadingScreen";
        private const string GameFontKey = "BelisaTellera-48";

        
        /// <summary>
        /// Minimum time in milliseconds the splash stays up before the fade-out starts.
        /// </summary>
        private int _fadeDelay = 3000;
        private bool _loading;
        private LoadStatuses _loadStatus;

        private float _alphaValue;
        /// <summary>
        /// At one step per update, alpha goes from 0 to 1 in about 20 updates.
        /// </summary>
        private const float FadeIncrement = 0.05f;

        public static Texture2D LoadingScreen;

        public ContentManager CreatureContentManager;

        public TelleraMainGame()
        {
            //Setup the media resource location
            Content.RootDirectory = "Content";
            // Separate content manager so creature assets can be unloaded apart from the main
            // content.
            CreatureContentManager = new ContentManager(Content.ServiceProvider, Content.RootDirectory);

            var graphics = new GraphicsDeviceManager(this)
            {
                IsFullScreen = true,
                PreferredBackBufferWidth = 480,
                PreferredBackBufferHeight = 800,
                SupportedOrientations = DisplayOrientation.Portrait
            };

            // The game draws to a fixed 480x800 portrait virtual resolution that is scaled to the
            // real screen.
            ResolutionCalculator.Init(ref graphics);
            ResolutionCalculator.SetVirtualResolution(480, 800);
            Invoke = this;
        }

        private void LoadGameModes()
        {
            AddGameModeHandler(new ModeTellera(this));
            AddGameModeHandler(new ModeExplore(this));
            AddGameModeHandler(new ModeBattle(this));
            AddGameModeHandler(new ModeBag(this));
            AddGameModeHandler(new ModeCreatureInfo(this));
            AddGameModeHandler(new ModeCreatureAbilities(this));
            AddGameModeHandler(new ModeCreatureEvolve(this));
            AddGameModeHandler(new ModeUserInfo(this));
            AddGameModeHandler(new ModeUserBadges(this));
            AddGameModeHandler(new ModeUserLibrary(this));
            AddGameModeHandler(new ModeShop(this));
            AddGameModeHandler(new ModeSettings(this));
        }

        /// <summary>
        /// Draws a white overlay whose opacity rises with _alphaValue over the loading image,
        /// fading the splash to white.
        /// </summary>
        void DrawSplashScreen()
        {
            GraphicsDevice.Clear(Color.White);
            // Create a new texture.
            var texture = new Texture2D(GraphicsDevice, 1, 1);

            // Define a color with an opacity
            Color[] data = { Color.White };

            // Set the texture data to our data
            texture.SetData(data);

            // Create a background sprite
            Sprites.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, null, null, null, null, ResolutionCalculator.GetTransformationMatrix());
            // Layer 0 under BackToFront sorts this overlay on top of the logo drawn at layer 1.
            Sprites.Draw(texture, GraphicsDevice.Viewport.Bounds, GraphicsDevice.Viewport.Bounds, Color.White*_alphaValue, 0,
                                        Vector2.Zero, SpriteEffects.None, 0);
            Sprites.Draw(LoadingScreen, ResolutionCalculator.ScreenCentre, new Rectangle(0, 0, LoadingScreen.Width, LoadingScreen.Height), Color.White, 0f, TextureCalculator.GetOrigin(LoadingScreen, TextureCalculator.Origin.Centre), Vector2.One, SpriteEffects.None, 1f);
            Sprites.End();
            texture.Dispose();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize runs LoadContent, so the status becomes Loading there and is only
            // set to Loaded at the end of this method.
            base.Initialize();
            Sprites = new SpriteBatch(GraphicsDevice);
            ResolutionCalculator.SetResolution(GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height, true);
            LoadingScreen = Content.Load<Texture2D>(LoadingScreenKey);
            // Drawn and presented by hand because the normal Draw loop has not started yet during
            // initialisation.
            DrawSplashScreen();
            GraphicsDevice.Present();
            // Depends on the fonts already loaded by ContentLoader in LoadContent.
            GameFont = Fonts[GameFontKey];
            SoundEffect.MasterVolume = GameSettings.GetValue("SoundEffectsVolume", 1f);
            //Load the game action manager
            GameAction = new GameActionManager(this);
            Components.Add(GameAction);

            Data = new DataManager(this);
            Components.Add(Data);

            //create background manager instance
            Background = new BackgroundManager(this);
            Components.Add(Background);

            // Modes are registered after the managers they may use are created and added as
            // components.
            LoadGameModes();

            _loadStatus = LoadStatuses.Loaded;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Turns on the splash; Update only begins the fade once Initialize has marked loading
            // finished.
            _loading = true;
            _loadStatus = LoadStatuses.Loading;

            ContentLoader.LoadTelleraTextures(this);
            ContentLoader.LoadSounds(this);
            ContentLoader.LoadFonts(this);
            ContentLoader.LoadEffects(this);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Content.Unload();
            CreatureContentManager.Unload();

            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (_loading)
            {
                // Counts down the splash delay every frame, even while content is still loading.
                _fadeDelay -= gameTime.ElapsedGameTime.Milliseconds;

                // The fade waits for both the delay to run out and loading to be finished.
                if (_fadeDelay <= 0 && _loadStatus == LoadStatuses.Loaded)
                {
                    _alphaValue += FadeIncrement;
                    if (_alphaValue >= 1)
                    {
                        _loading = false;
                        // When the overlay is fully opaque the splash ends and play starts in
                        // ModeTellera.
                        SetGameMode<ModeTellera>();
                    }
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Called when the game determines it is time to draw a frame.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            if (_loading)
            {
                DrawSplashScreen();
            }
            base.Draw(gameTime);
        }

        private enum LoadStatuses
        {
            ReadyToLoad,
            Loading,
            Loaded
        }
    }

}
