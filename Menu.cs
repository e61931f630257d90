/*
 * Holds every menu page's buttons in fixed per-page tables, finds the button under the cursor, and
 * tracks whether play is in the main menu, paused or running, and whether it ended in a win or a
 * loss. init fills the pages through addButton, and each button's index is the order in which it
 * was added. UI calls checkButton and then reads getPage and getButton every frame. _Page picks
 * which row of every table the getters read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie {
    class Menu {
        protected Game      _G;
        protected Data      _D;
        
        /// <summary>
        /// Mode flag: 2 is the main menu, 1 is paused and 0 is playing. It starts at 2, and inPause
        /// is also true at 2.
        /// </summary>
        int             _Menu = 2;

        int             _ButtonHovered;
        int[]           _ButtonNb;
        int[,]          _ButtonKind;
        Vector2[,]      _ButtonPos;
        Vector2[,]      _ButtonSize;
        float[,]        _ButtonScale;
        string[,]       _ButtonText;

        int             _Page;
        int[]           _Campaign;
        int             _EndGame;

        /// <summary>
        /// Allocates 100 pages of 50 button slots each and drops all earlier buttons. A page index
        /// of 100 or more, or a 51st button on one page, throws IndexOutOfRangeException.
        /// </summary>
        internal void                    reset() {
            int x = 100;
            int y = 50;
            _ButtonNb       = new int[x];
            _ButtonKind     = new int[x, y];
            _ButtonPos      = new Vector2[x, y];
            _ButtonSize     = new Vector2[x, y];
            _ButtonScale    = new float[x, y];
            _ButtonText     = new string[x, y];
            _Campaign       = new int[3];
            _G.getText().init();
        }

        public Menu(Game G, Data D) {
            _G = G;
            _D = D;
            reset();
            setPage(0);
        }

        // RETURN

        public int      getPage() { return _Page; }
        public int      getButtonNb() { return _ButtonNb[_Page]; }
        public string   getTexte(int num) { return _ButtonText[_Page, num]; }
        
        internal Vector2        getButtonPos(int num) { return _ButtonPos[_Page, num]; }
        internal Vector2        getButtonSize(int num) { return _ButtonSize[_Page, num]; }
        internal int            getButtonKind(int num) { return _ButtonKind[_Page, num]; }
        internal float          getButtonScale(int num) { return _ButtonScale[_Page, num]; }
        internal string         getButtonText(int num) { return _ButtonText[_Page, num]; }
        internal int            getButton() { return _ButtonHovered; }

        // SETTER

        public void     setPage(int page) { _Page = page; }
        
        internal void setCampaign(int num, int val) { _Campaign[num] = val; }
        internal virtual int         getCampaign(int num) {
            // A stored 9 returns 7 and a stored 3 returns 3; values below 0 pass through
            // unchanged.
            if (_Campaign[num] > 7) { return 7; }
            return _Campaign[num];
        }


        // GENERAL
        // INIT
        private Vector2              getSize(int type, float scale) {
            // Kind 0 and any unlisted kind use 256x128. The height is halved after scaling, so
            // kind 1 at 0.7 gives 89.6 by 44.8.
            Point t = new Point(256, 128);
            if (type == 1) { t = new Point(128, 128); }
            if (type == 2) { t = new Point(64, 128); }
            if (type == 3) { t = new Point(64, 256); }
            if (type == 4) { t = new Point(64, 512); }
            return new Vector2(t.X * scale, t.Y * scale / 2);
        }

        public virtual void             init() {
            // Rebuilds every page, so it can run again after a language change to pick up new
            // texts. UI.checkPagePress acts on button indices, so reordering these calls changes
            // what each click does.
            reset();
            Text t = _G.getText();
            addButton(0, new Vector2(350, 420), 1, 0.7f, "English");
            addButton(0, new Vector2(350, 460), 1, 0.7f, "Français");

            addButton(1, new Vector2(350, 420), 1, 0.7f, t.getText(0));
            addButton(1, new Vector2(2750, 460), 1, 0.7f, t.getText(1));
            addButton(1, new Vector2(4550, 460), 1, 0.7f, t.getText(2));
            addButton(1, new Vector2(3580, 535), 1, 0.7f, t.getText(3));
            addButton(1, new Vector2(350, 500), 1, 0.7f, t.getText(5));
            addButton(1, new Vector2(3050, 460), 1, 0.7f, t.getText(15));

            addButton(2, new Vector2(675, 10), 1, 1, t.getText(7));

            addButton(3, new Vector2(350, 420), 1, 0.7f, t.getText(7));

            // Indices 1 and 2 on page 3 have no text; checkPagePress uses them for music and sound
            // volume.
            addButton(3, new Vector2(350, 300), 1, 0.7f, "");
            addButton(3, new Vector2(350, 380), 1, 0.7f, "");

            // Index 0 on pages 10 to 15 is a small pause-toggle button, so the later page 10
            // buttons start at index 1.
            for (int i = 10; i <= 15; i++) { addButton(i, new Vector2(1780, 0), 2, 0.3f, ""); }
            addButton(10, new Vector2(350, 260), 1, 0.7f, t.getText(0));

            addButton(10, new Vector2(350, 420), 1, 0.7f, t.getText(5));

            addButton(10, new Vector2(350, 300), 1, 0.7f, t.getText(1));
            addButton(10, new Vector2(350, 340), 1, 0.7f, t.getText(2));
            addButton(10, new Vector2(350, 380), 1, 0.7f, t.getText(27));
        }
        public void                    addButton(int page, Vector2 pos, int type, float scale, string text) {
            int num = _ButtonNb[page];
            _ButtonPos[page, num] = pos;
            _ButtonKind[page, num] = type;
            _ButtonSize[page, num] = getSize(type, scale);
            _ButtonScale[page, num] = scale;
            _ButtonText[page, num] = text;
            _ButtonNb[page]++;
        }

        // CHECK
        internal void               checkButton() {
            Point p = _G.getUI().getCursor();
            // Cursor, positions and sizes are all multiplied by the same scale, and edges count as
            // inside. Overlapping hits go to the button added last, because the loop does not stop
            // at a match.
            Vector2 cursor = new Vector2(p.X * _G.getScale(), p.Y * _G.getScale());
            _ButtonHovered = -1;
            for (int i = 0; i < _ButtonNb[_Page]; i++) {
                Vector2 pos = getButtonPos(i);
                pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
                Vector2 size = getButtonSize(i);
                size = new Vector2(size.X * _G.getScale(), size.Y * _G.getScale());
                if (cursor.X >= pos.X && cursor.Y >= pos.Y && cursor.X <= pos.X + size.X && cursor.Y <= pos.Y + size.Y) {
                    _ButtonHovered = i;
                }
            }
        }

        internal bool           inMenu() { if (_Menu == 2) { return true; } return false; }
        internal bool           inPause() { if (_Menu > 0) { return true; } return false; }
        internal void           setMenu(bool val) {
            // Entering the menu shows page 1; leaving it shows page 11.
            if (val) {
                _Menu = 2;
                setPage(1);
            } else { 
                _Menu = 0;
                setPage(11);
            }
        }
        internal void           setPause(bool val) {
            if (val) {
                _Menu = 1;
                setPage(10);
            } else {
                _Menu = 0;
                setPage(11);
            }
        }

        internal bool           inGame() { if (_EndGame == 0) { return true; } return false; }
        internal bool           hasWin() { if (_EndGame == 2) { return true; } return false; }
        internal bool           hasLost() { if (_EndGame == 1) { return true; } return false; }
        internal void           setDefeat() {
            // inGame is read before _EndGame changes, so only the first ending opens the pause
            // page, while a later call still overwrites the result.
            if (inGame()) { setPause(true); }
            _EndGame = 1;
        }
        internal void           setVictory() {
            if (inGame()) { setPause(true); }
            _EndGame = 2;
        }
        internal void           setInGame() { _EndGame = 0; }
    }
}
