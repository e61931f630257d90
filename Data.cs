/*
 * Holds the shared state of one play session: the map, the AI, a random source, the cursor
 * position in pixels, the game kind and a set of hand-placed tracks that the cursor can follow.
 * Cursor movement goes through moveCursor, which turns the pixel position into a tile with
 * getCaseFromPos and ends in setCursor; in game kind 0, setCursor runs checkTrack, which starts a
 * track when the cursor lands on its first or second tile and then advances it step by step. From
 * step 1 on, AI path values decide whether each tile change counts as forward, which raises
 * lucidity and speed, or not, which lowers both. Reaching the last step with lucidity of at least
 * 100 resolves the track, while a speed that drops too low abandons the run. reset must run before
 * any track query, because it allocates the per-track flags and fills unused track data with
 * (-1,-1), the marker that every track search relies on.
 */
using System;
using Microsoft.Xna.Framework;

namespace Diplomatie
{
    class Data
    {

        protected Game _G;
        private Map _Map;

        private AI _AI;
        private Random _Random;
        private Vector2 _Cursor;

        /// <summary>
        /// Cycled through 0 to 3 by changeGameKind. Kind 0 turns on track checking in setCursor,
        /// kind 1 makes moveCursor refresh the aim path, and every non-zero kind moves 1.25 times
        /// faster outside a track.
        /// </summary>
        private int _GameKind;

        /// <summary>
        /// Pixel size of one square tile, 68 times the zoom; only the X component is read anywhere
        /// in this class.
        /// </summary>
        private Vector2 _CaseSize;

        /// <summary>
        /// Cursor speed used only from step 1 of a track on; changeSpeed scales it and caps it at
        /// twice _SpeedBase.
        /// </summary>
        private float _Speed;
        /// <summary>
        /// _SpeedBase is the speed off a track and after resetPath, while _SpeedMin is where a new
        /// run starts; half of _SpeedMin (1.25) is the floor at which a run is abandoned.
        /// </summary>
        private float _SpeedBase = 3.5f;
        private float _SpeedMin = 2.5f;

        /// <summary>
        /// Tile the cursor left on its last tile change; _OldTime restarts at 0 at that moment and
        /// grows through addOldTime.
        /// </summary>
        private Point _OldCase;
        private float _OldTime;

        /// <summary>
        /// _DonePath gains one _MaxPath per step reached. _OldPath is the last AI path value the
        /// cursor stood on, 0 right after step 1 is reached, or -1 when no run is active. _FullPath
        /// is _MaxPath summed over every segment of the current track.
        /// </summary>
        private int _DonePath;
        private int _OldPath;
        private int _MaxPath;
        private int _FullPath;

        /// <summary>
        /// Lucidity rises by 1.8 _Pas per forward tile and falls by _Pas per other tile change and
        /// by 1.3 _Pas per updateLucidity call; it must be at least 100 on the last step. _Pas is
        /// 100 divided by _FullPath.
        /// </summary>
        private float _Lucidity;
        private float _Pas;

        /// <summary>
        /// Index into the graphics object's decoration count, wrapped at both ends by changeSelect.
        /// </summary>
        private int _Select = 2;
        /// <summary>
        /// Game time at which checkTrack started the current run.
        /// </summary>
        private float _startTime;

        /// <summary>
        /// Capacity of the track tables: 50 tracks of 100 steps each, and every step has 25 dialog
        /// slots.
        /// </summary>
        private int _TrackNb = 50;
        private int _IndiceNb = 100;

        /// <summary>
        /// _Track[track, step] is a tile; (-1,-1) marks an unused step and therefore the end of a
        /// track. _TrackDial[track, step, slot] holds (dialog id, speaker), and X == -1 marks a
        /// free slot.
        /// </summary>
        private Point[,] _Track;
        private Point[,,] _TrackDial;
        /// <summary>
        /// (track, step) the cursor has reached, or (-1,-1) while no run is active.
        /// </summary>
        private Point _TrackPos;
        /// <summary>
        /// Per track, the final tile and an id returned by getLostNPC; _Lost holds -1 for tracks
        /// without one.
        /// </summary>
        private Point[] _LostPos;
        private Int32[] _Lost;

        /// <summary>
        /// Per track: resolved after a successful finish, found once a run started, and found2 once
        /// step 1 was reached, which lets a later run start directly from step 1.
        /// </summary>
        private bool[] _Resolved;
        private bool[] _Found;
        private bool[] _Found2;



        /// <summary>
        /// _Random is assigned before init, so Map, AI and any override of init find it already
        /// set.
        /// </summary>
        public Data(Game G)
        {
            _G = G;
            _Random = new Random();

            init(G);
        }


