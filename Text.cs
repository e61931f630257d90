/*
 * Holds the interface strings and the dialogue lines of the chosen language, plus a queue of up to
 * 10 pending dialogue events with the one shown at index 0. setDialog appends an event unless it
 * was already marked done. checkDialogue drops the head and shifts the rest forward, and
 * noDialogue tells Game.Update whether to pause the game state.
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
    class Text
    {
        protected Game _G;
        protected Data _D;
        private string[] _Text;
        private string[,] _Dialog;
        private bool[] _EventDone;
        protected int[] _Speaker;
        private int _Language;
        /// <summary>
        /// Queue of event numbers; -1 marks an empty slot, and entries always sit packed from index
        /// 0.
        /// </summary>
        private int[] _ToRead;
        private int _EventNb;

        public Text(Game G, Data D)
        {
            _G = G;
            _D = D;
            reset();
        }
        public virtual void reset()
        {
            _ToRead = new int[10];
            for (int i = 0; i < 10; i++)
                _ToRead[i] = -1;


            // _EventNb is 0 until init runs, so at construction this array is empty and is sized
            // only by a reset after init.
            _EventDone = new bool[_EventNb];
        }
        public string getText(int num)
        {
            return _Text[num];
        }
        internal string getDialog(int num, int row)
        {
            return _Dialog[num, row];
        }
        internal void setEventDone(int num, bool done)
        {
            _EventDone[num] = done;
        }
        public int getSpeaker(int val)
        {
            return _Speaker[val];
        }
        internal void setLanguage(int val)
        {
            _Language = val;
        }
        public int getActual()
        {
            return _ToRead[0];
        }
        public void setSpeaker(int num, int value)
        {
            _Speaker[num] = value;
        }
        public void init()
        {
            OText o = _G.Content.Load<OText>("Language/text" + _Language);
            int nb= o.nb;
            _Text = new string[nb];
            for (int i = 0; i < nb; i++)
            {
                _Text[i] = o.text[i];
            }
            OText o2 = _G.Content.Load<OText>("Language/Dial" + _Language);
            // The dialogue file holds 7 entries per event; the first entry of each group is
            // skipped and the other 6 become its rows. With nb = 21 there are 3 events, and event
            // 1, row 0 reads text[8].
            _EventNb = o2.nb/7;
            _Dialog = new string[_EventNb, 6];
            for (int i = 0; i < _EventNb; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    _Dialog[i, j] = o2.text[1 + i * 7 + j];
                }
            }


            _Speaker = new int[_EventNb];
             for (int i = 0; i < _EventNb; i++)
                 _Speaker[i] = -1;

        }
        /// <summary>
        /// Returns false when the event is done or the queue already holds 10 entries. The event is
        /// marked done only when once is true, so a repeatable event can be queued again.
        /// </summary>
        public bool setDialog(int val, bool once)
        {
            if (!_EventDone[val])
            {
                int i = 0;
                while (i < 10 && _ToRead[i] != -1)
                    i++;

                if (i != 10)
                {
                    setEventDone(val, once);
                    _ToRead[i] = val;
                    return true;
                }
            }
            return false;
        }
        internal void checkDialogue()
        {
            if (_ToRead[0] != -1)
            {
                // Drops the shown event and moves each later entry forward by one, freeing the
                // last slot.
                for (int i = 0; i < 9; i++)
                    _ToRead[i] = _ToRead[i + 1];
                _ToRead[9] = -1;
            }
        }
        internal bool noDialogue()
        {
            if (_ToRead[0] != -1)
                return false;

            return true;
        }

    }
}
