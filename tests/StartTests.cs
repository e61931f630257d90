/*
 * Checks on the shared Game what the first run shows and what choosing French changes. It looks at
 * the page the fixture saw at start, the window and the language buttons, then at the page 1
 * labels and at Text after setLanguage(1).
 */
using Xunit;

namespace Diplomatie.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private Game _G;
        private GameFixture _Fixture;

        public StartTests(GameFixture fixture)
        {
            _Fixture = fixture;
            _G = fixture._G;
        }

        [Fact]
        public void startShowsTheLanguagePage()
        {
            Menu menu = _G.getMenu();
            Assert.Equal(0, _Fixture._StartPage);
            Assert.Equal("Loupe", _G.Window.Title);
            Assert.True(_G.isFullScreen());
            // The shared Game may be on any page by now, so the test opens page 0 itself before
            // reading its buttons.
            menu.setPage(0);
            Assert.Equal(2, menu.getButtonNb());
            Assert.Equal("English", menu.getButtonText(0));
            Assert.Equal("Français", menu.getButtonText(1));
        }

        [Fact]
        public void choosingFrenchLabelsPageOneFromText1()
        {
            Menu menu = _G.getMenu();
            // The calls of UI.checkPagePress for button 1 of page 0.
            _G.getText().setLanguage(1);
            menu.setPage(1);
            menu.init();
            _G.getAudio().chooseMusic();
            _G.RunOneFrame();

            Assert.Equal(1, menu.getPage());
            Assert.Equal("Jouer", menu.getButtonText(0));
            Assert.Equal("Quitter", menu.getButtonText(4));
            Assert.Equal("Jouer", _G.getText().getText(0));

            // The other tests read the English texts.
            _G.getText().setLanguage(0);
            // Calling init again makes the page 1 labels follow language 0 as well.
            menu.init();
        }
    }
}