		/// <summary>
		/// Virtual and called from the constructor, so an override runs before a derived class's
		/// constructor body. Map and AI both receive this instance. Only the track tables are
		/// allocated here; the per-track flag arrays come from reset, so track queries need reset
		/// to have run first.
		/// </summary>
		protected virtual void init(Game G)
        {
            _Map = new Map(G, this);
			_AI = new AI(G,this);

			setCaseSize();

            _Track = new Point[_TrackNb, _IndiceNb];
            _TrackDial = new Point[_TrackNb, _IndiceNb, 25];
            setTrackPos(new Point(-1,-1));
        }
        
		/// <summary>
		/// Rebuilds the session: it resets the game object, reapplies the map size, centres the
		/// cursor and sets the zoom, then clears and refills all track data. Tracks 0, 1, 3 and 4
		/// are defined below; each carries dialogs on step 0 and step 1 and ends on a tile recorded
		/// as its lost position.
		/// </summary>
		public virtual void reset()
        {
            _G.reset();
			
			_Map.setSize(_Map.getSize());
            _Cursor = new Vector2((_Map.getSize().X/2 )*_CaseSize.X, (_Map.getSize().X/2 )*_CaseSize.X);
            
			_G.setZoom(0.85f);
			_G.getMenu().setInGame();
			
			//Track
            for (int i = 0; i < _TrackNb; i++)
            {
                // Every step and dialog slot is set to (-1,-1) because a default Point is (0,0).
                // Without this, addTrackDial would find no slot with X == -1, and checkTrack and
                // setFullPath would not see where a track ends.
                for (int j = 0; j < _IndiceNb; j++)
                {
                    _Track[i, j] = new Point(-1, -1);
                    for (int j2 = 0; j2 < 25; j2++)
                    {
                        _TrackDial[i, j, j2] = new Point(-1, -1);
                    }
                }
            }
            // The flag arrays are replaced by fresh ones, so resolved, found and found2 all start
            // false again for every track.
            _LostPos = new Point[100];
            _Lost = new int[100];
            _Resolved = new bool[100];
            _Found = new bool[100];
            _Found2 = new bool[100];
            for (int i = 0; i < 100; i++)
            {
                _Lost[i] = -1;
            }
            setTrackPos(new Point(-1, -1));



            // Track 0 runs from step 0 to step 35, so setFullPath later registers segments 1
            // through 34. Its dialogs are attached to step 0, step 1 and the final step, and the
            // final step also becomes the lost position.
            _Track[0, 0] = new Point(29, 32);
            addTrackDial(new Point(0, 0), 0, 1);
            addTrackDial(new Point(0, 0), 1, 0);
            addTrackDial(new Point(0, 0), 2, 1);
            addTrackDial(new Point(0, 0), 3, 0);

            _Track[0, 1] = new Point(30, 12);
            addTrackDial(new Point(0, 1), 4, 101);

            _Track[0, 2] = new Point(43, 25);

            _Track[0, 3] = new Point(43, 31);

            _Track[0, 4] = new Point(47, 31);

            _Track[0, 5] = new Point(47, 36);

            _Track[0, 6] = new Point(45, 36);

            _Track[0, 7] = new Point(45, 40);

            _Track[0, 8] = new Point(45, 45);

            _Track[0, 9] = new Point(33, 46);

            _Track[0, 10] = new Point(33, 42);

            _Track[0, 11] = new Point(30, 42);

            _Track[0, 12] = new Point(30, 29);

            _Track[0, 13] = new Point(19, 29);

            _Track[0, 14] = new Point(19, 24);

            _Track[0, 15] = new Point(24, 24);

            _Track[0, 16] = new Point(24, 28);

            _Track[0, 17] = new Point(14, 28);

            _Track[0, 18] = new Point(14, 19);

            _Track[0, 19] = new Point(18, 19);

            _Track[0, 20] = new Point(18, 14);

            _Track[0, 21] = new Point(8, 14);

            _Track[0, 22] = new Point(8, 12);

            _Track[0, 23] = new Point(11, 12);

            _Track[0, 24] = new Point(11, 4);

            _Track[0, 25] = new Point(20, 4);

            _Track[0, 26] = new Point(20, 2);

            _Track[0, 27] = new Point(28, 2);

            _Track[0, 28] = new Point(28, 6);

            _Track[0, 29] = new Point(30, 6);

            _Track[0, 30] = new Point(30, 3);

            _Track[0, 31] = new Point(33, 3);

            _Track[0, 32] = new Point(33, 8);

            _Track[0, 33] = new Point(36, 8);

            _Track[0, 34] = new Point(36, 14);

            _Track[0, 35] = new Point(43, 14);

            addTrackDial(new Point(0, 35), 5, 0);
            addTrackDial(new Point(0, 35), 6, 1);
            addTrackDial(new Point(0, 35), 7, 0);
            addTrackDial(new Point(0, 35), 8, 1);
            addTrackDial(new Point(0, 35), 9, 0);
            _Lost[0] = 6;
            _LostPos[0] = new Point(43, 14);

            //----

            _Track[1, 0] = new Point(30, 43);
            addTrackDial(new Point(1, 0), 25, 2);
            addTrackDial(new Point(1, 0), 26, 0);
            addTrackDial(new Point(1, 0), 27, 2);
            addTrackDial(new Point(1, 0), 28, 0);
            addTrackDial(new Point(1, 0), 29, 0);
            addTrackDial(new Point(1, 0), 30, 2);

            _Track[1, 1] = new Point(5, 37);
            addTrackDial(new Point(1, 1), 31, 102);

            _Track[1, 2] = new Point(5, 44); 

            _Track[1, 3] = new Point(9, 44);

            _Track[1, 4] = new Point(9, 40);

            _Track[1, 5] = new Point(14, 40);

            _Track[1, 6] = new Point(14, 38);

            _Track[1, 7] = new Point(8, 38);

            _Track[1, 8] = new Point(8, 36);

            _Track[1, 9] = new Point(10, 36);

            _Track[1, 10] = new Point(10, 37);

            _Track[1, 11] = new Point(13, 37);

            _Track[1, 12] = new Point(13, 30);

            _Track[1, 13] = new Point(9, 30);

            _Track[1, 14] = new Point(9, 31);

            _Track[1, 15] = new Point(15, 31);

            _Track[1, 16] = new Point(15, 26);

            _Track[1, 17] = new Point(13, 26);

            _Track[1, 18] = new Point(13, 22);

            _Track[1, 19] = new Point(17, 22);

            _Track[1, 20] = new Point(17, 24);

            _Track[1, 21] = new Point(10, 24);

            _Track[1, 22] = new Point(10, 20);

            _Track[1, 23] = new Point(5, 20);

            _Track[1, 24] = new Point(5, 18);

            _Track[1, 25] = new Point(13, 18);

            _Track[1, 26] = new Point(13, 17);

            _Track[1, 27] = new Point(18, 17);

            _Track[1, 28] = new Point(18, 13);

            _Track[1, 29] = new Point(20, 13);

            _Track[1, 30] = new Point(20, 12);

            _Track[1, 31] = new Point(22, 12);

            _Track[1, 32] = new Point(22, 13);

            addTrackDial(new Point(1, 32), 32, 0);
            addTrackDial(new Point(1, 32), 33, 2);
            addTrackDial(new Point(1, 32), 34, 0);
            addTrackDial(new Point(1, 32), 35, 2);
            _Lost[1] = 38;
            _LostPos[1] = new Point(22, 13);

            //----

            _Track[3, 0] = new Point(19, 37);
            addTrackDial(new Point(3, 0), 75, 4);
            addTrackDial(new Point(3, 0), 76, 0);
            addTrackDial(new Point(3, 0), 77, 4);
            addTrackDial(new Point(3, 0), 78, 0);
            addTrackDial(new Point(3, 0), 79, 4);
            addTrackDial(new Point(3, 0), 80, 0);

            _Track[3, 1] = new Point(55, 26);
            addTrackDial(new Point(3, 1), 81, 0);
            addTrackDial(new Point(3, 1), 82, 0);

            _Track[3, 2] = new Point(55, 30);

            _Track[3, 3] = new Point(58, 30);

            _Track[3, 4] = new Point(58, 39);

            _Track[3, 5] = new Point(45, 46);

            _Track[3, 6] = new Point(33,46);

            _Track[3, 7] = new Point(33,41);

            _Track[3, 8] = new Point(30,41);

            _Track[3, 9] = new Point(30,29);

            _Track[3, 10] = new Point(20,29);

            _Track[3, 11] = new Point(20,20);

            _Track[3, 12] = new Point(22,20);

            _Track[3, 13] = new Point(22,16);

            _Track[3, 14] = new Point(26,16);

            _Track[3, 15] = new Point(26,12);

            _Track[3, 16] = new Point(35,12);

            _Track[3, 17] = new Point(35,1);

            _Track[3, 18] = new Point(23,1);

            _Track[3, 19] = new Point(23,3);

            _Track[3, 20] = new Point(25,3);

            _Track[3, 21] = new Point(25,0);

            _Track[3, 22] = new Point(7,0);

            _Track[3, 23] = new Point(7,7);

            _Track[3, 24] = new Point(15,7);

            _Track[3, 25] = new Point(15,11);

            _Track[3, 26] = new Point(11,11);

            _Track[3, 27] = new Point(11,14);

            _Track[3, 28] = new Point(4,14);

            _Track[3, 29] = new Point(4,11);

            _Track[3, 30] = new Point(8,11);

            _Track[3, 31] = new Point(8,14);

            _Track[3, 32] = new Point(9,14);

            _Track[3, 33] = new Point(9,16);

            _Track[3, 34] = new Point(10,16);

            _Track[3, 35] = new Point(10,18);

            _Track[3, 36] = new Point(5,18);

            _Track[3, 37] = new Point(5,20);

            _Track[3, 38] = new Point(1,20);

            _Track[3, 39] = new Point(1,31);

            addTrackDial(new Point(3, 39), 83, 0);
            addTrackDial(new Point(3, 39), 84, 4);
            addTrackDial(new Point(3, 39), 85, 0);
            _Lost[3] = 59;
            _LostPos[3] = new Point(1, 31);

            //----

            _Track[4, 0] = new Point(21, 19);
            addTrackDial(new Point(4, 0), 100, 5);
            addTrackDial(new Point(4, 0), 101, 0);
            addTrackDial(new Point(4, 0), 102, 5);
            addTrackDial(new Point(4, 0), 103, 5);
            addTrackDial(new Point(4, 0), 104, 0);
            addTrackDial(new Point(4, 0), 105, 5);
            addTrackDial(new Point(4, 0), 106, 0);

            _Track[4, 1] = new Point(48, 20);
            addTrackDial(new Point(4, 1), 107, 0);

            _Track[4, 2] = new Point(48, 22);

            _Track[4, 3] = new Point(55, 22);

            _Track[4, 4] = new Point(55, 17);

            _Track[4, 5] = new Point(54, 17);

            _Track[4, 6] = new Point(54, 13);

            _Track[4, 7] = new Point(58, 13);

            _Track[4, 8] = new Point(58, 40);

            _Track[4, 9] = new Point(45, 35);

            _Track[4, 10] = new Point(37, 35);

            _Track[4, 11] = new Point(37, 28);

            _Track[4, 12] = new Point(28, 28);

            _Track[4, 13] = new Point(28, 33);

            _Track[4, 14] = new Point(31, 33);

            _Track[4, 15] = new Point(31, 42);

            _Track[4, 16] = new Point(38, 42);

            _Track[4, 17] = new Point(38, 50);

            _Track[4, 18] = new Point(43, 50);

            _Track[4, 19] = new Point(43, 43);

            _Track[4, 20] = new Point(50, 43);

            _Track[4, 21] = new Point(50, 36);

            _Track[4, 22] = new Point(49, 30);

            _Track[4, 23] = new Point(41, 30);

            _Track[4, 24] = new Point(41, 34);

            _Track[4, 25] = new Point(47, 34);

            _Track[4, 26] = new Point(47, 32);

            _Track[4, 27] = new Point(45, 32);

            _Track[4, 28] = new Point(45, 31);

            _Track[4, 29] = new Point(37, 31);

            _Track[4, 30] = new Point(37, 27);

            _Track[4, 31] = new Point(33, 27);

            _Track[4, 32] = new Point(33, 20);

            _Track[4, 33] = new Point(28, 20);

            _Track[4, 34] = new Point(28, 16);

            _Track[4, 35] = new Point(16, 16);

            _Track[4, 36] = new Point(16, 10);

            _Track[4, 37] = new Point(13, 10);

            _Track[4, 38] = new Point(13, 5);

            _Track[4, 39] = new Point(6, 5);

            _Track[4, 40] = new Point(6, 1);

            _Track[4, 41] = new Point(19, 1);

            _Track[4, 42] = new Point(19, 4);

            _Track[4, 43] = new Point(22, 4);

            _Track[4, 44] = new Point(22, 1);

            _Track[4, 45] = new Point(29, 1);

            _Track[4, 46] = new Point(29, 8);

            addTrackDial(new Point(4, 46), 108, 5);
            addTrackDial(new Point(4, 46), 109, 0);

            _Lost[4] = 65;
            _LostPos[4] = new Point(29, 8);

        }

