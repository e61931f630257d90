using System.Reflection;
using Xunit;

namespace Diplomatie.Tests
{
    /// <summary>
    /// One Game for the whole run, started as Program.Main starts it, with one frame run so that
    /// LoadContent has loaded the art. Needs an X display and ALSOFT_DRIVERS=null.
    /// </summary>
    public class GameFixture : System.IDisposable
    {
        internal Game _G;
        internal Data _D;
        internal int _StartPage;

        public GameFixture()
        {
            _G = new Game();
            _G.FirstInit();
            _G.RunOneFrame();
            _StartPage = _G.getMenu().getPage();
            // Game keeps its Data private; the tests drive it as UI and Update do.
            _D = (Data)typeof(Game).GetField("_D", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_G);
        }

        public void Dispose()
        {
            _G.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
