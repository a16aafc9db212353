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

                GameHost.UseStorage(new FileStreamStorage());

                Assert.Equal(250, PersistenceManager.GetHoneyDewAmount());
                Assert.True(PersistenceManager.IsLevelCompleted("IntroLevel"));
                LevelCompletionData loaded;
                Assert.True(PersistenceManager.GetLevelCompletionData("IntroLevel", out loaded));
                Assert.Equal(2, loaded.stars);
                Assert.True(loaded.starData.honeyPotStarUnlocked);
                Assert.False(PersistenceManager.IsSoundEnabled());
            }
        }
    }
}
