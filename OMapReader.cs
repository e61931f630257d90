/*
 * Deserializes an OMap from compiled content by reading its four fields in stream order.
 */
using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    public class OMapReader : ContentTypeReader < OMap >
    {
        protected override OMap Read(ContentReader input, OMap O)
        {
            // Any existing instance passed in is replaced, never reused.
            O = new OMap();
            O.x = input.ReadObject<int>();
            O.y = input.ReadObject<int>();
            O.ground = input.ReadObject<int[]>();
            O.deco = input.ReadObject<int[]>();

            return O;
        }
    }
}
