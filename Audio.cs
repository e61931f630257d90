/*
 * Loads sound effects and songs into fixed tables of 10 and plays them through the XNA SoundEffect
 * and MediaPlayer APIs. When playback has stopped and the menu is not on page 0, updateSlow picks
 * a new random song. Volumes are kept as integers from 0 to 10 and applied as a fraction of 1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    class Audio
    {
        protected Data _D;
        protected Game _G;
        private Song[] _Music;
        private SoundEffect[] _Sound;
        private int _MusicNb; 
        private int _SoundNb;
        /// <summary>
        /// Index of the current song; -1 before any is chosen.
        /// </summary>
        public int _Num = -1;
        int _MusicVolume = 6;
        int _SoundVolume = 6;

        public Audio(Game G, Data D)
        {
            _G = G;
            _D = D;
            _Music = new Song[10];
            _Sound = new SoundEffect[10];
        }

        public virtual void load(ContentManager content)
        {
            addSound(content, "music/sound/click");
        }
        /// <summary>
        /// Fills the next free slot; a table holds at most 10 entries.
        /// </summary>
        protected void addSound(ContentManager content, string s)
        {
            _Sound[_SoundNb] = content.Load<SoundEffect>(s);
            _SoundNb++;
        }
        protected void addMusic(ContentManager content, string s)
        {
            _Music[_MusicNb] = content.Load<Song>(s);
            _MusicNb++;
        }
        internal void updateSlow()
        {
            if (MediaPlayer.State == MediaState.Stopped && _G.getMenu().getPage() != 0)
                chooseMusic();
        }
        internal void playSound(int num)
        {
            _Sound[num].Play();
        }
        internal void playMusic(int num)
        {
            // A failure to start playback is written to the console instead of being thrown.
            try
            {
                MediaPlayer.Play(_Music[_Num]);
            }
            catch
            {
                Console.Write("MediaPlayer can't lauch a song\n");
            }
        }
        internal int getMusicVolume()
        {
            return _MusicVolume;
        }
        internal int getSoundVolume()
        {
            return _SoundVolume;
        }
        internal void setMusicVolume(int music)
        {
            _MusicVolume = music;
            MediaPlayer.Volume = music / 10.0f;
        }
        internal void setSoundVolume(int sound)
        {
            _SoundVolume = sound;
            SoundEffect.MasterVolume = sound / 10.0f;
        }
        /// <summary>
        /// Steps the volume down by 2 and wraps below zero: from 6 it goes 4, 2, 0, then -2 + 10 =
        /// 8, then 6.
        /// </summary>
        internal void changeMusicVolume()
        {

            _MusicVolume -= 2;
            if (_MusicVolume < 0)
                _MusicVolume += 10;
            MediaPlayer.Volume = _MusicVolume / 10.0f;
        }
        internal void changeSoundVolume()
        {
            _SoundVolume -= 2;
            if (_SoundVolume < 0)
                _SoundVolume += 10;
            SoundEffect.MasterVolume = _SoundVolume / 10.0f;
        }
        internal void chooseMusic()
        {
            // With no songs loaded, nothing is played.
            if (_MusicNb != 0)
            {
                Random random = _D.getRandom();
                int num = random.Next(_MusicNb);
                // Draws again until the index differs from the song that just played, so the same
                // song is not chosen twice in a row.
                while (_Num == num)
                        num = random.Next(_MusicNb);

                _Num = num;
                playMusic(_Num);
            }
        }
    }
}
