/*
 * Runs the XNA game loop and owns every subsystem, each built around one shared Data object that
 * they all receive. Main calls FirstInit before Run so that the graphics device manager, the saved
 * settings and the menu are ready. Update checks controls every frame and advances _Time in
 * seconds. It feeds elapsed time to Data and, on every tenth frame, updates the game state, but
 * only while no dialogue is queued and the game is not paused. Every thirtieth frame it refreshes
 * music and lucidity. Draw layers background, game world, dialogue, overlay, page and cursor
 * inside one begin/end pair.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        private Data _D;
        private Graphic _Graphic;
        private UI _UI;
        private Menu _Menu;
        private Storage _Storage;
        private Window _Window;
        private Audio _Audio;
        private Text _Text;

        /// <summary>
        /// Frame counter that Update uses to run work on every 10th or 30th frame.
        /// </summary>
        private int _Slow;
        private float _Time;
        private bool _Trial;
        
        private bool _FullScreen;
        private Point _Resolution;
        private GraphicsDeviceManager _GraphicManager;
        /// <summary>
        /// Also names the settings and map files, since Storage builds its file names from getName.
        /// </summary>
        private string _Name = "Loupe";
        private string _ShortName = "";
        private float _Zoom = 1.0f;
        private float _Scale = 1.0f;
        
        private Vector2 _MiniMapPos = new Vector2(675, 475);
        /// <summary>
        /// The on-screen region of the game view: origin (0,112) with extents 800 by 600.
        /// </summary>
        private Rectangle _Area = new Rectangle(0, 112, 800, 600);

        public Game()
        {
            Content.RootDirectory = "Content";
            init();
        }
        protected virtual void init()
        {
            // Data is created first because every later subsystem receives it in its constructor.
            _D = new Data(this);
            setUI(new UI(this, _D));
            setText(new Text(this, _D));
            setMenu(new Menu(this, _D));
            setStorage(new Storage(this, _D));
            setGraphic(new Graphic(this, _D));
            setWindow(new Window(this, _D));
            setAudio(new Audio(this, _D));
            setName("Loupe", "");
        }
        internal void reset()
        {
            _Text.reset();
        }
        internal Vector2 getMiniMapPos()
        {
            return _MiniMapPos;
        }
        protected void setName(string s, string s2)
        {
            _Name = s;
            Window.Title = _Name;
            // Prefixed with an underscore, so setName("Loupe", "") leaves _ShortName as "_".
            _ShortName = "_" + s2;
        }
        internal Menu getMenu()
        {
            return _Menu;
        }
        internal Storage getStorage()
        {
            return _Storage;
        }
        internal UI getUI()
        {
            return _UI;
        }
        internal float getScale()
        {
            return _Scale;
        }
        internal GraphicsDevice getGraphicDevice()
        {
            return GraphicsDevice;
        }
        internal float getTime()
        {
            return _Time;
        }
        internal Window getWindow()
        {
            return _Window;
        }
        internal Audio getAudio()
        {
            return _Audio;
        }
        internal Text getText()
        {
            return _Text;
        }
        internal Graphic getGraphic()
        {
            return _Graphic;
        }
        /// <summary>
        /// Accepts only zooms strictly between 0.01 and 3. When zooming out (ratio below 1) the
        /// window position is scaled before the window is reset; when zooming in, after. For 1.0 to
        /// 0.5 the ratio is 0.5 and the first branch runs.
        /// </summary>
        public void setZoom(float val)
        {
            if (val < 3 && val > 0.01f)
            {
                float ratio = val/getZoom();
                if (ratio < 1)
                    _Window.setZoomPos(ratio);

                _Zoom = val;
                _D.setCaseSize();
                _Window.reset();
                if (ratio > 1)
                    _Window.setZoomPos(ratio);
                _Window.movePos(new Point(0, 0));
            }
        }
        public float getZoom()
        {
            return _Zoom;
        }
        internal bool isTrial()
        {
            return _Trial;
        }
        internal bool isFullScreen()
        {
            return _FullScreen;
        }
        internal Point getResolution()
        {
            return _Resolution;
        }
        internal void setText(Text text)
        {
            _Text = text;
        }
        internal void setAudio(Audio audio)
        {
            _Audio = audio;
        }
        internal void setWindow(Window window)
        {
            _Window = window;
        }
        internal void setGraphic(Graphic graphic)
        {
            _Graphic = graphic;
        }
        internal void setStorage(Storage storage)
        {
            _Storage = storage;
        }
        internal void setMenu(Menu menu)
        {
            _Menu = menu;
        }
        internal void setUI(UI ui)
        {
            _UI = ui;
        }
        internal void setData(Data data)
        {
            _D = data;
        }
        internal virtual void FirstInit()
        {
            // The manager must exist before Storage.load applies a saved resolution or full-screen
            // setting.
            _GraphicManager = new GraphicsDeviceManager(this);
            bool load = _Storage.load(0);
            // Without a settings file, a resolution is picked from the display modes.
            if (!load)
                changeResolution(true);

            getMenu().init();
            setFullScreen(true);

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            _Graphic.Load(Content);
            _Audio.load(Content);

        }
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            _UI.checkControl();
            _Slow++;
            // The time is advanced in seconds.
            _Time += (float)gameTime.ElapsedGameTime.TotalMilliseconds/1000.0f;
            // Game-state time and updates pause while a dialogue is queued or the menu is paused;
            // window and audio still update.
            if (_Text.noDialogue() && !getMenu().inPause())
            {
                _D.addOldTime((float)gameTime.ElapsedGameTime.TotalMilliseconds);
                if (_Slow % 10 == 0)
                    _D.update();
            }

           _Window.update();
           if (_Slow % 30 == 0)
           {
               _Audio.updateSlow();
               _D.updateLucidity();
           }
            base.Update(gameTime);
        }
        protected override void Draw(GameTime gameTime)
        {
            _Graphic.begin();
            _Graphic.drawBack();
            // The game world and dialogue are drawn only outside the menu; the page and cursor are
            // drawn over them in every case.
            if (!getMenu().inMenu())
            {
                _Graphic.drawGame();
                _Graphic.drawDialog();
            }
            _Graphic.drawBack2();
            _Graphic.drawPage();
            _Graphic.drawCursor();
            _Graphic.end();
            base.Draw(gameTime);
        }
        protected int getSlow()
        {
            return _Slow;
        }
        internal void setLangage(int val)
        {
            if (val != -1)
                _Menu.reset();
        }
        internal void changeFullScreen()
        {
            _FullScreen = !_FullScreen;
            _GraphicManager.IsFullScreen = _FullScreen;
            _GraphicManager.ApplyChanges();
        }
        
        /// <summary>
        /// Only display modes with an aspect ratio between 1.3 and 1.35 (4:3 is about 1.333) and a
        /// width above the current one qualify. With init true the last qualifying mode wins;
        /// otherwise the first. If none qualifies, 640 by 480 is used.
        /// </summary>
        internal void changeResolution(bool init)
        {
            bool passe = false;
            foreach (DisplayMode d in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                if (d.AspectRatio > 1.3f && d.AspectRatio < 1.35f && d.Width > _Resolution.X && d.Width > _Resolution.Y)
                {
                    if (!passe || init)
                    {
                        passe = true;
                        _Resolution = new Point(d.Width, d.Height);

                    }
                }
            }
            if (!passe)
            {
                _Resolution = new Point(640, 480);
            }
            setResolution(_Resolution);
        }
        internal void resetTime()
        {
            _Time = 0.0f;
        }
        internal void setFullScreen(bool fullScreen)
        {
            _FullScreen = fullScreen;
            _GraphicManager.IsFullScreen = fullScreen;
            _GraphicManager.ApplyChanges();
        }
        internal void setResolution(Point res)
        {
            _Resolution = res;
            _GraphicManager.PreferredBackBufferWidth = _Resolution.X;
            _GraphicManager.PreferredBackBufferHeight = _Resolution.Y;
            _GraphicManager.ApplyChanges();
            _GraphicManager.GraphicsDevice.Viewport = new Viewport(0, 0, _Resolution.X, _Resolution.Y);
            // All drawing scales from an 800-pixel-wide layout: a width of 1024 gives 1.28.
            _Scale = _Resolution.X / 800.0f;
        }
        public Rectangle getGameArea()
        {
            return _Area;
        }

        /// <summary>
        /// X is compared with _Area.Width and Y with _Area.Height directly, so with the area at
        /// (0,112) and extents 800 by 600, point (400,300) passes and (400,650) fails.
        /// </summary>
        internal bool inGameArea(Point pos)
        {
            if (pos.X < _Area.X)
                return false;
            if (pos.Y < _Area.Y)
                return false;
            if (pos.X > _Area.Width)
                return false;
            if (pos.Y > _Area.Height)
                return false;
            return true;
        }
        internal string getName()
        {
            return _Name;
        }
        internal string getShortName()
        {
            return _ShortName;
        }
    }
}
