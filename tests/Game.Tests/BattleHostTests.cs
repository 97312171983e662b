using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle scene through the host: a mission started as the menu starts it
    /// announces its waves, and its units spawn and walk the path.
    /// </summary>
    public class BattleHostTests
    {
        public BattleHostTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            TestHost.Fresh("battle_host_");
        }

        [Fact]
        public void MissionStartAnnouncesWavesAndUnitsWalk()
        {
            Host.Start();
            MissionManager.Link.StartMission(0);
            Engine.Run(1f);
            Assert.Equal("Level_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            int waves = UnitPoolSpawner.Link.WavesCount;
            Assert.True(waves > 0);

            // The first level opens with the help window, which pauses the game until closed.
            Assert.Equal("", Error(Host.Execute("call TowerHelper Click")));
            // The player sends the first wave at once.
            Assert.Equal("", Error(Host.Execute("call GameSceneButtons ForceButtonClick")));
            Engine.Run(3f);

            UILabel waveLabel = Host.Find("WaveLabel").GetComponent<UILabel>();
            Assert.EndsWith("1/" + waves, waveLabel.text);
            UnitBase[] units = UnityEngine.Object.FindObjectsOfType<UnitBase>();
            Assert.NotEmpty(units);
            Vector3 entrance = Host.Find("Entrance").transform.position;
            Assert.Contains(units, u => (u.transform.position - entrance).magnitude > 2f && u.IsMoving);
        }

        private static string Error(string output)
        {
            return output != null && output.StartsWith("error") ? output : "";
        }
    }
}
