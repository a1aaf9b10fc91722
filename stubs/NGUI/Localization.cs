// Working replacement for NGUI's Localization (NGUI itself can't be had here): the members that the
// game's scripts call. The languages come from the header row of Localization.csv beside the
// program: a key column, then one column a language.
using System;
using System.IO;
using System.Linq;

public static class Localization
{
    private static string[] mLanguages;
    private static string mLanguage;

    /// <summary> The languages of Localization.csv, null when there is no such file. </summary>
    public static string[] knownLanguages
    {
        get
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
            if (mLanguages == null && File.Exists(path))
                mLanguages = File.ReadLines(path).First().Split(',').Skip(1).ToArray();
            return mLanguages;
        }
    }

    /// <summary> The current language, the first known one until another is set. </summary>
    public static string language
    {
        get
        {
            if (mLanguage == null && knownLanguages != null)
                mLanguage = knownLanguages[0];
            return mLanguage;
        }
        set { mLanguage = value; }
    }
}
