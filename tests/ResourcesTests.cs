using System.Linq;
using UnityEngine;
using Xunit;

// Issue 4: every level LevelHandle can ask for is a lane with barracks to destroy and a game-over cube.
public class ResourcesTests
{
    [Fact]
    public void EveryLevelLoadsWithBarracksAndAGameOverCube()
    {
        var paths = Enumerable.Range(1, 30).Select(i => "Lv/Lv_" + i).Concat(Enumerable.Range(1, 3).Select(i => "Lv/LvCoin_" + i));
        foreach (string path in paths)
        {
            var level = Resources.Load(path) as GameObject;
            Assert.True(level != null, path);
            var wall = level.GetComponentInChildren<BarracksWallCtrl>(true);
            Assert.True(wall != null && wall.transform.childCount > 0, path);
            foreach (Transform barracks in wall.transform) Assert.True(barracks.GetComponent<EnemyBarracks>() != null, path);
            Assert.True(level.GetComponentInChildren<GameOverCubeCtrl>(true) != null, path);
        }
    }
}
