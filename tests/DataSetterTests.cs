// DataSetter's debug toggles, run by its Start as the scene holds it, and GetLevelID.
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs DataSetter's toggles through its Start on the first frame and checks their effects on
    /// PlayerPrefs and GameData.json.
    /// </summary>
    public class DataSetterTests : Stage
    {
        private Data Saved()
        {
            return JsonMapper.ToObject<Data>(File.ReadAllText(Path.Combine(Folder, "GameData.json")));
        }

        [Fact]
        public void StartClearsSkinKeysButTheFirstAndRewritesGuideAndBestScore()
        {
            File.WriteAllText(Path.Combine(Folder, "GameData.json"),
                JsonMapper.ToJson(new Data { isGuidePass = true, highestScore_Stack = 500 }));
            // Both skin keys for three skins; only Normal's survive Start.
            foreach (string skin in new[] { "Normal", "Tennis", "EightBall" })
            {
                PlayerPrefs.SetInt("SkinUnlockShow_" + skin, 1);
                PlayerPrefs.SetInt("SkinUnlockHasShown_" + skin, 1);
            }
            DataSetter setter = Make<DataSetter>();
            setter.levelID = "12";
            // Set before the first frame, so Start sees them.
            setter.deleteSkinUnlockData = setter.deleteGuideRecord = true;
            setter.deleteHighestScore = setter.setHighestScore = true;
            setter.highestScore = 120;
            Frames(1);

            Assert.True(PlayerPrefs.HasKey("SkinUnlockShow_Normal") && PlayerPrefs.HasKey("SkinUnlockHasShown_Normal"));
            foreach (string skin in new[] { "Tennis", "EightBall" })
                Assert.False(PlayerPrefs.HasKey("SkinUnlockShow_" + skin) || PlayerPrefs.HasKey("SkinUnlockHasShown_" + skin));
            Assert.False(Saved().isGuidePass);
            // With both delete and set on, the saved best score ends at 120, not 0.
            Assert.Equal(120, Saved().highestScore_Stack);
            Assert.Equal("12", setter.GetLevelID());

            // A second setter with only the delete flag clears the best score to 0.
            Make<DataSetter>().deleteHighestScore = true;
            Frames(1);
            Assert.Equal(0, Saved().highestScore_Stack);
        }
    }
}
