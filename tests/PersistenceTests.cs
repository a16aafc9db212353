/*
 * Writes honey dew, a level completion and a sound switch through PersistenceManager, then opens a
 * new FileStreamStorage over the same folder to read them back; finally it cuts SaveGame.dat in
 * half and expects a fresh profile on the next load.
 */
using System.IO;
using System.Linq;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using Xunit;

namespace Tests
{
    public class PersistenceTests
    {
        [Fact]
        public void ProfileIsSavedToTheFileAndReadBack()
        {
            using (GameHost host = new GameHost())
            {
                PersistenceManager.SetHoneyDewAmount(250);
                LevelCompletionData data = new LevelCompletionData { stars = 2, remainigHoneyPots = 3, playTime = 120 };
                data.starData.honeyPotStarUnlocked = true;
                PersistenceManager.SetLevelCompleted("IntroLevel", data);
                PersistenceManager.SetSoundEnabled(false);

                // A new FileStreamStorage reads the profile from the save folder again, so the
                // asserts below check what reached the file.
                GameHost.UseStorage(new FileStreamStorage());

                Assert.Equal(250, PersistenceManager.GetHoneyDewAmount());
                Assert.True(PersistenceManager.IsLevelCompleted("IntroLevel"));
                LevelCompletionData loaded;
                Assert.True(PersistenceManager.GetLevelCompletionData("IntroLevel", out loaded));
                Assert.Equal(2, loaded.stars);
                Assert.True(loaded.starData.honeyPotStarUnlocked);
                Assert.False(PersistenceManager.IsSoundEnabled());

                // A save file cut off in the middle gives a new profile, not a start that fails.
                string savePath = Path.Combine(host.saveFolder, "SaveGame.dat");
                byte[] saved = File.ReadAllBytes(savePath);
                // Keeps the first half of the bytes by integer division, e.g. 101 bytes keep 50;
                // loading such a file gives a new profile with IntroLevel not completed.
                File.WriteAllBytes(savePath, saved.Take(saved.Length / 2).ToArray());
                GameHost.UseStorage(new FileStreamStorage());
                Assert.False(PersistenceManager.IsLevelCompleted("IntroLevel"));
            }
        }
    }
}
