/*
 * Round-trips the settings file and the map file through Storage on the shared Game. The volume
 * test sets both volumes to 6, changes them as page 3 would, saves with save(0), overwrites them,
 * and expects load(0) to bring back 8 and 4. Once the settings file is deleted, load(0) reports
 * false. The map test edits world 1, saves with save(1), and checks that resetWorld(1) reads the
 * edits back. It then writes the shipped map bytes back, so later tests and runs see the original
 * level.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace Diplomatie.Tests
{
    [Collection("Game")]
    public class StorageTests
    {
        private Game _G;
        private Data _D;

        public StorageTests(GameFixture fixture)
        {
            _G = fixture._G;
            _D = fixture._D;
        }

        private string contentFile(string name)
        {
            // The settings and map files are looked up in the Content folder beside the test
            // assembly.
            return Path.Combine(AppContext.BaseDirectory, "Content", name);
        }

        [Fact]
        public void optionVolumesComeBackFromTheSettingsFile()
        {
            Audio audio = _G.getAudio();
            audio.setMusicVolume(6);
            audio.setSoundVolume(6);
            // Page 3: button 1 four times, button 2 once, then back (button 0) saves.
            for (int i = 0; i < 4; i++)
            {
                audio.changeMusicVolume();
            }
            audio.changeSoundVolume();
            audio.playSound(0);
            _G.getStorage().save(0);
            // Overwriting the volumes after saving means the asserts below can pass only if
            // load(0) restores them.
            audio.setMusicVolume(6);
            audio.setSoundVolume(6);

            Assert.True(_G.getStorage().load(0));
            Assert.Equal(8, audio.getMusicVolume());
            Assert.Equal(4, audio.getSoundVolume());
            Assert.True(_G.isFullScreen());

            File.Delete(contentFile("Loupe.sav"));
            Assert.False(_G.getStorage().load(0));
        }

        [Fact]
        public void editedMapSurvivesSaveAndTheNextWorld()
        {
            string map = contentFile("Loupe.map");
            // Kept in memory so that finally can restore the shipped map even if an assert fails.
            byte[] shipped = File.ReadAllBytes(map);
            try
            {
                _D.resetWorld(1);
                Map m = _D.getMap();
                // The wheel, then the left button (checkTilePress) on case 3,4.
                _D.changeSelect(1);
                m.setDeco(new Point(3, 4), _D.getSelect());
                m.setGround(new Point(5, 6), 0);
                m.setDeco(new Point(8, 9), -1);
                _D.moveCursor(false, true, false, false);
                // The case the cursor reaches after one step right has path value 0 in part 0.
                Assert.Equal(0, _D.getAI().getPath(0, _D.getCursorCase()));
                _G.RunOneFrame();
                // The pause page's quit (button 2) saves the map.
                _G.getStorage().save(1);

                _D.resetWorld(1);
                // changeSelect(1) left the selection at 3, and case 3,4 keeps ground 1 under its
                // new deco.
                Assert.Equal(3, m.getDeco(new Point(3, 4)));
                Assert.Equal(1, m.getGround(new Point(3, 4)));
                Assert.Equal(0, m.getGround(new Point(5, 6)));
                Assert.Equal(-1, m.getDeco(new Point(8, 9)));
            }
            finally
            {
                File.WriteAllBytes(map, shipped);
            }
        }
    }
}
