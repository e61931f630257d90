/*
 * Finds grid routes with an A* search and stores each result in one of 100 numbered slots, which
 * callers read back with getPath. setPath clears the slot and seeds the open list with the start
 * cell. It then keeps expanding the cheapest entry from readList, and addList queues or improves
 * each free neighbour. On success, cleanPath keeps only the cells of one route in the slot. The
 * list arrays and _Part are shared by all of these methods, so only one search can run at a time.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;

namespace Diplomatie
{
    class AI
    {
        private Data _D;
        private Game _G;

        /// <summary>
        /// Indexed by slot (0 to 99), then X, then Y. After a search, a cell holds its step count
        /// from the start, or -1 when it is off the stored route or was never reached.
        /// </summary>
        private int[,,] _Path;
        /// <summary>
        /// _List, _ListVal and _ListDone are parallel arrays of at most _Max entries: a cell, its
        /// estimate (steps so far plus the Manhattan distance to the target) and whether it has
        /// been expanded.
        /// </summary>
        private Point[] _List;
        private int[] _ListVal;
        private bool[] _ListDone;
        /// <summary>
        /// The search is exhausted once this count of expanded entries equals _ListToDoNb, the
        /// count of all entries.
        /// </summary>
        private int _ListDoneNb;
        private int _ListToDoNb;
        /// <summary>
        /// The slot of the search in progress, set by setPath and used by addList, readList and
        /// cleanPath.
        /// </summary>
        private int _Part;
        private Point _Aim;
        private int _Max = 1000;

        public AI(Game G, Data D)
        {
            _G = G;
            _D = D;
            resetPath();
        }
        public void reset()
        {
            Point size = _D.getMap().getSize();
        }
        /// <summary>
        /// Allocates all 100 slots at the map's current size, fills every cell with -1 and empties
        /// the shared list.
        /// </summary>
        public void resetPath()
        {
            Point size = _D.getMap().getSize();
            _Path = new int[100, size.X, size.Y];
            _List = new Point[_Max];
            _ListVal = new int[_Max];
            _ListDone = new bool[_Max];
            for (int i = 0; i < 100; i++)
                for (int j = 0; j < size.X; j++)
                    for (int k = 0; k < size.Y; k++)
                        _Path[i, j, k] = -1;

            for (int i = 0; i < _Max; i++)
                _List[i] = new Point(-1, -1);

            _ListDoneNb = 0;
            _ListToDoNb = 0;
        }
        /// <summary>
        /// Clears one slot and the shared list; routes in the other slots are kept.
        /// </summary>
        public void resetPath(int num)
        {
            _List = new Point[_Max];
            _ListVal = new int[_Max];
            _ListDone = new bool[_Max];
            for (int i = 0; i < _Max; i++)
                _List[i] = new Point(-1, -1);

            _ListDoneNb = 0;
            _ListToDoNb = 0;
            Point size = _D.getMap().getSize();
            for (int j = 0; j < size.X; j++)
                for (int k = 0; k < size.Y; k++)
                    _Path[num, j, k] = -1;
        }
        public int getPath(int part, Point pos)
        {
            return _Path[part, pos.X, pos.Y];
        }
        /// <summary>
        /// Returns the unexpanded entry with the lowest estimate and marks it expanded, or (-1,-1)
        /// when none is left. On a tie, the entry with more steps wins: of two entries estimated at
        /// 6 with 2 and 4 steps, the one with 4 is taken, since it lies closer to the target.
        /// </summary>
        public Point readList()
        {
            int min = 999;
            int num = -1;

            for (int i = 0; i < _ListToDoNb; i++)
            {
                if (!_ListDone[i])
                {
                    if (_ListVal[i] < min || (_ListVal[i] == min && getPath(_Part, _List[i]) > getPath(_Part, _List[num])))               
                    {
                        min = _ListVal[i];
                        num = i;
                    }
                }
            }
            if (num != -1)
            {
                _ListDone[num] = true;
                _ListDoneNb++;
                return _List[num];
            }
            return new Point(-1, -1);
        }
        /// <summary>
        /// Records pas as the cell's step count and pas + dist as its estimate. For a start at
        /// (2,2) and a target at (5,3), neighbour (3,2) gets pas 1 and dist 3, so its estimate is
        /// 4. Once the list holds _Max entries, new cells are dropped.
        /// </summary>
        public void addList(Point pos, int pas, int dist)
        {
            bool found = false;

                if (_ListToDoNb < _Max)
                {
                    for (int i = 0; i < _ListToDoNb; i++)
                    {
                        if (_List[i] == pos)
                        {
                            found = true;
                            // A cell already listed is updated only when the new estimate is
                            // strictly lower; it is then reopened so that readList can expand it
                            // again.
                            if (pas + dist < _ListVal[i])
                            {
                                _Path[_Part, pos.X, pos.Y] = pas;
                                _ListVal[i] = pas + dist;
                                _ListDone[i] = false;
                                _ListDoneNb--;
                            }
                        }
                    }
                    if (!found)
                    {
                        _Path[_Part, pos.X, pos.Y] = pas;
                        _List[_ListToDoNb] = pos;
                        _ListVal[_ListToDoNb] = pas + dist;
                        _ListToDoNb++;

                    }
                }
        }
        /// <summary>
        /// Leaves slot part holding the route from 'from' to 'to', or all -1 when the target is
        /// blocked or not reached.
        /// </summary>
        public void setPath(int part, Point from, Point to)
        {
            resetPath(part);
            _Part = part;
            _Aim = to;
            Point pos = new Point();
            // With water false, cells whose ground is 0 are blocked; building is true, so deco
            // never blocks.
            if (!_D.getMap().isFree(to, false, true, true))
                return;

            addList(from, 0, _D.getMap().getDistance(to, from));
            // The loop ends when the target gets a step count, every entry is expanded, the list
            // is full, or readList finds nothing left.
            while (_Path[_Part, to.X, to.Y] == -1 && _ListDoneNb != _ListToDoNb && _ListToDoNb < _Max && pos.X != -1)
            {
                pos = readList();
                if (pos.X != -1)
                {
                    for (int i = 0; i < _D.getMap().getDirNb(); i++)
                    {
                        Point voisin = _D.getMap().getNeighbor(pos, i);
                        if (voisin.X != -1 && _D.getMap().isFree(voisin, false, true, true))
                        {
                                // Each free neighbour is one step further than the cell being
                                // expanded.
                                addList(voisin, getPath(_Part, pos) + 1, _D.getMap().getDistance(to, voisin));
                        }
                    }
                }
            }
            // Only a search that ended by reaching the target keeps its result; on any other exit
            // the slot is wiped.
            if (_ListDoneNb != _ListToDoNb && _ListToDoNb < _Max && pos.X != -1)
                cleanPath(to, from);
            else
                resetPath(part);

        }
        /// <summary>
        /// Walks back from aim to pos along decreasing step counts, then rewrites the slot so that
        /// only the cells on that walk keep their counts.
        /// </summary>
        public void cleanPath(Point aim, Point pos)
        {
            Point size = _D.getMap().getSize();
            int[,] route = new int[size.X, size.Y];
            int i, j;
            for (i = 0; i < size.X; i++)
                for (j = 0; j < size.Y; j++)
                    route[i, j] = -1;

           Point newPos = new Point(aim.X, aim.Y);
           // The target's step count is the route length: with a start at (2,2) and a target at
           // (5,3) on open ground, this is 4.
           _D.setMaxPath(getPath(_Part, newPos));
           while (newPos != pos)
           {
               int newPath = getPath(_Part, newPos);
               route[newPos.X, newPos.Y] = newPath;
               int neighbor = -1;
               for (int k = 0; k < _D.getMap().getDirNb(); k++)
               {
                   Point tmp = _D.getMap().getNeighbor(newPos, k);
                   if (tmp.X != -1)
                   {
                       // The start cell is taken whenever it is adjacent; otherwise the first
                       // direction whose count is one less. From a cell at 3, a neighbour at 2 is
                       // followed.
                       if (tmp == pos || (getPath(_Part, tmp) == newPath - 1 && neighbor == -1))
                           neighbor = k;
                   }
               }
               newPos = _D.getMap().getNeighbor(newPos, neighbor);
           }
           route[newPos.X, newPos.Y] = getPath(_Part, newPos);
           // Copying route back overwrites every cell of the slot, clearing those explored but not
           // on the route.
           for (i = 0; i < size.X; i++)
                for (j = 0; j < size.Y; j++)
                    _Path[_Part, i, j] = route[i, j];
        }
    }
}
