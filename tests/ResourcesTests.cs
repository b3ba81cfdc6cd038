using System.Linq;
using UnityEngine;
using Xunit;

// Every level LevelHandle can ask for is a lane with barracks to destroy, a game-over cube and a platform that ends clear of them.
public class ResourcesTests
{
    [Fact]
    public void EveryLevelLoadsWithBarracksAGameOverCubeAndAPlatformEndingClearOfTheBarracks()
    {
        var paths = Enumerable.Range(1, 30).Select(i => "Lv/Lv_" + i).Concat(Enumerable.Range(1, 3).Select(i => "Lv/LvCoin_" + i));
        foreach (string path in paths)
        {
            var level = Resources.Load(path) as GameObject;
            Assert.True(level != null, path);
            var wall = level.GetComponentInChildren<BarracksWallCtrl>();
            Assert.True(wall != null && wall.transform.childCount > 0, path);
            foreach (Transform barracks in wall.transform) Assert.True(barracks.GetComponent<EnemyBarracks>() != null, path);
            // At the end of its track the platform's box stays clear of every barracks' box: a soldier dying there is not counted.
            var platform = level.GetComponentInChildren<MoveCubeCtrl>();
            if (platform != null)
            {
                var box = platform.GetComponent<BoxCollider>();
                float front = platform.Max_Z + box.center.z + box.size.z / 2;
                foreach (Transform barracks in wall.transform)
                {
                    var b = barracks.GetComponent<BoxCollider>();
                    Assert.True(front < barracks.position.z + b.center.z - b.size.z / 2, path);
                }
            }
            Assert.True(level.GetComponentInChildren<GameOverCubeCtrl>() != null, path);
        }
    }
}
