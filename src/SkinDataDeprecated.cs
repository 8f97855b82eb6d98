/*
 * Holds fixed skin tables as parallel arrays that share one index: skinName, skinNameChn,
 * conditions and conditionsChn each have seven entries. GetSkinConditions pairs skinName[i] with
 * conditions[i] in a shared static dictionary.
 */
using UnityEngine;

#region -- deprecated skin data --
public static class SkinDataDeprecated
{
    public static int itemNum = 30;


    public enum ItemShowType
    {
        HasGet = 0,
        NoGet = 1,
        NoSale = 2,
    }

    public static string[] skinName = { "Normal", "Tennis", "Basketball", "Football", "Watermelon", "Sailor", "EightBall" };
    public static string[] skinNameChn = { "普通", "网球", "篮球", "足球", "西瓜", "水手", "黑八" };
    static string[] conditions = { "", "Level, 11", "IniScore, 1000", "Level, 31", "Level, 51", "IniScore, 500", "IniScore, 1500" };
    public static string[] conditionsChn = { "无", "通过第10关", "无尽模式达到1000分", "通过第30关", "通过第50关", "无尽模式达到500分", "无尽模式达到1500分" };

    public static System.Collections.Generic.Dictionary<string, string> skinCondition = new System.Collections.Generic.Dictionary<string, string>();
    /// <summary>
    /// Each call writes the same seven keys into the same dictionary instance and returns that
    /// instance. For example, the key "Tennis" maps to "Level, 11".
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> GetSkinConditions()
    {
        for (int i = 0; i < skinName.Length; i++)
        {
            skinCondition[skinName[i]] = conditions[i];
        }
        return skinCondition;
    }
}
#endregion
