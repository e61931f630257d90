/*
 * Draws every screen of the game with one XNA SpriteBatch: it loads the textures and font once,
 * then renders the map, dialog box, gauge bar, journal, menu pages and cursor from state read off
 * the game object and the data object. Each texture draw uses one shared source rectangle held in
 * a field, so callers pick a frame with a setRectangle overload and every later draw reuses it
 * until it is set again. All positions and scales are in a base layout and are multiplied by the
 * game's scale at the last step. Load must run first, and draws must sit between begin and end.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    /// <summary>
    /// Base renderer whose virtual members (Load, drawGame, drawMap, drawGround, drawBack,
    /// drawPage, getPlayerColor) can be overridden; the protected texture fields are shared with
    /// such subclasses.
    /// </summary>
    class Graphic
    {
        /// <summary>
        /// Game object, queried each frame for scale, zoom, menu, text, audio, window and UI
        /// cursor.
        /// </summary>
        protected Game _G;
        /// <summary>
        /// World state: map, cursor case, track progress, found and resolved entries, lucidity.
        /// </summary>
        protected Data _D;
        /// <summary>
        /// Created lazily by the first begin call, so it is null until then.
        /// </summary>
        SpriteBatch _Batch;
        SpriteFont _Font;
        /// <summary>
        /// Source rectangle that every texture draw uses; it holds whatever the last setRectangle
        /// call stored.
        /// </summary>
        Rectangle _Rect;

        protected Texture2D[] _Back;
        protected Texture2D[] _HUD;
        protected Texture2D[] _Ground;
        protected Texture2D[] _Deco;
        protected Texture2D[] _Head;
        protected Texture2D _Icon;
        protected Texture2D _Inter;
        protected Texture2D _Shadow;
        protected Texture2D _Pixel;
        protected Texture2D _Cursor;
        protected Texture2D[] _Loupe;
        protected Texture2D _Border;
        /// <summary>
        /// Cache of generated border outlines keyed by shade 0..255, so each shade is built at most
        /// once.
        /// </summary>
        protected Dictionary<int, Texture2D> _Borders = new Dictionary<int, Texture2D>();
        protected Texture2D _Pause;
        protected Texture2D _Top;
        protected Texture2D _Blue;
        protected Texture2D _Book;
        protected Texture2D _Dome;
        protected Texture2D _Large;
        protected Texture2D _Large2;
        protected Texture2D _Volume;
        protected Texture2D _Barre;
        protected Texture2D _Journal;
        protected Texture2D _Help;
        protected Texture2D[] _Track;
        public Texture2D[] _Picture;
        public Texture2D[] _Jauge;
        /// <summary>
        /// Next free slot in _Picture; addPicture raises it by one per call.
        /// </summary>
        int _PictureNb;
        protected Texture2D[] _Dialog;

        /// <summary>
        /// Count of ground tiles loaded as Ground0, Ground1 and so on; map ground indices must stay
        /// below it.
        /// </summary>
        int _GroundNb = 2;
        /// <summary>
        /// Count of decoration sprites; map deco indices, the selected deco and lost NPC indices
        /// all index this array.
        /// </summary>
        int _DecoNb = 81;
        /// <summary>
        /// True until begin first runs and creates the SpriteBatch.
        /// </summary>
        bool _First = true;

        /// <summary>
        /// Allocates only the back, button and picture arrays; the other arrays are created in
        /// Load.
        /// </summary>
        public Graphic(Game G, Data D)
        {
            _G = G;
            _D = D;
            // Three slots, filled by Load with the back, title and demo images.
            _Back = new Texture2D[3];
            // One slot per button kind; drawButtons indexes it by the menu's button kind, so kinds
            // must be 0..4.
            _HUD = new Texture2D[5];
            _Picture = new Texture2D[10];
        }

        /// <summary>
        /// Loads every texture and the font through the content manager; it must run before any
        /// draw method, since they all index these arrays without checks.
        /// </summary>
        public virtual void Load(ContentManager content)
        {
            // BACK
            _Back[0] = content.Load<Texture2D>("HUD/back/Back");
            _Back[1] = content.Load<Texture2D>("HUD/back/Title");
            _Back[2] = content.Load<Texture2D>("HUD/back/Demo");
            _HUD[0] = content.Load<Texture2D>("HUD/4x1");
            _HUD[1] = content.Load<Texture2D>("HUD/2x1");
            _HUD[2] = content.Load<Texture2D>("HUD/1x1");
            _HUD[3] = content.Load<Texture2D>("HUD/1x2");
            _HUD[4] = content.Load<Texture2D>("HUD/1x4");

            _Cursor = content.Load<Texture2D>("HUD/cursor");
            _Shadow = content.Load<Texture2D>("HUD/shadow");
            _Font = content.Load<SpriteFont>("font");

            _Head = new Texture2D[2];
            // Portrait sheets; each holds a 10 by 10 grid of faces chosen in drawDialog and
            // drawJauge.
            for (int i = 0; i < 2; i++)
                _Head[i] = content.Load<Texture2D>("other/Head" + i);

            // GROUND
            _Ground = new Texture2D[_GroundNb];
            for (int i = 0; i < _GroundNb; i++)
                _Ground[i] = content.Load<Texture2D>("Ground/Ground" + i);

            // DECO
            _Deco = new Texture2D[_DecoNb];
            for (int i = 0; i < _DecoNb; i++)
                _Deco[i] = content.Load<Texture2D>("Ground/Deco" + i);

            _Icon = content.Load<Texture2D>("HUD/Icon");
            _Inter = content.Load<Texture2D>("HUD/inter");
            _Pixel = content.Load<Texture2D>("HUD/pixel");

            _Loupe = new Texture2D[3];
            for (int i = 0; i < 3; i++)
                _Loupe[i] = content.Load<Texture2D>("HUD/loupe" + i);

            _Jauge = new Texture2D[2];
            for (int i = 0; i < 2; i++)
                _Jauge[i] = content.Load<Texture2D>("HUD/Jauge" + i);

            _Track = new Texture2D[10];
            // Ten path marker images: indices 0..6 show the fading animation in drawGround, index
            // 9 marks steps ahead or at full strength.
            for (int i = 0; i < 10; i++)
                _Track[i] = content.Load<Texture2D>("Ground/indice" + i);

            _Dialog = new Texture2D[2];
            for (int i = 0; i < 2; i++)
                _Dialog[i] = content.Load<Texture2D>("HUD/dialog" + i);

            _Pause = content.Load<Texture2D>("HUD/pause");
            _Top = content.Load<Texture2D>("HUD/top");
            _Blue = content.Load<Texture2D>("HUD/blue");
            _Book = content.Load<Texture2D>("HUD/book");
            _Dome = content.Load<Texture2D>("HUD/dome");
            _Large = content.Load<Texture2D>("HUD/Large");
            _Large2 = content.Load<Texture2D>("HUD/Large2");
            _Volume = content.Load<Texture2D>("HUD/volume");
            _Barre = content.Load<Texture2D>("HUD/barre");
            _Journal = content.Load<Texture2D>("HUD/journal");
            _Help = content.Load<Texture2D>("HUD/back/Help");
        }

        /// <summary>
        /// Appends a texture to _Picture in call order; the array has ten slots, so at most ten
        /// calls fit.
        /// </summary>
        protected void addPicture(ContentManager content, string s)
        {
            _Picture[_PictureNb] = content.Load<Texture2D>(s);
            _PictureNb++;
        }

        /// <summary>
        /// Sets a source rectangle of X by Y pixels from the top left; the image argument is not
        /// read, so this crops any texture to that size, as the gauge fill does.
        /// </summary>
        public void setRectangle(Texture2D image, int X, int Y)
        {
            _Rect = new Rectangle(0, 0, X, Y);
        }

        public void setRectangle(Texture2D image)
        {
            // Uses the whole image as the source rectangle.
            _Rect = new Rectangle(0, 0, image.Width, image.Height);
        }

        /// <summary>
        /// Picks cell (x, y) of a sheet split into maxX columns and maxY rows; integer division
        /// drops any remainder. For a 640 by 200 image with maxX 10 and maxY 2, a cell is 64 by
        /// 100, so x = 3, y = 1 gives the rectangle at (192, 100).
        /// </summary>
        public void setRectangle(Texture2D image, int x, int y, int maxX, int maxY)
        {
            int sizeX = image.Width / maxX;
            int sizeY = image.Height / maxY;
            _Rect = new Rectangle(x * sizeX, y * sizeY,
                                  sizeX, sizeY);
        }

        /// <summary>
        /// Draws at full size and white tint with the current _Rect.
        /// </summary>
        internal void draw(Texture2D image, Vector2 pos)
        {
            doDraw(image, pos, _Rect, Color.White, 0, Vector2.Zero, 1);
        }

        internal void draw(Texture2D image, Vector2 pos, Color c, float scale)
        {
            doDraw(image, pos, _Rect, c, 0, Vector2.Zero, scale);
        }

        /// <summary>
        /// Draws text in black at base scale.
        /// </summary>
        public void draw(string s, Vector2 pos)
        {
            doDraw(s, pos, Color.Black, 1);
        }

        public void draw(string s, Vector2 pos, Color c, float scale)
        {
            doDraw(s, pos, c, scale);
        }

        /// <summary>
        /// Converts base-layout coordinates to screen coordinates: with a game scale of 1.5, a
        /// position of (100, 50) lands at (150, 75), and the sprite scale is multiplied by the same
        /// factor.
        /// </summary>
        private void doDraw(Texture2D image, Vector2 pos, Rectangle rect, Color c, float rot, Vector2 origin, float scale)
        {
            pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
            _Batch.Draw(image, pos, rect, c, rot, origin, scale * _G.getScale(), SpriteEffects.None, 0);
        }

        private void doDraw(string s, Vector2 pos, Color c, float scale)
        {
            pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
            // Text gets an extra factor of 0.5, so a caller's scale of 1 draws the font at half
            // its native size times the game scale.
            _Batch.DrawString(_Font, s, pos, c, 0, Vector2.Zero, scale * _G.getScale() * 0.5f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Players 24 and 25 are fixed white and dark gray; for others, player / 6 picks a
        /// brightness pair and player % 6 picks which channels get the high value. Player 8 gives
        /// kind 1 and slot 2, so low 96 and high 192 make Color(192, 96, 96). Player 0 gives
        /// Color(32, 32, 255).
        /// </summary>
        public virtual Color getPlayerColor(int player)
        {
            if (player == 24) return Color.White;
            if (player == 25) return new Color(48, 48, 48);

            // Values of 26 and up give kind 4 or more, which matches no branch and keeps the 0/255
            // defaults.
            int kind = player / 6;
            int colorLow = 0;
            int colorHigh = 255;
            if (kind == 0) { colorLow = 32; colorHigh = 255; }
            if (kind == 1) { colorLow = 96; colorHigh = 192; }
            if (kind == 2) { colorLow = 0; colorHigh = 96; }
            if (kind == 3) { colorLow = 160; colorHigh = 255; }

            if ((player % 6) == 0) return new Color(colorLow, colorLow, colorHigh);
            if ((player % 6) == 1) return new Color(colorLow, colorHigh, colorLow);
            if ((player % 6) == 2) return new Color(colorHigh, colorLow, colorLow);
            if ((player % 6) == 3) return new Color(colorLow, colorHigh, colorHigh);
            if ((player % 6) == 4) return new Color(colorHigh, colorLow, colorHigh);
            if ((player % 6) == 5) return new Color(colorHigh, colorHigh, colorLow);

            // Only reached when player % 6 is negative, that is for negative players.
            return Color.LightGreen;
        }

        /// <summary>
        /// The SpriteBatch needs the graphics device from the game, so it is created on the first
        /// call rather than in the constructor; each begin must be paired with end.
        /// </summary>
        internal void begin()
        {
            if (_First)
            {
                _First = false;
                _Batch = new SpriteBatch(_G.getGraphicDevice());
            }
            _Batch.Begin();
        }

        internal void end()
        {
            _Batch.End();
        }

        /// <summary>
        /// -1 maps to gray, 0 to crimson and every other value to blue.
        /// </summary>
        internal Color getTreatyColor(int treaty)
        {
            if (treaty == -1) return Color.Gray;
            if (treaty == 0) return Color.Crimson;
            return Color.Blue;
        }

        /// <summary>
        /// Map first, then the full-screen shadow overlay on top.
        /// </summary>
        internal virtual void drawGame()
        {
            drawMap();

            setRectangle(_Shadow);
            draw(_Shadow, new Vector2(0, 0));
        }

        /// <summary>
        /// Draws the current message's box, six text lines, the speaker portrait and name, and a
        /// blinking prompt; it draws nothing when the text's current message is -1.
        /// </summary>
        public void drawDialog()
        {
            string s;
            Vector2 pos = new Vector2(25, 450);
            if (_G.getText().getActual() != -1)
            {
                Color c = Color.White;
                int mess = _G.getText().getActual();
                int person = _G.getText().getSpeaker(mess);
                // Messages 95 to 97 tint the box reddish, 98 and 99 bluish; all others stay white.
                if (mess == 95 || mess == 96 || mess == 97) c = new Color(255, 128, 128);
                if (mess == 98 || mess == 99) c = new Color(128, 128, 255);

                // The source rectangle comes from _Dialog[0] and is also used when _Dialog[1] is
                // drawn.
                setRectangle(_Dialog[0]);
                // Speaker 0 uses the first box style, every other speaker, including -1, the
                // second.
                if (person == 0) draw(_Dialog[0], pos, c, 0.625f);
                else draw(_Dialog[1], pos, c, 0.625f);

                // Text
                for (int i = 0; i < 6; i++)
                {
                    s = _G.getText().getDialog(mess, i);
                    draw(s, new Vector2(150, pos.Y + 15 * i + 10), Color.Black, 0.5f);
                }

                if (person != -1)
                {
                    // The speaker id packs a sheet index in its hundreds and a face cell below:
                    // 123 gives sheet 1, cell 23, so column 3, row 2, and the name is text 38 + 23
                    // + 100 = 161.
                    int k = person / 100;
                    person -= k * 100;
                    setRectangle(_Head[k], person % 10, person / 10, 10, 10);
                    s = _G.getText().getText(38 + person + k * 100);
                    // Speaker 0 sits on the left of the box, all others on the right.
                    if (person == 0)
                    {
                        draw(_Head[k], new Vector2(40, pos.Y + 15), Color.White, 0.8f);
                        draw(s, new Vector2(40, pos.Y + 100), Color.Black, 0.5f);
                    }
                    else
                    {
                        draw(_Head[k], new Vector2(675, pos.Y + 15), Color.White, 0.8f);
                        draw(s, new Vector2(665, pos.Y + 100), Color.Black, 0.5f);
                    }
                }

                // Continue
                if ((int)_G.getTime() % 2 == 0) setRectangle(_Icon, 5, 5, 8, 8);
                else setRectangle(_Icon, 6, 5, 8, 8);
                // The frame alternates between cells (5, 5) and (6, 5) of the icon sheet with each
                // whole unit of game time, which makes the prompt blink.
                draw(_Icon, new Vector2(375, pos.Y + 95), Color.White, 1);
            }
        }

        /// <summary>
        /// Draws the visible part of the map, then the magnifier at the mouse cursor.
        /// </summary>
        internal virtual void drawMap()
        {
            Vector2 caseSize = _D.getCaseSize();

            Rectangle gameArea = _G.getGameArea();
            Point startCase = _G.getWindow().getStartCase();
            Point endCase = _G.getWindow().getEndCase();
            Vector2 start = _G.getWindow().getStart();

            Vector2 caseGlobal;
            Point p;

            // Background
            setRectangle(_Ground[0]);
            // Loops over the visible case range, start inclusive and end exclusive, and skips
            // cases outside the map border.
            for (int i = startCase.Y; i < endCase.Y; i++)
                for (int j = startCase.X; j < endCase.X; j++)
                {
                    p = new Point(j, i);
                    if (_D.getMap().inBorder(p))
                    {
                        // Screen position is the game area origin plus the case's world position
                        // minus the scroll offset, raised by two thirds of the case width so tall
                        // tiles overlap the row above.
                        caseGlobal = new Vector2(gameArea.X + j * caseSize.X - start.X,
                                                 gameArea.Y + i * caseSize.Y - start.Y - caseSize.X * 2 / 3);
                        drawGround(caseGlobal, p);
                    }
                }

            // Loupe
            setRectangle(_Loupe[0]);
            // The cursor is already in world pixels, so it is not multiplied by the case size; the
            // extra offsets below move the magnifier's tip onto the cursor.
            caseGlobal = new Vector2(gameArea.X + _D.getCursor().X - start.X,
                                     gameArea.Y + _D.getCursor().Y - start.Y - caseSize.X * 2 / 3);
            caseGlobal.X -= caseSize.X * 5 / 7;
            caseGlobal.Y -= caseSize.X * 21 / 7;
            // Magnifier frame 0 when no track step is active (Y below 1), 1 when the cursor case
            // has no path entry for that step, 2 when it has one.
            int kind = 0;
            int i2 = _D.getTrackPos().Y;
            if (_D.getTrackPos().Y >= 1)
            {
                if (_D.getAI().getPath(i2, _D.getCursorCase()) == -1) kind = 1; else kind = 2;
            }
            draw(_Loupe[kind], caseGlobal, Color.White, _G.getZoom());
        }

        /// <summary>
        /// Layers one case in order: ground, decoration, cursor outline, previous case outline,
        /// track markers, then any resolved lost NPC standing on it.
        /// </summary>
        protected virtual void drawGround(Vector2 screenPos, Point pos)
        {
            Map map = _D.getMap();

            int img = map.getGround(pos);
            draw(_Ground[img], screenPos, Color.White, _G.getZoom());
            int img2 = map.getDeco(pos);
            if (img2 != -1) draw(_Deco[img2], screenPos, Color.White, _G.getZoom());
            if (_D.getCursorCase() == pos)
            {
                // The case under the cursor gets a fully opaque outline.
                setTransparence(255);
                draw(_Border, screenPos, Color.White, _G.getZoom());
            }
            // The previously hovered case gets an outline that fades with the data's old time;
            // cases on the outer ring of the map are skipped.
            if (_D.getOldCase() == pos && pos.X != 0 && pos.X != _D.getMap().getSize().X - 1 && pos.Y != 0 && pos.Y != _D.getMap().getSize().Y - 1)
            {
                int val = getTransparence();
                setTransparence(val);
                draw(_Border, screenPos, Color.White, _G.getZoom());
            }

            // In game kind 0 the track is shown step by step; in any other kind only path 0 is
            // drawn, with the plain marker.
            if (_D.getGameKind() == 0)
            {
                int trackPos = _D.getTrackPos().Y;
                if (trackPos > 0)
                {
                    AI track = _D.getAI();
                    int nb = track.getPath(trackPos, pos);
                    // The animation advances one state every 300 units of old time and stops after
                    // state 6.
                    int state = (int)(_D.getOldTime() / 300f);
                    int stateMax = 7;
                    if (state < stateMax && nb != -1)
                    {
                        // Cases of the newest path reveal in a wave: with old path 2 and state 3,
                        // cases with nb below 6 get marker nb - 2 + 3 (nb 4 gives marker 5) and
                        // the rest get marker 9. Because nb stays under old path + 7 - state, the
                        // marker index never exceeds 6.
                        if (nb < _D.getOldPath() + stateMax - state)
                        {
                            int opac = nb - _D.getOldPath() + state;
                            if (opac < 0) opac = 0;
                            draw(_Track[opac], screenPos, Color.White, _G.getZoom());
                        }
                        else draw(_Track[9], screenPos, Color.White, _G.getZoom());
                    }
                    // The next step's path is always drawn with marker 9, and every earlier step
                    // (1 up to trackPos - 1) with marker 0.
                    nb = track.getPath(trackPos + 1, pos);
                    if (nb != -1) draw(_Track[9], screenPos, Color.White, _G.getZoom());
                    for (int i = 1; i < trackPos; i++)
                    {
                        nb = track.getPath(i, pos);
                        if (nb != -1) draw(_Track[0], screenPos, Color.White, _G.getZoom());
                    }
                }
            }
            else
            {
                AI track = _D.getAI();
                int nb = track.getPath(0, pos);
                if (nb != -1) draw(_Track[0], screenPos, Color.White, _G.getZoom());
            }

            // Scans 100 entries; each resolved one draws its NPC decoration here if its position
            // matches this case.
            for (int i = 0; i < 100; i++)
            {
                if (_D.isResolved(i))
                {
                    Point lostPos = _D.getLostPos(i);
                    int lostNPC = _D.getLostNPC(i);
                    if (pos == lostPos)
                        draw(_Deco[lostNPC], screenPos, Color.White, _G.getZoom());
                }
            }
        }

        /// <summary>
        /// Starts at 200 and drops by one for every 2 units of old time, e.g. 100 gives 150; from
        /// 400 on it is 0 or below and the shade clamps to 0.
        /// </summary>
        private int getTransparence()
        {
            return (int)(200 - _D.getOldTime() / 2);
        }

        private void setTransparence(int val)
        {
            // One texture per shade, made once; Color clamps the shade to 0..255 anyway.
            val = MathHelper.Clamp(val, 0, 255);
            if (_Borders.TryGetValue(val, out _Border))
                return;
            // Builds a 68 by 108 transparent texture with an outline in the shade's gray and
            // alpha; x = 1 and x = 67 form the sides, y = 41 and y = 106 the top and bottom, all
            // between rows 41 and 106.
            _Border = new Texture2D(_G.getGraphicDevice(), 68, 108);
            Color[] data = new Color[68 * 108];
            for (int x = 0; x < 68; x++)
            {
                for (int y = 0; y < 108; y++)
                {
                    if (x == 1 && y >= 41 && y < 106)
                        data[x + y * 68] = new Color(val, val, val, val);
                    else if (x == 67 && y >= 41 && y < 106)
                        data[x + y * 68] = new Color(val, val, val, val);
                    else if (y == 41 && x >= 1 && x < 106)
                        data[x + y * 68] = new Color(val, val, val, val);
                    else if (y == 106 && x >= 1 && x < 106)
                        data[x + y * 68] = new Color(val, val, val, val);
                    else
                        data[x + y * 68] = new Color(0, 0, 0, 0);
                }
            }

            // The new texture stays in _Border for the caller's draw and is stored so the same
            // shade is reused next time.
            _Border.SetData(data);
            _Borders[val] = _Border;
        }

        /// <summary>
        /// Shows the mouse cursor only in the menu, in pause, or in game kind 1.
        /// </summary>
        internal void drawCursor()
        {
            if (_G.getMenu().inMenu() || _G.getMenu().inPause() || _D.getGameKind() == 1)
            {
                // Cursor
                Point p = _G.getUI().getCursor();
                // The cursor sheet has two stacked frames: the top one is drawn untinted, the
                // bottom one tinted with player 0's color.
                setRectangle(_Cursor, 0, 0, 1, 2);
                draw(_Cursor, new Vector2(p.X, p.Y));

                // Shadow
                setRectangle(_Cursor, 0, 1, 1, 2);
                int player = 0;
                draw(_Cursor, new Vector2(p.X, p.Y), getPlayerColor(player), 1);

                // Deco selected
                if (_D.getGameKind() == 1 && !_G.getMenu().inPause())
                {
                    int nb = _D.getSelect();
                    setRectangle(_Deco[nb]);
                    draw(_Deco[nb], new Vector2(p.X, p.Y), Color.Yellow, 0.5f);
                }
            }
        }

        internal int getDecoNb()
        {
            return _DecoNb;
        }

        /// <summary>
        /// Draws the overlay above the map: the gauge bar outside the menu, the pause box when
        /// paused outside the menu, the journal on page 12, and the cursor case as text.
        /// </summary>
        internal void drawBack2()
        {
            if (!_G.getMenu().inMenu())
                drawJauge();

            // Pause
            if (!_G.getMenu().inMenu() && _G.getMenu().inPause())
            {
                setRectangle(_Pause);
                draw(_Pause, new Vector2(330, 200), Color.White, 0.65f);
                setRectangle(_Blue);
                draw(_Blue, new Vector2(345, 215), Color.White, 0.65f);
                string s = _G.getText().getText(6);
                draw(s, new Vector2(360, 218), Color.White, 0.7f);
            }

            if (_G.getMenu().getPage() == 12)
                drawJournal();

            // Key case
            string s2 = "" + _D.getCursorCase();
            draw(s2, new Vector2(650, 50), Color.Black, 0.725f);
        }

        /// <summary>
        /// Buttons come first so page content draws over them; pages other than 1, 3 and 4 show
        /// buttons only.
        /// </summary>
        public virtual void drawPage()
        {
            // Buttons
            drawButtons();

            // Depend page
            int page = _G.getMenu().getPage();
            if (page == 1) drawPageMain();
            else if (page == 3) drawPageOptions();
            else if (page == 4) drawPageCredits();
        }

        /// <summary>
        /// Draws 96 journal entries in a 12 by 8 grid with 32 px spacing: entry 13 sits in column
        /// 1, row 1, at (102, 197).
        /// </summary>
        private void drawJournal()
        {
            // Box
            setRectangle(_Journal);
            draw(_Journal, new Vector2(0, 112), Color.White, 0.85f);

            int size = 32;
            Point origin = new Point(70, 165);
            float zoom = 0.35f;
            for (int i = 0; i < 96; i++)
            {
                // draw border
                setRectangle(_Icon, 0, 0, 8, 8);
                draw(_Icon, new Vector2(origin.X + size * (i % 12),
                                        origin.Y + size * (i / 12)),
                                        Color.White, zoom * 3);

                // Unfound entries show a placeholder icon; found but unresolved ones show the
                // decoration at the track's first point in dark gray; resolved ones show the lost
                // NPC's decoration in full color.
                if (!_D.isFound(i)) // No information
                {
                    setRectangle(_Icon, 1, 0, 8, 8);
                    draw(_Icon, new Vector2(origin.X + size * (i % 12),
                                        origin.Y + size * (i / 12)),
                                        Color.White, zoom * 2.5f);
                }
                else
                {
                    if (!_D.isResolved(i)) // Found, not resolved
                    {
                        Point p = _D.getTrack(i, 0);
                        int img = _D.getMap().getDeco(p);
                        // Decoration sprites are three stacked frames; only frames 1 and 2 are
                        // drawn, 16 px apart, to fit one grid cell.
                        setRectangle(_Deco[img], 0, 1, 1, 3);
                        Color col = new Color(68, 68, 68);
                        draw(_Deco[img], new Vector2(origin.X + size * (i % 12),
                                            origin.Y + 1 + size * (i / 12)),
                                            col, zoom * 1.35f);
                        setRectangle(_Deco[img], 0, 2, 1, 3);
                        draw(_Deco[img], new Vector2(origin.X + size * (i % 12),
                                            origin.Y + 17 + size * (i / 12)),
                                            col, zoom * 1.35f);
                    }
                    else // Resolved
                    {
                        int img = _D.getLostNPC(i);
                        setRectangle(_Deco[img], 0, 1, 1, 3);
                        draw(_Deco[img], new Vector2(origin.X + size * (i % 12),
                                            origin.Y + 1 + size * (i / 12)),
                                            Color.White, zoom * 1.35f);
                        setRectangle(_Deco[img], 0, 2, 1, 3);
                        draw(_Deco[img], new Vector2(origin.X + size * (i % 12),
                                            origin.Y + 17 + size * (i / 12)),
                                            Color.White, zoom * 1.35f);
                    }
                }

                // When a track is selected (X not -1), its name is text 39 + X, and once its
                // second clue is found the decoration at its point 1 is shown below.
                Point pos = _D.getTrackPos();
                if (pos.X != -1)
                {
                    string s = _G.getText().getText(39 + pos.X);
                    draw(s, new Vector2(70, 445), Color.Black, 0.5f);
                    if (_D.isFound2(pos.X))
                    {
                        draw("1er indice", new Vector2(270, 445), Color.Black, 0.65f);
                        Point pos2 = _D.getTrack(pos.X, 1);
                        int img = _D.getMap().getDeco(pos2);
                        setRectangle(_Deco[img]);
                        draw(_Deco[img], new Vector2(325, 475), Color.White, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Background and title always draw; the rest depends on the menu page.
        /// </summary>
        public virtual void drawBack()
        {
            setRectangle(_Back[0]);
            draw(_Back[0], new Vector2(0, 0), Color.White, 0.625f);

            setRectangle(_Back[1]);
            draw(_Back[1], new Vector2(0, 0), Color.White, 0.625f);

            if (_G.getMenu().inMenu())
            {
                string s;
                // Page 5 is a full help screen with a title, four lines, a second title, two lines
                // and a footer (texts 29 to 37); it returns early so nothing else is drawn.
                if (_G.getMenu().getPage() == 5)
                {
                    setRectangle(_Help);
                    draw(_Help, new Vector2(0, 0), Color.White, 0.625f);
                    s = _G.getText().getText(29);
                    draw(s, new Vector2(300, 210), Color.White, 0.75f);
                    for (int i = 0; i < 4; i++)
                    {
                        s = _G.getText().getText(30 + i);
                        draw(s, new Vector2(350, 245 + 32 * i), Color.White, 0.6f);
                    }
                    s = _G.getText().getText(34);
                    draw(s, new Vector2(300, 400), Color.White, 0.75f);
                    for (int i = 0; i < 2; i++)
                    {
                        s = _G.getText().getText(35 + i);
                        draw(s, new Vector2(350, 435 + 32 * i), Color.White, 0.6f);
                    }
                    s = _G.getText().getText(37);
                    draw(s, new Vector2(450, 500), Color.White, 0.6f);
                    return;
                }
                // Every page other than 0 gets the panel, except page 4; page 1 also gets the
                // dome, the first portrait and texts 18 to 22.
                if (_G.getMenu().getPage() != 0)
                {
                    if (_G.getMenu().getPage() != 4)
                    {
                        setRectangle(_Pause);
                        draw(_Pause, new Vector2(330, 300), Color.White, 0.65f);
                    }
                    if (_G.getMenu().getPage() == 1)
                    {
                        setRectangle(_Dome);
                        draw(_Dome, new Vector2(330, 345), Color.White, 0.65f);
                        setRectangle(_Head[0], 0, 0, 10, 10);
                        draw(_Head[0], new Vector2(355, 325), Color.White, 0.75f);

                        s = _G.getText().getText(22);
                        draw(s, new Vector2(300, 575), Color.White, 0.4f);
                        s = _G.getText().getText(18);
                        draw(s, new Vector2(80, 175), Color.White, 0.6f);
                        s = _G.getText().getText(19);
                        draw(s, new Vector2(130, 225), Color.White, 0.6f);
                        s = _G.getText().getText(20);
                        draw(s, new Vector2(160, 245), Color.White, 0.6f);
                        s = _G.getText().getText(21);
                        draw(s, new Vector2(195, 265), Color.White, 0.6f);
                    }
                }
            }
        }

        private void drawPageMain()
        {
        }

        /// <summary>
        /// Four rows 100 px apart, each a panel with a label from texts 23 to 26 and a fixed string
        /// to its right.
        /// </summary>
        private void drawPageCredits()
        {
            Text text = _G.getText();

            Vector2 pos = new Vector2(150, 200);
            // The source rectangle is sized from _Large and used for every _Large2 panel below.
            setRectangle(_Large);
            draw(_Large2, pos, Color.White, 0.625f);
            draw(text.getText(23), new Vector2(pos.X + 10, pos.Y + 20), Color.Black, 0.75f);
            draw("Alex Martin", new Vector2(pos.X + 250, pos.Y + 20), Color.Black, 0.75f);

            pos = new Vector2(150, 300);
            draw(_Large2, pos, Color.White, 0.625f);
            draw(text.getText(24), new Vector2(pos.X + 10, pos.Y + 20), Color.Black, 0.75f);
            draw("Alex Martin", new Vector2(pos.X + 250, pos.Y + 20), Color.Black, 0.7f);

            pos = new Vector2(150, 400);
            draw(_Large2, pos, Color.White, 0.625f);
            draw(text.getText(25), new Vector2(pos.X + 10, pos.Y + 20), Color.Black, 0.75f);
            draw("Sam Bernard", new Vector2(pos.X + 250, pos.Y + 20), Color.Black, 0.75f);

            pos = new Vector2(150, 500);
            draw(_Large2, pos, Color.White, 0.625f);
            draw(text.getText(26), new Vector2(pos.X + 10, pos.Y + 20), Color.Black, 0.75f);
            draw("???", new Vector2(pos.X + 250, pos.Y + 20), Color.Black, 0.75f);
        }

        /// <summary>
        /// Two sliders: music on the upper bar, sound on the lower, labelled by texts 8 and 9.
        /// </summary>
        private void drawPageOptions()
        {
            Text text = _G.getText();

            draw(text.getText(8), new Vector2(360, 270), Color.Black, 0.7f);
            draw(text.getText(9), new Vector2(360, 350), Color.Black, 0.7f);

            setRectangle(_Barre);

            draw(_Barre, new Vector2(357, 305), Color.LightGray, 0.5f);
            draw(_Barre, new Vector2(357, 385), Color.LightGray, 0.5f);

            int volume = _G.getAudio().getSoundVolume();
            int musique = _G.getAudio().getMusicVolume();

            setRectangle(_Volume);
            // The knob moves 9 px per volume step from x = 355, so a volume of 10 puts it at x =
            // 445.
            draw(_Volume, new Vector2(355 + 9 * musique, 305), Color.LightGray, 0.7f);
            draw(_Volume, new Vector2(355 + 9 * volume, 385), Color.LightGray, 0.7f);
        }

        protected virtual void drawInterface()
        {
        }

        /// <summary>
        /// Draws the top bar with the book, the first portrait with name text 38, and the lucidity
        /// gauge.
        /// </summary>
        private void drawJauge()
        {
            setRectangle(_Top);
            draw(_Top, new Vector2(0, 0), Color.White, 0.625f);

            setRectangle(_Book);
            draw(_Book, new Vector2(20, 20), Color.White, 0.625f);

            setRectangle(_Head[0], 0, 0, 10, 10);
            string s = _G.getText().getText(38);
            draw(_Head[0], new Vector2(160, 15), Color.White, 0.6f);
            draw(s, new Vector2(160, 80), Color.Black, 0.5f);

            setRectangle(_Jauge[0]);
            draw(_Jauge[0], new Vector2(250, 15), Color.White, 0.5f);
            float lucidity = _D.getLucidity();
            float lucidityMax = 100;
            // The fill width is the share of 100 times the fill texture's width: lucidity 50 on a
            // 200 px fill gives 100 px; above 100 it is capped at the full width.
            int x = (int)((1f * _Jauge[1].Width / lucidityMax) * lucidity);
            if (lucidity > lucidityMax) x = _Jauge[1].Width;
            // Crops the fill from its left edge, so the gauge grows left to right.
            setRectangle(_Jauge[1], x, _Jauge[1].Height);
            draw(_Jauge[1], new Vector2(310, 15), Color.White, 0.5f);
        }

        /// <summary>
        /// Each button uses the _HUD image of its kind; the top frame marks the highlighted button
        /// and the bottom frame all others, with its label offset 10 px per unit of scale.
        /// </summary>
        private void drawButtons()
        {
            Menu menu = _G.getMenu();
            int nb = menu.getButtonNb();
            for (int i = 0; i < nb; i++)
            {
                Vector2 pos = menu.getButtonPos(i);
                float scale = menu.getButtonScale(i);
                Texture2D img = _HUD[menu.getButtonKind(i)];
                if (menu.getButton() == i) setRectangle(img, 0, 0, 1, 2);
                else setRectangle(img, 0, 1, 1, 2);
                draw(img, pos, Color.White, scale);
                string s = menu.getButtonText(i);
                draw(s, new Vector2(pos.X + 10 * scale, pos.Y + 1 * scale), Color.Black, scale * 0.75f);
            }
        }
    }
}