        /// <summary>
        /// Writes (dial, speaker) into the first slot of the step whose X is -1 and registers the
        /// dialog's speaker with the text object. Example: the four calls for step (0,0) fill slots
        /// 0 to 3 in call order, which is the order in which addDialog later hands them on.
        /// </summary>
        private void addTrackDial(Point track, int dial, int speaker)
        {
            int i = 0;
            while(_TrackDial[track.X, track.Y, i].X != -1 && i < 25)
            {
                i++;
            }
            if(i != 25)
            {
                _TrackDial[track.X, track.Y, i] = new Point(dial, speaker);
                _G.getText().setSpeaker(dial, speaker);
            }
        }

		protected void setAI(AI ai)
		{
			_AI = ai;
		}
		
		protected void setMap(Map map)
		{
			_Map = map;
		}


        internal Map getMap()
        {
            return _Map;
        }

        internal AI getAI()
        {
            return _AI;
        }

		internal Vector2 getCursor()
        {
            return _Cursor;
        }

        public Random getRandom()
        {
            return _Random;
        }

        internal int getGameKind()
        {
            return _GameKind;
        }

        internal void setGameKind(int val)
        {
            _GameKind = val;
        }


        /// <summary>
        /// Every cursor move ends here. The tile is recomputed, track progress is checked only in
        /// game kind 0, and the window is moved to follow the cursor.
        /// </summary>
        internal void setCursor(Vector2 val)
        {
            _Cursor = val;
            getCursorCase();
            if(getGameKind() == 0)
            {
                checkTrack();
            }
            _G.getWindow().setPos(getCursor());
        }

