/*
 * Saves and loads two XML files in the Content folder next to the executable: kind 0 holds the
 * settings (volumes, full screen, resolution) and any other kind holds the map. saveData copies
 * the live state into the serializable objects before writing; after reading, loadData pushes the
 * objects back into the game. File errors are swallowed, and load reports success only when
 * reading and applying both complete.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;

namespace Diplomatie
{
    class Storage
    {
        protected Game _G;
        protected Data _D;
        private SaveInfo _Info;
        private SaveData _Data;
        private string _Path;

        public Storage(Game G, Data D)
        {
            _G = G;
            _D = D;
            _Info = new SaveInfo();
            _Data = new SaveData();

            getPath();
        }
        void getPath()
        {
            _Path = Assembly.GetExecutingAssembly().Location;
            _Path = Path.GetDirectoryName(_Path);
        }
        /// <summary>
        /// Kind 0 maps to "&lt;name&gt;.sav" and any other kind to "&lt;name&gt;.map", where the
        /// name is the game's name.
        /// </summary>
        string getFilename(int kind)
        {
            if (kind == 0)
            {
                return Path.Combine(_Path, "Content", _G.getName() + ".sav");
            }
            else
            {
                return Path.Combine(_Path, "Content", _G.getName() + ".map");
            }
        }
        internal bool load(int kind)
        {
            string Filename = getFilename(kind);
            if (File.Exists(Filename))
            {
                try
                {
                    using FileStream FS = File.Open(Filename, FileMode.Open, FileAccess.Read);
                    if (kind == 0)
                    {
                        XmlSerializer XS = new XmlSerializer(typeof(SaveInfo));
                        this._Info = (SaveInfo)XS.Deserialize(FS);
                    }
                    else
                    {
                        XmlSerializer XS = new XmlSerializer(typeof(SaveData));
                        _Data = (SaveData)XS.Deserialize(FS);
                    }
                    // The state is applied before the stream is closed; an exception while
                    // applying also returns false, and the stream is closed as the try ends.
                    loadData(kind);
                    FS.Close();
                    return true;
                }
                catch
                {

                }
            }
            return false;
        }
        internal void save(int kind)
        {
            // The objects are filled before the file is created, so a write failure leaves the
            // in-memory copy current but the file unchanged.
            saveData(kind);
            string Filename = getFilename(kind);
            try
            {
                using FileStream FS = File.Create(Filename);
                if (kind == 0)
                {
                    XmlSerializer XS = new XmlSerializer(typeof(SaveInfo));
                    XS.Serialize(FS, this._Info);
                }
                else
                {
                    XmlSerializer XS = new XmlSerializer(typeof(SaveData));
                    XS.Serialize(FS, this._Data);
                }
                FS.Close();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Each map cell is packed as ground + 10 * deco, indexed row-major by i + j * width. For
        /// example, ground 3 with deco 5 is stored as 53, and ground 3 with deco -1 as -7.
        /// </summary>
        public virtual void saveData(int kind)
        {
            if (kind == 0)
            {
                _Info._Music = _G.getAudio().getMusicVolume();
                _Info._Sound = _G.getAudio().getSoundVolume();
                _Info._FullScreen = _G.isFullScreen();
                // Only the width is stored; loadData rebuilds the height from it.
                _Info._Resolution = _G.getResolution().X;
                return;
            }


            int value = 0;
            // _Data._Map is indexed as i + j * width, so its length must cover the whole map.
            for (int i = 0; i < _D.getMap().getSize().X; i++)
            {
                for (int j = 0; j < _D.getMap().getSize().Y; j++)
                {
                    Point pos = new Point(i, j);
                    int num = i + j * _D.getMap().getSize().X;
                    value = _D.getMap().getGround(pos);
                    int deco = _D.getMap().getDeco(pos);
                    value += 10 * deco;
                    _Data._Map[num] = value;
                }
            }

        }
        public virtual void loadData(int kind)
        {
            if (kind == 0)
            {
                _G.getAudio().setMusicVolume(_Info._Music);
                _G.getAudio().setSoundVolume(_Info._Sound);
                _G.setFullScreen(_Info._FullScreen);
                // The height is three quarters of the width, matching the 4:3 modes that
                // changeResolution picks: 1024 gives 768.
                _G.setResolution(new Point(_Info._Resolution, _Info._Resolution * 3 / 4));
                return;
            }
            // The map is always rebuilt at 60 by 60, whatever size was saved; setSize also
            // reallocates the grid and resets the AI.
            int taille = 60;

            Point size = new Point(taille, taille);
            _D.getMap().setSize(size);

            for (int i = 0; i < _D.getMap().getSize().X; i++)
            {
                for (int j = 0; j < _D.getMap().getSize().Y; j++)
                {
                    Point pos = new Point(i, j);
                    int num = i + j * _D.getMap().getSize().X;
                    // This reverses the packing in saveData: 53 gives deco 5 and ground 3, -7 gives
                    // deco -1 and ground 3.
                    int deco = (int)System.Math.Floor(_Data._Map[num] / 10.0);
                    int ground = _Data._Map[num] - deco * 10;
                    _D.getMap().setGround(pos, ground);
                    _D.getMap().setDeco(pos, deco);
                }
            }
        }
    }
}
