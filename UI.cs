/*
 * Turns mouse, keyboard and first-gamepad input into game and menu actions once per frame.
 * checkControl captures new device states, routes input by menu mode and dialogue state, runs the
 * page handler, and then copies new states into old. newAction checks compare new against old to
 * detect a press only on its first frame. Named inputs try mouse buttons first and then key names.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie {
    class UI {
        protected Game          _G;
        protected Data          _D;

        public GamePadState     _PadOld;
        public GamePadState     _PadNew;

        MouseState              _MouseOld;
        MouseState              _MouseNew;
        
        KeyboardState           _KeyOld;
        KeyboardState           _KeyNew;

        public UI(Game G, Data D) {
            _G = G;
            _D = D;

            _PadOld = GamePad.GetState(PlayerIndex.One);
            _PadNew = GamePad.GetState(PlayerIndex.One);

            _MouseOld = Mouse.GetState();
            _MouseNew = Mouse.GetState();

            _KeyOld = Keyboard.GetState();
            _KeyNew = Keyboard.GetState();
        }

        // GENERAL
        public bool             check(string s, bool press, bool newAction) {
            // "A", "B" and "X" fire from either a mouse button or the key with that name.
            if (checkMouse(s, press, newAction)) { return true; }
            if (checkKey(s, press, newAction)) { return true; }
            return false;
        }
        public bool             checkKey(string s, bool press, bool newAction) {
            // A key matches when its Keys name equals s or "D" plus s, so "1" matches the top-row
            // key D1.
            bool New = false;
            Keys[] k = _KeyNew.GetPressedKeys();
            for (int i = 0; i < k.Length; i++) {
                if (k[i].ToString() == s || k[i].ToString() == "D" + s) { New = true; }
            }
            bool Old = false;
            k = _KeyOld.GetPressedKeys();
            for (int i = 0; i < k.Length; i++) {
                if (k[i].ToString() == s || k[i].ToString() == "D" + s) { Old = true; }
            }
            return check(press, newAction, New, Old);
        }
        /// <summary>
        /// With scale 2, a mouse at (400, 300) gives (200, 150), the space in which menu buttons
        /// are placed.
        /// </summary>
        internal Point          getCursor() { return new Point((int)(_MouseNew.X / _G.getScale()), (int)(_MouseNew.Y / _G.getScale())); }

        public void             setNewState() {
            _MouseNew = Mouse.GetState();
            _KeyNew = Keyboard.GetState();
            _PadNew = GamePad.GetState(PlayerIndex.One);
        }
        public void             setOldState() {
            // This must run after every check of the frame; if it runs earlier, newAction checks
            // fail.
            _MouseOld = _MouseNew;
            _KeyOld = _KeyNew;
            _PadOld = _PadNew;
        }
        // CONTROL
        public virtual void     checkGamePress() {
            Point pos = getCursor();
            if (_G.inGameArea(pos)) { checkTilePress(); }
            checkKeyPress();
        }
        private void checkKeyPress() {
                if (_G.getMenu().getPage() != 12) {
                    // Held keys, not new presses, so the cursor keeps moving while a key is down;
                    // skipped on page 12, the journal page.
                    bool down = check("Down", true, false);
                    bool right = check("Right", true, false);
                    bool up = check("Up", true, false);
                    bool left = check("Left", true, false);
                   _D.moveCursor(down, right, up, left);
                }

                // F1 switches between pages 11 and 12 and does nothing on other pages.
                bool journal = check("F1", true, true);
                if (journal) {
                    if (_G.getMenu().getPage() == 11) {
                        _G.getMenu().setPage(12);
                    } else if (_G.getMenu().getPage() == 12) {
                        _G.getMenu().setPage(11);
                    }
                }
                check("Esc", true, false);
        }
        protected virtual void  checkTilePress() {
            if (_D.getGameKind() == 1 && !_G.getMenu().inPause()) {
                Vector2 size = _D.getCaseSize();
                // Cursor to map coordinates: add the window scroll start, subtract the game area
                // offset, and shift both axes by half a case width.
                Vector2 pos = new Vector2(getCursor().X + _G.getWindow().getStart().X - _G.getGameArea().X - size.X / 2, getCursor().Y + _G.getWindow().getStart().Y - _G.getGameArea().Y - size.X / 2);
                Point p = _D.getCaseFromPos(pos);

                // A held "A" keeps placing decoration while dragging, while "B" acts once per new
                // press.
                if (check("A", true, false)) { _D.getMap().setDeco(p, _D.getSelect()); }
                if (check("B", true, true)) {
                    int type = _D.getMap().getGround(p);
                    // A value below 1 goes up by one, so 0 becomes 1, and any other value becomes
                    // 0.
                    if (type < 1) {
                        _D.getMap().setGround(p, type+1);
                    } else {
                        _D.getMap().setGround(p, 0);
                    }
                }
            }
        }
        internal void           checkControl() {
            // Outside the main menu, gameplay input runs only with no dialogue and no pause;
            // otherwise Space advances the dialogue, and this includes the paused case.
            setNewState();
            if (!_G.getMenu().inMenu()) {
                if (_G.getText().noDialogue() && !_G.getMenu().inPause()) {
                    checkGamePress();
                    checkWindow();

                    if (check("Escape", true, false)) { _G.getMenu().setPause(true); }
                } else {
                    if (check("Space", true, true)) { _G.getText().checkDialogue(); }
                }
            }
            checkPagePress();
            setOldState();
        }
        public bool             checkMouse(string s, bool press, bool newAction) {
            // Other names return false so that checkKey handles them.
            if (s.CompareTo("A") == 0) {
                bool New = _MouseNew.LeftButton == ButtonState.Pressed;
                bool Old = _MouseOld.LeftButton == ButtonState.Pressed;
                return check(press, newAction, New, Old);
            }
            if (s.CompareTo("X") == 0)
            {
                bool New = _MouseNew.MiddleButton == ButtonState.Pressed;
                bool Old = _MouseOld.MiddleButton == ButtonState.Pressed;
                return check(press, newAction, New, Old);
            }
            if (s.CompareTo("B") == 0)
            {
                bool New = _MouseNew.RightButton == ButtonState.Pressed;
                bool Old = _MouseOld.RightButton == ButtonState.Pressed;
                return check(press, newAction, New, Old);
            }
            return false;
        }
        private bool            check(bool press, bool newAction, bool New, bool Old) {
            // With newAction, returns true only on the frame the state changes toward press.
            // Without it, a held input returns true every frame.
            if (newAction) {
                if (press == New && New == !Old) { return true; }
            } else {
                if (press == New) { return true; }
            }
            return false;
        }
        public void             checkWindow() {
            // Moves one step per frame, however far the wheel turned.
            if (_MouseNew.ScrollWheelValue > _MouseOld.ScrollWheelValue) { _D.changeSelect(1); }
            if (_MouseNew.ScrollWheelValue < _MouseOld.ScrollWheelValue) { _D.changeSelect(-1); }
        }
        internal virtual void   checkPagePress() {
            Menu menu = _G.getMenu();
            // Outside the main menu, index 0 takes priority. From pages below 10 it pauses, and
            // page 3 also saves to slot 0. On page 10 it resumes only while the game is running.
            menu.checkButton();
            int page = menu.getPage();
            int button = menu.getButton();
            if (!_G.getMenu().inMenu() && button == 0) {
                if (check("A", true, true)) {
                    if (page < 10) {
                        _G.getMenu().setPause(true);
                        if (page == 3) { _G.getStorage().save(0); }
                    } else {
                        if (_G.getMenu().inGame() && page == 10) { _G.getMenu().setPause(false); }
                    }
                }
            } else if (page == 0) {
                // The button index becomes the language, and init then rebuilds the texts.
                if (check("A", true, true) && button != -1) {
                    _G.getText().setLanguage(button);
                    menu.setPage(1);
                    menu.init();
                    _G.getAudio().chooseMusic();
                }
            } else if (page == 1) {
                if (check("A", true, true)) {
                    if (button == 0) { menu.setPage(5); }
                    if (button == 2) { menu.setPage(3); }
                    if (button == 3) { menu.setPage(4); }
                    if (button == 4)   { _G.Exit(); }
                    if (button == 5)    { _D.resetWorld(1); }
                }
            } else if (page == 2) {
                if (check("A", true, true)) {
                    if (button == 0) { menu.setPage(1); }
                }
            } else if (page == 3) {
                if (check("A", true, true) && button != -1) {
                    // Index 0 saves to slot 0 and returns to page 1. Index 2 plays sound 0 after
                    // changing the volume.
                    if (button == 0) {
                        _G.getStorage().save(0);
                        menu.setPage(1);
                    } else if (button == 1) { _G.getAudio().changeMusicVolume(); } else if (button == 2) {
                        _G.getAudio().changeSoundVolume();
                        _G.getAudio().playSound(0);
                    } else if (button == 3) { _G.changeFullScreen(); } else if (button == 4) { _G.changeResolution(false); }
                }
            } else if (page == 4) {
                if (check("A", true, true)) {
                    menu.setPage(1);
                }
            } else if (page == 5) {
                if (check("Space", true, true)) { _D.resetWorld(0); }
            } else if (page == 10) {
                if (check("A", true, true)) {
                    // Index 2 saves to slot 1, sets game kind 0 and shows page 4 in place of the
                    // page 1 set by setMenu.
                    if (button == 1 && _G.getMenu().inGame()) { _G.getMenu().setPause(false); } else if (button == 2) {
                        _G.getStorage().save(1);
                        _G.getMenu().setMenu(true);
                        menu.setPage(4);
                        _D.setGameKind(0);
                    }

                    else if (button == 3) { } else if (button == 4) { menu.setPage(3); } else if (button == 5) {
                        // When a track is set, meaning X is not -1, this clears the path and shows
                        // dialogue 97.
                        _G.getMenu().setPause(false);
                        if (_D.getTrackPos().X != -1) {
                            _D.resetPath(false);
                            _G.getText().setDialog(97, false);
                        }
                    }
                }
            }
        }
    }
}
