/*
 * Checks Text's dialogue queue. A once dialogue is refused after it has been queued, while a plain
 * one can be queued twice. A full queue of ten refuses the next id until checkDialogue shifts it.
 * The constructor calls reset() because the Text is shared.
 */
using Xunit;

namespace Diplomatie.Tests
{
    [Collection("Game")]
    public class TextTests
    {
        private Text _Text;

        public TextTests(GameFixture fixture)
        {
            _Text = fixture._G.getText();
            _Text.reset();
        }

        [Fact]
        public void onceDialogueQueuesOnlyOnce()
        {
            Assert.True(_Text.setDialog(3, true));
            Assert.False(_Text.setDialog(3, true));
            Assert.True(_Text.setDialog(4, false));
            Assert.True(_Text.setDialog(4, false));
            Assert.Equal(3, _Text.getActual());
        }

        [Fact]
        public void fullQueueRefusesAndSpaceShiftsIt()
        {
            for (int i = 0; i < 10; i++)
            {
                Assert.True(_Text.setDialog(10 + i, false));
            }
            // The eleventh id is refused, and the ten come out in the order they were queued.
            Assert.False(_Text.setDialog(20, false));
            Assert.False(_Text.noDialogue());
            for (int i = 0; i < 10; i++)
            {
                Assert.Equal(10 + i, _Text.getActual());
                _Text.checkDialogue();
            }
            Assert.True(_Text.noDialogue());
            // An empty queue reports -1.
            Assert.Equal(-1, _Text.getActual());
        }
    }
}
