/*
 * Tracks which part of the tile map is on screen. It keeps a pixel origin and a viewport size, and
 * keeps the origin inside the map's pixel extent. From these it works out the first and last tile
 * indices to draw. reset takes the viewport from the game area and the extent from map size times
 * tile size, so it has to run before any positioning. movePos, setPos and setZoomPos all correct
 * the origin first and then recompute the tile range.
 */
using Microsoft.Xna.Framework;

namespace Diplomatie
{
    class Window
    {
        private Vector2 _Start = new Vector2(0);
        private Point _Size = new Point(800, 600);
        private Point _CaseStart;
        private Point _CaseEnd;
        protected Game _G;
        protected Data _D;
        /// <summary>
        /// Max size of map in pixel
        /// </summary>
        private Point _MaxSize;

        public Window(Game G, Data D)
        {
            _G = G;
            _D = D;
            reset();
        }
        /// <summary>
        /// Reset size of window and max case size
        /// </summary>
        public void reset()
        {
            // Width minus X and Height minus Y, so a game area at X=0 that is 1024 wide gives a
            // 1024-pixel view.
            _Size = new Point(_G.getGameArea().Width - _G.getGameArea().X, _G.getGameArea().Height - _G.getGameArea().Y);
            Point size = _D.getMap().getSize();
            Vector2 caseS = _D.getCaseSize();
            _MaxSize = new Point((int)(size.X * caseS.X), (int)(size.Y * caseS.Y));
        }

        protected void setSize(Point val) { _Size = val; }

        internal Point getStartCase() { return _CaseStart; }
        internal Point getEndCase() { return _CaseEnd; }

        internal Vector2 getStart() { return _Start; }
        internal Point getScreenSize() { return _Size; }

        internal void movePos(Point dec)
        {
            _Start.X += dec.X;
            _Start.Y += dec.Y;
            checkBorder();
            update();
        }

        internal void setPos(Vector2 pos)
        {
            // Centres the view on pos. For example, pos (1000,500) with an 800x600 view gives
            // origin (600,200).
            _Start.X = (int)(pos.X - _Size.X / 2);
            _Start.Y = (int)(pos.Y - _Size.Y / 2);
            checkBorder();
            update();
        }

        private void checkBorder()
        {
            Point size = _D.getMap().getSize();
            Vector2 caseS = _D.getCaseSize();
            if (_Start.X < 0)
                _Start.X = 0;
            if (_Start.Y < 0)
                _Start.Y = 0;

            // The upper limit is applied after the lower one, so a map narrower than the view
            // pushes the origin negative. For a 600-pixel map and an 800-pixel view it becomes
            // -200, and halving below makes it -100, which centres the map.
            if (_Start.X > _MaxSize.X - _Size.X)
                _Start.X = _MaxSize.X - _Size.X;

            if (_Start.Y > _MaxSize.Y - _Size.Y)
                _Start.Y = _MaxSize.Y - _Size.Y;

            if (caseS.X * size.X < _Size.X)
                _Start.X /= 2;
            if (caseS.Y * size.Y < _Size.Y)
                _Start.Y /= 2;

            // The start is one tile before the first visible tile so a partly shown edge tile is
            // still drawn; update stops it at -1.
            _CaseStart.X = (int)(_Start.X / caseS.X) - 1;
            _CaseStart.Y = (int)(_Start.Y / caseS.Y) - 1;
        }

        /// <summary>
        /// Update index left up and right down corner
        /// </summary>
        public void update()
        {
            Vector2 caseS = _D.getCaseSize();
            Point size = _D.getMap().getSize();
            if (_CaseStart.X < -1) _CaseStart.X = -1;
            if (_CaseStart.Y < -1) _CaseStart.Y = -1;

            // The end goes one column and two rows past the last visible tile, then is capped at
            // the map size.
            _CaseEnd.X = (int)((_Start.X + _Size.X) / caseS.X) + 1;
            _CaseEnd.Y = (int)((_Start.Y + _Size.Y) / caseS.Y) + 2;

            if (_CaseEnd.X > size.X) _CaseEnd.X = size.X;
            if (_CaseEnd.Y > size.Y) _CaseEnd.Y = size.Y;

        }

        internal void setZoomPos(float scale)
        {
            // Scales both the view centre and the cursor by the same factor, then recentres the
            // view on the scaled centre.
            Vector2 middle = new Vector2((this.getStart().X + this.getScreenSize().X / 2), (this.getStart().Y + this.getScreenSize().Y / 2));
            middle = new Vector2(middle.X * scale, middle.Y * scale);
            Vector2 actualPos = _D.getCursor();
            actualPos = new Vector2(actualPos.X * scale, actualPos.Y * scale);
            _D.setCursor(actualPos);
            setPos(middle);
        }
    }
}
