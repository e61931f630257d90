using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    /// <summary>
    /// Read the text component of a serialized object
    /// </summary>
    public class OTextReader : ContentTypeReader<OText>
    {
        protected override OText Read(ContentReader input, OText O)
        {
            // Always builds a fresh object, ignoring any existing instance passed in.
            O = new OText();
            O.nb = input.ReadObject<int>();
            // Fields are read in the order they were written, so nb must come before text.
            O.text = input.ReadObject<string[]>();

            return O;
        }
    }
}
