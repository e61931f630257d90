/*
 * Map data: integers x and y plus ground and deco arrays.
 */
namespace Diplomatie
{
    public class OMap
    {
        public int x;
        public int y;

        public int[] ground;
        public int[] deco;
    }
}
