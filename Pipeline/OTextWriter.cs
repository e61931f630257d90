using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace Diplomatie
{
    /// <summary>
    /// Writes an OText in the order that OTextReader reads it: nb, then text.
    /// </summary>
    [ContentTypeWriter]
    public class OTextWriter : ContentTypeWriter<OText>
    {
        protected override void Write(ContentWriter output, OText value)
        {
            output.WriteObject(value.nb);
            output.WriteObject(value.text);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return "Diplomatie.OTextReader, Diplomatie";
        }
    }
}
