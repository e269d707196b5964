/*
 * Checks start-up: that the game's data tables load with the expected row counts and value types,
 * that the CSV reader types each field, and which screen a click on the title opens. The title
 * tests follow one pattern: set PlayerPrefs keys, call Restart, fetch Singleton.Instance again,
 * then click.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// Fails unless the table has exactly count rows and every listed column of every row holds a
    /// boxed T. Assert.IsType matches the exact type, so an int in a column expected to be float
    /// fails too.
    /// </summary>
    static void AssertColumns<T>(List<Dictionary<string, object>> table, int count, params string[] columns)
    {
        Assert.Equal(count, table.Count);
        foreach (Dictionary<string, object> row in table)
        {
            foreach (string column in columns)
                Assert.IsType<T>(row[column]);
        }
    }

    [Fact]
    public void TablesReadEveryRowWithTheTypesTheCodeCasts()
    {
        Singleton single = Singleton.Instance;
        AssertColumns<string>(single.dbRelics, 49, "name", "name_en", "info", "info_en", "term1", "option1", "term2", "option2");
        AssertColumns<int>(single.dbRelics, 49, "Grade");
        AssertColumns<string>(single.dbCards, 153, "name", "name_en", "info", "info_en", "type1", "type_sub1", "figure1", "figure_sub1",
            "type2", "type_sub2", "figure2", "figure_sub2", "property");
        AssertColumns<int>(single.dbCards, 153, "cost", "attribute", "target");
        AssertColumns<string>(single.dbBuff, 27, "name", "name_en", "info", "info_en", "type");
        AssertColumns<int>(single.dbStage, 39, "item", "act", "normal", "elite", "normal_1", "normal_2", "normal_3", "elite_1", "elite_2", "elite_3");
        AssertColumns<string>(single.dbStage, 39, "memory", "memory_en");
        AssertColumns<int>(single.dbMonster, 49, "counter", "hp", "atk", "def", "buff_1", "buffcnt_1", "pattern_1", "fixpattern_4");
        AssertColumns<string>(single.dbMonster, 49, "type");
        AssertColumns<string>(single.dbMemory, 35, "text", "text_en");
        AssertColumns<string>(single.dbScript, 124, "script", "script_en");
        AssertColumns<string>(single.dbSinario, 63, "script", "script_en");
        // Relic figure1 has no single type, so it is checked row by row instead of with
        // AssertColumns: it is an int when term1 is "start" and option1 is Buff or DrawCount, and
        // a float when option1 is FireCard.
        foreach (Dictionary<string, object> relic in single.dbRelics)
        {
            if ((string)relic["term1"] == "start" && ((string)relic["option1"] == "Buff" || (string)relic["option1"] == "DrawCount"))
                Assert.IsType<int>(relic["figure1"]);
            if ((string)relic["option1"] == "FireCard")
                Assert.IsType<float>(relic["figure1"]);
        }
    }

    [Fact]
    public void ReaderKeepsQuotedFieldsAsTextAndTypesTheRest()
    {
        // One header row and one data row. Quoted fields stay strings even when they hold a comma
        // ("1,5") or a number ("7"). The bare 2 becomes an int, 2.5 becomes a float and the empty
        // field becomes an empty string.
        List<Dictionary<string, object>> table = CSVReader.Read(new TextAsset("a,b,c,d,e\r\n\"1,5\",2,2.5,,\"7\"\r\n"));
        Assert.Single(table);
        Assert.Equal("1,5", table[0]["a"]);
        Assert.Equal(2, table[0]["b"]);
        Assert.Equal(2.5f, table[0]["c"]);
        Assert.Equal(string.Empty, table[0]["d"]);
        Assert.Equal("7", table[0]["e"]);
    }

    [Fact]
    public void TitleOpensPrologThenLobbyOnceTutorialIsSaved()
    {
        Singleton single = Singleton.Instance;
        Click(Scene.objTitle);
        Assert.True(single.scnProlog.activeSelf);
        Assert.False(single.scnLobby.activeSelf);

        // With Tutorial saved as 1, the title leads to the lobby instead of the prolog. The saved
        // Tear of 1234 is displayed with a thousands separator, as "1,234".
        PlayerPrefs.SetInt("Tutorial", 1);
        PlayerPrefs.SetInt("Tear", 1234);
        PlayerPrefs.SetInt("MaxStage", 7);
        Restart();
        // Restart replaces the singleton, so the reference taken before it is stale and must be
        // fetched again.
        single = Singleton.Instance;
        Assert.Equal("1,234", single.txtTear.text);
        Assert.Equal(7, single.maxStage);
        Click(Scene.objTitle);
        Assert.True(single.scnLobby.activeSelf);
        Assert.False(single.scnProlog.activeSelf);
    }

    [Fact]
    public void TitleInTestModeShowsItsChildren()
    {
        Singleton single = Singleton.Instance;
        O.N(single.scnTestMode);
        Click(Scene.objTitle);
        for (int i = 0; i < single.scnTestMode.transform.childCount; i++)
            Assert.True(single.scnTestMode.transform.GetChild(i).gameObject.activeSelf);
        Assert.False(single.scnProlog.activeSelf);
    }
}