        private void checkTrack()
        {
            Point cursorCase = getCursorCase();
            Point trackCase = _TrackPos;
            if(trackCase.X == -1)
            {
                // With no active run, the cursor can start any unresolved track on its step 0
                // tile, or on its step 1 tile once found2 is set. A start clears lucidity and
                // progress, sets speed to _SpeedMin, registers the track's segments with the AI
                // and shows that step's dialogs. The loop does not stop at a match, so a later
                // track on the same tile would end up active.
                for (int i = 0; i < _TrackNb; i++)
                {
                    if(cursorCase.Equals(_Track[i,0]) && !_Resolved[i])
                    {
                        _Lucidity = 0;
                        _DonePath = 0;
						_Speed = _SpeedMin;
                        setFullPath(i);
                        setTrackPos(new Point(i, 0));
                        addDialog(i, 0);

                        _startTime = _G.getTime();

                        _Found[i] = true;
                    }

                    if (cursorCase.Equals(_Track[i, 1]) && !_Resolved[i] && _Found2[i])
                    {
                        _Lucidity = 0;
                        _DonePath = 0;
                        _Speed = _SpeedMin;
                        setFullPath(i);
                        setTrackPos(new Point(i, 1));
                        addDialog(i, 1);

                        _startTime = _G.getTime();

                        _Found[i] = true;
                    }
                }
            }
            else
            {
                if(trackCase.X != -1)
                {
                    // With an active run, this handles landing exactly on the next step's tile. If
                    // the step after it is (-1,-1), the tile is the last one: lucidity of 100 or
                    // more resolves the track and keeps its dialogs marked done (dialog 99), and
                    // anything less abandons the run and resets the dialogs (dialog 95).
                    if(cursorCase.Equals(_Track[trackCase.X,trackCase.Y+1]))
                    {
                        if(_Track[trackCase.X, trackCase.Y + 2].Equals(new Point(-1,-1)))
                        {
                            _DonePath = 0;
                            if(_Lucidity >= 100)
                            {
                                _Resolved[trackCase.X] = true;
                                addDialog(trackCase.X, trackCase.Y + 1);
                                resetPath(true);
                                _G.getText().setDialog(99, false);
                            }
                            else
                            {
                                resetPath(false);
                                _G.getText().setDialog(95, false);
                            }

                        }
                        // Going from step 0 to step 1 depends only on the tile, because
                        // setFullPath registers segments only from step 1 on. This adds one
                        // _MaxPath to progress and sets found2, so later runs can start at step 1.
                        if(trackCase.Y == 0)
                        {
                            _DonePath += _MaxPath;
                            _OldPath = -1;
                            if(trackCase.Y == 0)
                            {
                                _OldPath = 0;
                            }
                            _OldTime = 0;
                            addDialog(trackCase.X, trackCase.Y + 1);
                            setTrackPos(new Point(trackCase.X, trackCase.Y + 1));
                            _Found2[trackCase.X] = true;
                            _G.getText().setDialog(98, false);
                        }
                         
                    }
                    // From step 1 on, the step also advances when the AI gives a path value other
                    // than -1 for the cursor tile on segment Y+1, the segment leading from step
                    // Y+1 to Y+2. trackCase is a copy taken on entry, and the Y != 0 test keeps a
                    // step 0 to 1 move above from advancing twice in one call.
                    int path = getAI().getPath(trackCase.Y + 1, cursorCase);
                    if(path != -1 && trackCase.Y != 0)
                    {
                        _DonePath += _MaxPath;
                        _OldPath = -1;
                        if(trackCase.Y == 0)
                        {
                            _OldPath = 0;
                        }
                        _OldTime = 0;
                        addDialog(trackCase.X, trackCase.Y + 1);
                        setTrackPos(new Point(trackCase.X, trackCase.Y + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Marks every dialog attached to any step of the track as not done, so the track's dialog
        /// events count as unplayed again.
        /// </summary>
        private void resetDial(int track)
        {
            for (int i = 0; i < _IndiceNb; i++)
            {
                for (int j = 0; j < 25; j++)
                {
                    int dial = _TrackDial[track, i, j].X;
                    if(dial != -1)
                    {
                        _G.getText().setEventDone(dial,false);
                    }
                }
            }
        }

        /// <summary>
        /// Hands every filled dialog slot of one step to the text object, in slot order.
        /// </summary>
        private void addDialog(int x, int y)
        {
            for (int i = 0; i < 25; i++)
            {
                if(_TrackDial[x,y,i].X != -1)
                {
                    _G.getText().setDialog(_TrackDial[x, y, i].X, true);
                }
            }
        }

        /// <summary>
        /// Registers each segment from step 1 on with the AI as path i, running from step i to step
        /// i+1, and adds whatever _MaxPath holds after each registration. Example: track 0 gives 34
        /// segments; with _MaxPath 10, _FullPath is 340 and _Pas about 0.29, so 100 lucidity needs
        /// about 189 forward tiles with no losses.
        /// </summary>
        private void setFullPath(int num)
        {
            int i = 1;
            _FullPath = 0;
            while(i < _IndiceNb && _Track[num, i + 1].X != -1)
            {
                getAI().setPath(i, _Track[num, i], _Track[num, i + 1]);
                _FullPath += _MaxPath;
                i++;
            }
            _Pas = 100f / _FullPath;
        }

        public void setTrackPos(Point val)
        {
            _TrackPos = val;
        }

        public Point getTrackPos()
        {
            return _TrackPos;
        }

        private void setOldCase(Point pos)
        {
            _OldCase = pos;
        }

        /// <summary>
        /// At zoom 0.85 a tile is 68 times 0.85, which is 57.8 pixels.
        /// </summary>
        public void setCaseSize()
        {
            _CaseSize = new Vector2(68*_G.getZoom(), 68 * _G.getZoom());
        }

        internal Vector2 getCaseSize()
        {
            return _CaseSize;
        }

        internal virtual int getCursorType()
        {
            return 0;
        }

        /// <summary>
        /// Draws tiles uniformly in [0, size) until the map reports one as free under the three
        /// filters. After 1000 failed redraws it gives up and returns (-1,-1), so callers must
        /// check for that value.
        /// </summary>
        internal Point getRandomPos(bool water, bool owner, bool building)
        {
            // Renvoyer une case libre.
            int count = 0;
            Point pos = new Point(_Random.Next(getMap().getSize().X), _Random.Next(getMap().getSize().Y));
            while (!getMap().isFree(pos, water, owner, building) && count < 1000)
            {
                pos = new Point(_Random.Next(getMap().getSize().X), _Random.Next(getMap().getSize().Y));
                count++;
            }
            if (count == 1000)
            {
                // Ne devrait pas se produire.
                return new Point(-1, -1);
            }
            return pos;
        }

        /// <summary>
        /// Cycles through 0, 1, 2, 3 and back to 0. Entering kinds 1 to 3 sets the map to 24 by 24,
        /// while returning to 0 leaves the size as it is.
        /// </summary>
        internal void changeGameKind()
        {
            _GameKind++;
            if (_GameKind == 4)
            {
                _GameKind = 0;
            }
            if (_GameKind != 0)
            {
                _Map.setSize(new Point(24,24));
            }
        }
		
		internal void update()
		{
		
		}

        /// <summary>
        /// Tile n covers pixels from n*size - size/2 up to n*size + size/2, so tile centres sit on
        /// multiples of the tile size. Example at 57.8 pixels: x = 100 gives (100 + 28.9) / 57.8 =
        /// 2.23, which is tile 2. The int cast truncates toward zero, so positions down to 1.5
        /// tiles left of the origin still map to 0.
        /// </summary>
        internal Point getCaseFromPos(Vector2 pos)
        {
            Vector2 size = getCaseSize();
            int y = (int)((pos.Y + size.X/2) / size.X);
            int x = (int)((pos.X + size.X / 2) / size.X);
            return new Point(x, y);
        }



		
		public Point getCursorCase()
        {
            return getCaseFromPos(getCursor());
        }

		/// <summary>
		/// The kind is set first because the world number is read from the menu's campaign entry
		/// for that kind; the world is then built and the game started.
		/// </summary>
		internal virtual void resetWorld(int num)
        {
            setGameKind(num);
            int gameKind = getGameKind();
            int world = _G.getMenu().getCampaign(gameKind);
            setWorld(world);
            
			launchGame();
		}

		/// <summary>
		/// Resets everything, loads storage slot 1 and centres the cursor. Because setCursor runs
		/// checkTrack in kind 0, a track start on the centre tile would already trigger here.
		/// </summary>
		internal virtual void setWorld(int num)
        {
            reset();
            _G.getStorage().load(1);
            Point size = getMap().getSize();
            setCursor(new Vector2(size.X * getCaseSize().X / 2, size.Y * getCaseSize().X / 2));
            _G.getWindow().setPos(getCursor());
        }

        protected virtual void generateMap()
        {
            bool correct = false;
            while (!correct)
            {
                correct = true;
                reset();
            }

        }

        internal bool isPlayable()
        {
            if (!_G.isTrial())
                return true;
            return false;
        }

        /// <summary>
        /// Restarts the game clock, closes the menu and switches the menu to page 11.
        /// </summary>
        internal virtual void launchGame()
        {
            _G.resetTime();
            _G.getMenu().setMenu(false);
            _G.getMenu().setPage(11);
                
        }

		/// <summary>
		/// This base version returns (-1,-1) for every input; the method is virtual so derived
		/// classes can override it.
		/// </summary>
		public virtual Point getPrice(int player, Point pos, int action, int kind)
        {
            return new Point(-1, -1);
        }


		/// <summary>
		/// Moves the pixel cursor by the current speed along each pressed direction, so opposite
		/// keys cancel each other out. Track scoring happens only on a tile change that stays
		/// inside the map border, and only from step 1 of a run on.
		/// </summary>
		internal void moveCursor(bool down, bool right, bool up, bool left)
        {
            float speed = getSpeed();
            Vector2 cursor = getCursor();
            if (down)
                cursor.Y += speed;
            if (up)
                cursor.Y -= speed;
            if (left)
                cursor.X -= speed;
            if (right)
                cursor.X += speed;
            Point newPos = getCaseFromPos(cursor);

            if (!newPos.Equals(getCursorCase()) && getMap().inBorder(newPos))
            {
                _OldCase = getCursorCase();
                _OldTime = 0;

                // A move counts as forward when the new tile has a higher AI path value on the
                // active segment than the tile being left. Each forward tile multiplies speed by
                // 1.05 and adds 1.8 _Pas lucidity. Any other tile change, including one where
                // getPath gives -1, subtracts _Pas and multiplies speed by 0.925.
                if (getTrackPos().Y > 0)
                {
                    int y = getTrackPos().Y;
                    if (getTrackPos().X >= 0)
                    {
                        if (getAI().getPath(y, newPos) != -1)
                        {
                            _OldPath = getAI().getPath(y, newPos);
                        }
                    }
                    if (getTrackPos().X >= 0)
                    {
                        if (getAI().getPath(y, newPos) > getAI().getPath(y, getCursorCase()))
                        {
                            changeSpeed(1);
                            _Lucidity += _Pas * 1.8f;
                        }
                        else
                        {
                            _Lucidity -= _Pas;
                            changeSpeed(-1.5f);
                        }
                    }
                }
            }
            // In kind 1 the aim path is refreshed on every call, even without a tile change, and
            // it uses the tile the cursor occupies before this move.
            if (getGameKind() == 1)
            {
                setAim();
            }

            // A position whose tile lies outside the border is dropped, leaving the cursor where
            // it was.
            if (getMap().inBorder(newPos))
            {
                setCursor(cursor);
            }
        }

        /// <summary>
        /// Converts the mouse's screen position to a world position using the window's start
        /// offset. The half tile subtracted here cancels the half tile getCaseFromPos adds, so the
        /// aim tile is (mouse + start) / size truncated; mouse 120 with start 0 at 57.8 pixels
        /// gives tile 2. The result is stored as AI path 0, which track segments never use because
        /// they start at 1.
        /// </summary>
        private void setAim()
        {
            Vector2 caseSize = getCaseSize();
            Point mousePos = _G.getUI().getCursor();
            Vector2 aimPos = new Vector2(mousePos.X + _G.getWindow().getStart().X - caseSize.X / 2, mousePos.Y + _G.getWindow().getStart().Y - caseSize.X / 2);
            Point aimCase = getCaseFromPos(aimPos);
            if (getMap().inBorder(aimCase))
            {
                getAI().setPath(0, getCursorCase(), aimCase);
            }
        }

        /// <summary>
        /// Scales speed by val/20, so +1 gives +5 percent and -1.5 gives -7.5 percent, capped at 7.
        /// Starting from _SpeedMin 2.5, nine non-forward moves in a row bring it to about 1.24, at
        /// or below the 1.25 floor, which abandons the run with dialog 96.
        /// </summary>
        private void changeSpeed(float val)
        {
            _Speed += val * _Speed / 20;
            if (_Speed >_SpeedBase*2)
            {
                _Speed = _SpeedBase * 2;
            }
            if (_Speed <= _SpeedMin/2)
            {
                resetPath(false);
                _G.getText().setDialog(96, false);
            }
        }

        /// <summary>
        /// Ends the active run. On failure the track's dialogs are marked not done; on victory they
        /// stay done. _DonePath is left unchanged here, and checkTrack clears it.
        /// </summary>
        public void resetPath(bool victory)
        {
            if(!victory)
            {
                resetDial(_TrackPos.X);
            }
            _Speed = _SpeedBase;
            setTrackPos(new Point(-1, -1));
            _OldPath = -1;
            _Lucidity = 0;
        }

        /// <summary>
        /// Before step 1, meaning no run or a run still at step 0, speed is fixed at 3.5 in kind 0
        /// and 4.375 otherwise. Because _Speed applies only from step 1 on, the _SpeedMin set at a
        /// run's start matters only after step 1 is reached.
        /// </summary>
        private float getSpeed()
        {
            if (getTrackPos().Y < 1)
            {
                if (getGameKind() == 0)
                {
                    return _SpeedBase;
                }
                else
                {
                    return _SpeedBase * 1.25f;
                }

            }
            else
            {
                return _Speed;
            }
        }

        internal Point getOldCase()
        {
            return _OldCase;
        }

        internal int getOldPath()
        {
            return _OldPath;
        }

        internal int getDonePath()
        {
            return _DonePath;
        }

        internal int getFullPath()
        {
            return _FullPath;
        }

        internal int getMaxPath()
        {
            return _MaxPath;
        }

        internal void setMaxPath(int val)
        {
            _MaxPath = val;
        }
			
        internal float getOldTime()
        {
            return _OldTime;
        }

        internal int getSelect()
        {
            return _Select;
        }

        /// <summary>
        /// Wraps to the opposite end instead of taking a modulo: with 5 decorations, 0 - 1 gives 4
        /// and 4 + 3 gives 0.
        /// </summary>
        internal void changeSelect(int val)
        {
            _Select += val;
            if(_Select < 0)
            {
                _Select = _G.getGraphic().getDecoNb() - 1;
            }
            if(_Select > _G.getGraphic().getDecoNb() - 1)
            {
                _Select = 0;
            }
        }

        internal float getLucidity()
        {
            return _Lucidity;
        }

        /// <summary>
        /// Decays lucidity by 1.3 _Pas per call, clamped at 0; with _Pas 0.29 that is about 0.38
        /// per call.
        /// </summary>
        internal void updateLucidity()
        {
            _Lucidity -= 1.3f * _Pas;
            if(_Lucidity < 0)
            {
                _Lucidity = 0;
            }
        }

        /// <summary>
        /// The index is a track number from 0 to 99, and these per-track arrays exist only once
        /// reset has run.
        /// </summary>
        internal bool isResolved(int val)
        {
            return _Resolved[val];
        }

        internal Point getLostPos(int val)
        {
            return _LostPos[val];
        }


        internal int getLostNPC(int val)
        {
            return _Lost[val];
        }


        /// <summary>
        /// Accumulates time since the last tile change; moveCursor and checkTrack set it back to 0.
        /// </summary>
        internal void addOldTime(float val)
        {
            _OldTime += val;
        }

        internal bool isFound(int i)
        {
            return _Found[i];
        }

        internal bool isFound2(int i)
        {
            return _Found2[i];
        }

        /// <summary>
        /// Returns (-1,-1) for any step past a track's end, and for steps of tracks that reset left
        /// undefined.
        /// </summary>
        internal Point getTrack(int i, int step)
        {
            return _Track[i, step];
        }
    }
}
