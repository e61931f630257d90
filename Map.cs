/*
 * Holds the tile grid, made of a ground value and a decoration value for each cell, and answers
 * the grid questions that pathfinding asks: bounds, neighbours, whether a cell is free, and
 * Manhattan distance. load reads a small content map and repeats it 10 by 10 times to fill the
 * grid. Changing the size reallocates both arrays and resets the AI.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    class Map
    {
        protected Game _G;
        protected Data _D;
        /// <summary>
        /// -1 marks a cell without decoration; values above 3 block a cell unless isFree is told to
        /// ignore buildings.
        /// </summary>
        private int[,] _Deco;
        /// <summary>
        /// 0 is the ground that isFree treats as water.
        /// </summary>
        private int[,] _Ground;
        public int _DirectionNb = 4;
        private Point _Size = new Point(60, 60);

        public Map(Game G, Data D)
        {
            _G = G;
            _D = D;
        }
        /// <summary>
        /// Reallocates both grids at the current size, with all ground 0 and no decoration.
        /// </summary>
        internal virtual void reset()
        {
            _Ground = new int[getSize().X, getSize().Y];
            _Deco = new int[getSize().X, getSize().Y];
            for (int i = 0; i < getSize().X; i++)
            {
                for (int j = 0; j < getSize().Y; j++)
                {
                    _Deco[i, j] = -1;
                    _Ground[i, j] = 0;
                }
            }
        }
        protected virtual string getMapName()
        {
            return "Map/07_LK";
        }
        public Point getSize()
        {
            return _Size;
        }
        public int getDirNb()
        {
            return _DirectionNb;
        }
        internal int getGround(Point pos)
        {
            return _Ground[pos.X, pos.Y];
        }
        internal void setGround(Point pos,int val)
        {
            _Ground[pos.X, pos.Y] = val;
        }
        internal virtual void setDeco(Point pos, int val)
        {
            _Deco[pos.X, pos.Y] = val;
        }
        internal bool inBorder(Point pos)
        {
            if (pos.X < 0 || pos.Y < 0 || pos.X > _Size.X - 1 || pos.Y > _Size.Y - 1)
                return false;
            return true;
        }
        internal int getDeco(Point pos)
        {
            return _Deco[pos.X, pos.Y];
        }
        internal int[,] getGround()
        {
            return _Ground;
        }
        internal void setSize(Point val)
        {
            _Size = val;
            reset();
            _D.getAI().reset();
        }
        /// <summary>
        /// Directions are 0 up (Y-1), 1 left, 2 right and 3 down. Off-grid results, or a direction
        /// of -1, return (-1,-1), which callers test through X == -1.
        /// </summary>
        internal Point getNeighbor(Point pos, int dir)
        {
            Point voisin = pos;
            if (dir == 0)
                voisin.Y--;
            if (dir == 1)
                voisin.X--;
            if (dir == 2)
                voisin.X++;
            if (dir == 3)
                voisin.Y++;

            if (!inBorder(voisin) || dir == -1)
                return new Point(-1, -1);

            return voisin;
        }
        /// <summary>
        /// Each flag set to true lifts one restriction: water allows ground 0, and building allows
        /// deco above 3; owner is not read here.
        /// </summary>
        internal bool isFree(Point pos, bool water, bool owner, bool building)
        {
            if (!water && _Ground[pos.X, pos.Y] == 0)
                return false;
            if (!building && _Deco[pos.X, pos.Y] > 3)
                return false;

            return true;
        }
        internal void load(int num)
        {
            string MapName = getMapName();

            OMap o = _G.Content.Load<OMap>(MapName);
            // The grid is 10 times the pattern's size in each axis: a 6 by 6 pattern gives 60 by
            // 60.
            _D.getMap().setSize(new Point(o.x * 10, o.y * 10));
            _D.reset();

            for (int a = 0; a < 10; a++)
            {
                for (int b = 0; b < 10; b++)
                {
                    for (int i = 0; i < o.x; i++)
                    {
                        for (int j = 0; j < o.y; j++)
                        {
                            // Pattern cells are stored column by column: cell (i,j) sits at i *
                            // o.y + j.
                            int cell = i * o.y + j;
                            
                            // Copy (a,b) of the pattern is offset by a * o.x and b * o.y; with o.x
                            // = 6, a = 2 and i = 1 this gives x = 13.
                            int x = a * o.x + i;
                            int y = b * o.y + j;
                            Point pos = new Point(x, y);


                            setGround(pos, o.ground[cell]);
                            setDeco(pos, o.deco[cell]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Manhattan distance: from (2,2) to (5,3) it is 3 + 1 = 4.
        /// </summary>
        internal int getDistance(Point from, Point to)
        {
            Point pos = new Point();
            pos.X = to.X - from.X;
            if (pos.X < 0)
                pos.X = -pos.X;
            pos.Y = to.Y - from.Y;
            if (pos.Y < 0)
                pos.Y = -pos.Y;
            return pos.X + pos.Y;
        }
    }
}
