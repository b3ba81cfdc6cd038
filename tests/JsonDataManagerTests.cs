/*
 * Checks one save-and-load round trip through the shared JsonDataManager singleton: values set on
 * its data object are written by SaveByJson and read back by ReadJsonData, nested lists included.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Script.Core.Json;
using UnityEngine;
using Xunit;

// F2: JsonDataManager keeps MNXD_GameData in MNXD_Game_Data.json under the persistent folder.
[Collection("Game")]
public class JsonDataManagerTests
{
    [Fact]
    public void SavedDataIsWrittenToThePersistentFileAndReadBack()
    {
        JsonDataManager manager = JsonDataManager.Instance;
        string file = Path.Combine(Application.persistentDataPath, "MNXD_Game_Data.json");
        Assert.True(File.Exists(file));

        manager.data.aa = 7;
        manager.data.ListType = new List<int> { 2, 5 };
        manager.data.ListPos = new List<double[]> { new[] { 1.5, -2, 0 } };
        manager.SaveByJson();
        MNXD_GameData back = manager.ReadJsonData();

        Assert.Equal(7, back.aa);
        Assert.Equal(new[] { 2, 5 }, back.ListType);
        Assert.Equal(new[] { 1.5, -2, 0 }, back.ListPos[0]);
        // ListRota is left unset here and must still read back as null.
        Assert.Null(back.ListRota);
    }
}
