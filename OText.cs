/*
 * Text data holding an integer nb and a string array.
 */
namespace Diplomatie
{
    public class OText 
    {
        public int nb;
        public string[] text;
    }
}
