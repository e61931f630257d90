// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices namespace, which MonoGame does not
// have. The game's files name it in a using line and call none of its members, so it is empty.
namespace Microsoft.Xna.Framework.GamerServices
{
}
