/*
 * Holds a map as 3600 integers, all zero after construction.
 */
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie {
    public class SaveData {
        public int[] _Map;

        public SaveData() {
            _Map = new int[3600];
        }
    }
}
