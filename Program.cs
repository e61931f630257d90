namespace Diplomatie
{
    /// <summary>
    /// The game is disposed when Run returns or throws.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game game = new Game())
            {
                // FirstInit must run before Run, because it creates the graphics device manager
                // and applies saved settings.
                game.FirstInit();
                game.Run();
            }
        }
    }
}
