/*
 * Drives trail 0 of world 0 on the shared Game through Data and Text, calling the same methods
 * that input and Update call. frame is the single tick. stepTo repeats it until the cursor's case
 * changes, walkTo chains steps along X and then Y, and followRoute chains steps along the path
 * values from getAI. readDialogues empties the dialogue queue and returns the ids in order, so a
 * test can check what a move queued. The constructor resets world 0, so each test starts from the
 * same map, trail and cursor, whatever earlier tests did to the shared Game.
 */
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>
    /// Plays trail 0 of the shipped level with the calls that UI and Game.Update make: the arrow
    /// keys' moveCursor each frame, updateLucidity every 30th frame, Space's checkDialogue.
    /// </summary>
    [Collection("Game")]
    public class ExplorationTests
    {
        private Game _G;
        private Data _D;
        /// <summary>
        /// Counts frames for this instance only; xUnit makes one instance per test, so the 30-frame
        /// lucidity rhythm restarts with each test.
        /// </summary>
        private int _Frame;

        public ExplorationTests(GameFixture fixture)
        {
            _G = fixture._G;
            _D = fixture._D;
            // Page 1 button 0 leads to page 5, where Space starts the exploration.
            _G.getMenu().setPage(5);
            // Reloads the level and trail state, so every test starts with the cursor on case
            // 30,30.
            _D.resetWorld(0);
        }

        private void frame(Point dir, int decay)
        {
            // Each axis sets at most one of its two flags, so a zero component of dir presses no
            // key on that axis.
            _D.moveCursor(dir.Y > 0, dir.X > 0, dir.Y < 0, dir.X < 0);
            _Frame++;
            // With decay 1, updateLucidity runs once per 30 frames. With decay 20 it runs twenty
            // times per 30 frames, which the low-lucidity test needs. Decay 0 leaves lucidity to
            // moveCursor alone.
            if (_Frame % 30 == 0)
            {
                for (int i = 0; i < decay; i++)
                {
                    _D.updateLucidity();
                }
            }
        }

        private void stepTo(Point to, int decay)
        {
            Point from = _D.getCursorCase();
            // Sign keeps only the direction, so a target several cases away still presses one key
            // per axis. For example, from 30,30 to 29,32, dir is -1,1.
            Point dir = new Point(System.Math.Sign(to.X - from.X), System.Math.Sign(to.Y - from.Y));
            // Stops on the first frame the cursor leaves its case, which may be short of to;
            // walkTo and followRoute call it again until they arrive.
            while (_D.getCursorCase() == from)
            {
                frame(dir, decay);
            }
        }

        private void walkTo(Point to)
        {
            // Moves along X first, then along Y, each step with decay 1. From 30,30 to 29,32 this
            // passes 29,30 before reaching 29,32.
            while (_D.getCursorCase().X != to.X)
            {
                stepTo(new Point(to.X, _D.getCursorCase().Y), 1);
            }
            while (_D.getCursorCase().Y != to.Y)
            {
                stepTo(new Point(_D.getCursorCase().X, to.Y), 1);
            }
        }

        private List<int> readDialogues()
        {
            List<int> read = new List<int>();
            // getActual is read before checkDialogue because checkDialogue moves the queue on to
            // the next id.
            while (!_G.getText().noDialogue())
            {
                read.Add(_G.getText().getActual());
                _G.getText().checkDialogue();
            }
            return read;
        }

        /// <summary>
        /// Steps from case to case along the shown route until the trail ends; decay is the
        /// number of updateLucidity calls each 30th frame.
        /// </summary>
        private void followRoute(int decay)
        {
            // X is -1 once the trail is over, whether solved or lost. Y is the part of the trail
            // being followed, and it selects which path values getAI reads.
            while (_D.getTrackPos().X != -1)
            {
                int part = _D.getTrackPos().Y;
                Point cursor = _D.getCursorCase();
                int nb = _D.getAI().getPath(part, cursor);
                for (int dir = 0; dir < 4; dir++)
                {
                    Point next = _D.getMap().getNeighbor(cursor, dir);
                    // The next case is a map neighbour (X -1 means there is none in that
                    // direction) whose path value is one more than the current case's.
                    if (next.X != -1 && _D.getAI().getPath(part, next) == nb + 1)
                    {
                        stepTo(next, decay);
                        break;
                    }
                }
                // If no neighbour carries nb + 1, no step is taken and this fails the test instead
                // of looping forever.
                Assert.NotEqual(cursor, _D.getCursorCase());
            }
        }

        private void findFirstClue()
        {
            walkTo(new Point(29, 32));
            // Reaching 29,32 starts trail 0 at part 0 and queues dialogues 0 to 3; reaching 30,12
            // moves it on to part 1.
            Assert.Equal(new Point(0, 0), _D.getTrackPos());
            Assert.Equal(new List<int> { 0, 1, 2, 3 }, readDialogues());
            walkTo(new Point(30, 12));
            Assert.Equal(new Point(0, 1), _D.getTrackPos());
        }

        [Fact]
        public void resetWorldLoadsTheLevelAndCentresTheMagnifier()
        {
            Assert.Equal(11, _G.getMenu().getPage());
            Assert.Equal(new Point(30, 30), _D.getCursorCase());
            Assert.Equal(1, _D.getMap().getGround(new Point(0, 59)));
            Assert.Equal(0, _D.getMap().getDeco(new Point(59, 0)));
        }

        [Fact]
        public void followingTrailZeroToItsEndSolvesIt()
        {
            findFirstClue();
            // Arriving at 30,12 queued 4 and 98. Following the route with decay 1 then solves the
            // trail and ends on case 43,14.
            Assert.Equal(new List<int> { 4, 98 }, readDialogues());
            followRoute(1);
            Assert.True(_D.isResolved(0));
            Assert.Equal(new List<int> { 5, 6, 7, 8, 9, 99 }, readDialogues());
            Assert.Equal(new Point(43, 14), _D.getCursorCase());
        }

        [Fact]
        public void arrivingWithLowLucidityLosesTheTrail()
        {
            findFirstClue();
            readDialogues();
            // Twenty lucidity updates per 30 frames make the walk arrive with too little lucidity.
            // The trail ends unsolved and queues 95, and dialogue 0, already read, can be queued
            // again.
            followRoute(20);
            Assert.False(_D.isResolved(0));
            Assert.Equal(new List<int> { 95 }, readDialogues());
            Assert.True(_G.getText().setDialog(0, true));
        }

        [Fact]
        public void strayingUntilTooSlowLosesTheTrail()
        {
            findFirstClue();
            readDialogues();
            while (_D.getTrackPos().X != -1)
            {
                // Each step goes one case west along row 12, off the route, until the trail ends
                // with 96 rather than 95.
                stepTo(new Point(_D.getCursorCase().X - 1, 12), 1);
            }
            Assert.Equal(new List<int> { 96 }, readDialogues());
            Assert.True(_D.getCursorCase().X < 30);
        }

        [Fact]
        public void pushingAgainstTheBorderCostsNothing()
        {
            findFirstClue();
            readDialogues();
            // Puts the cursor at X 0 on its current row, so every left press pushes against the
            // border.
            _D.setCursor(new Vector2(0, _D.getCursor().Y));
            float lucidity = _D.getLucidity();
            for (int i = 0; i < 100; i++)
            {
                // Decay 0 keeps updateLucidity from running, so any change in lucidity could only
                // come from moveCursor.
                frame(new Point(-1, 0), 0);
            }
            Assert.Equal(0, _D.getCursorCase().X);
            Assert.Equal(lucidity, _D.getLucidity());
            Assert.Equal(new Point(0, 1), _D.getTrackPos());
        }

        [Fact]
        public void framesReuseTheCaseBorders()
        {
            FieldInfo border = typeof(Graphic).GetField("_Border", BindingFlags.NonPublic | BindingFlags.Instance);
            // Past 400 ms the old case's border has faded to its last shade.
            _D.addOldTime(1000);
            _G.RunOneFrame();
            object drawn = border.GetValue(_G.getGraphic());
            _G.RunOneFrame();
            // Same means the second frame drew with the very object the first frame left in
            // _Border, not a new one.
            Assert.Same(drawn, border.GetValue(_G.getGraphic()));
        }

        [Fact]
        public void abandonFromThePausePage()
        {
            findFirstClue();
            readDialogues();
            _G.getMenu().setPause(true);
            // The calls of UI.checkPagePress for button 5 of page 10.
            _G.getMenu().setPause(false);
            // Mirrors the button's guard: the trail is reset and 97 queued only while a trail is
            // active.
            if (_D.getTrackPos().X != -1)
            {
                _D.resetPath(false);
                _G.getText().setDialog(97, false);
            }
            Assert.Equal(new Point(-1, -1), _D.getTrackPos());
            Assert.Equal(new List<int> { 97 }, readDialogues());
        }

        [Fact]
        public void journalAndDialogueFramesDraw()
        {
            findFirstClue();
            // After findFirstClue the queue still holds 4, spoken by speaker 101, so this frame
            // draws a dialogue.
            Assert.Equal(4, _G.getText().getActual());
            Assert.Equal(101, _G.getText().getSpeaker(4));
            _G.RunOneFrame();
            _G.getMenu().setPage(12);
            readDialogues();
            // This frame draws page 12 with the queue empty; isFound(0) then shows that the first
            // clue was recorded.
            _G.RunOneFrame();
            Assert.True(_D.isFound(0));
        }
    }
}
