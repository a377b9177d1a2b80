/*
 * Keeps the player's settings and records in PlayerPrefs, offers hex and hue color helpers and a
 * fixed theme palette, and saves or restores an unfinished match as three text files under
 * Application.persistentDataPath. SaveGameProgress reads the live match from GameControl2.Instance
 * and writes one file of match values, one line per box and one line per prop. LoadGameProgress
 * reads them back in the same field order and rebuilds the match through AddBall, AddBox and
 * AddProp. ClearGameProgress deletes all three files, so a later load rebuilds nothing and only
 * sets passRow to 0.
 */
using System;
using System.IO;
using UnityEngine;

public class GameData
{
    /// <summary>
    /// The main file's passRow is the value left in place after the box and prop lines have
    /// overwritten passRow during a load.
    /// </summary>
    static string GameProgressPath = Application.persistentDataPath + "/GameProgress";
    static string GameProgressPath_Box = Application.persistentDataPath + "/GameProgressBox";
    static string GameProgressPath_Prop = Application.persistentDataPath + "/GameProgressProp";

    /// <summary>
    /// Any stored value above zero reads as true; an unset key reads as 0 and so as false.
    /// </summary>
    public static bool NoAds
    {
        get
        {
            if (PlayerPrefs.GetInt("NoAds") > 0)
                return true;
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("NoAds", 1);
            }
            else
            {
                PlayerPrefs.SetInt("NoAds", 0);
            }
        }
    }

    public static int Difficulty
    {
        // Until a value is set, each read returns a new random value from 20 to 40 inclusive,
        // because the integer Random.Range excludes its upper bound and the getter does not store
        // its default.
        get { return PlayerPrefs.GetInt("Difficulty", UnityEngine.Random.Range(20, 41)); }
        set { PlayerPrefs.SetInt("Difficulty", value); }
    }

    public static int MaxScore
    {
        get { return PlayerPrefs.GetInt("MaxScore"); }
        set { PlayerPrefs.SetInt("MaxScore", value); }
    }

    public static int BBTMaxRound
    {
        get { return PlayerPrefs.GetInt("BBTMaxRound"); }
        set { PlayerPrefs.SetInt("BBTMaxRound", value); }
    }

    public static int BBTMaxScore
    {
        get { return PlayerPrefs.GetInt("BBTMaxScore"); }
        set { PlayerPrefs.SetInt("BBTMaxScore", value); }
    }

    public static int BBTMaxCombo
    {
        get { return PlayerPrefs.GetInt("BBTMaxCombo"); }
        set { PlayerPrefs.SetInt("BBTMaxCombo", value); }
    }

    public static int Coin
    {
        get
        {
            return PlayerPrefs.GetInt("Coin");
        }
        set { PlayerPrefs.SetInt("Coin", value); }
    }


    /// <summary>
    /// Expects text shaped like "#RRGGBB": characters 1-2, 3-4 and 5-6 are parsed as hex and
    /// divided by 255, the first character is skipped, and alpha stays 1. For example, "#FF8000"
    /// gives (1, 0.502, 0).
    /// </summary>
    public static Color H2C(string h)
    {
        return new Color(
            (int.Parse(h.Substring(1, 2), System.Globalization.NumberStyles.HexNumber) / 255f),
            (int.Parse(h.Substring(3, 2), System.Globalization.NumberStyles.HexNumber) / 255f),
            (int.Parse(h.Substring(5, 2), System.Globalization.NumberStyles.HexNumber) / 255f)
            );

    }
    /// <summary>
    /// Drops alpha; each channel is scaled to 0-255 and rounded by Convert.ToByte, which throws
    /// OverflowException when a channel is outside that range, for example 1.1 scales to 280.5.
    /// </summary>
    public static string C2H(Color c)
    {
        return string.Format("#{0:X2}{1:X2}{2:X2}", Convert.ToByte(c.r * 255), Convert.ToByte(c.g * 255), Convert.ToByte(c.b * 255));
    }

    public static Color GradientColor(float evaluate)
    {
        return GradientColor(evaluate, 0, 1);
    }
    /// <summary>
    /// Walks the hue wheel in six equal segments, using min and max as the low and high channel
    /// levels; only the fractional part of evaluate counts, and negative fractions wrap around.
    /// With min 0 and max 1, 0.25 becomes 1.5 and gives (0.5, 1, 0); -0.25 wraps to 0.75, becomes
    /// 4.5 and gives (0.5, 0, 1); 2.0 reduces to 0 and gives red.
    /// </summary>
    public static Color GradientColor(float evaluate, float min, float max)
    {
        min = Mathf.Clamp01(min);
        max = Mathf.Clamp(max, min, 1);
        evaluate -= (int)evaluate;
        if (evaluate < 0) evaluate = 1 + evaluate;
        evaluate = Mathf.Clamp01(evaluate) * 6;
        if (evaluate < 1) return new Color(max, min + evaluate * (max - min), min);
        if (evaluate < 2) return new Color(min + (2 - evaluate) * (max - min), max, min);
        if (evaluate < 3) return new Color(min, max, min + (evaluate - 2) * (max - min));
        if (evaluate < 4) return new Color(min, min + (4 - evaluate) * (max - min), max);
        if (evaluate < 5) return new Color(min + (evaluate - 4) * (max - min), min, max);
        if (evaluate < 6) return new Color(max, min, min + (6 - evaluate) * (max - min));
        return Color.white;
    }

    public static int ThemeList
    {
        get { return PlayerPrefs.GetInt("ThemeList", 1); }
        set { PlayerPrefs.SetInt("ThemeList", value); }
    }

    public static int SelectTheme
    {
        get { return PlayerPrefs.GetInt("SelectTheme", 1); }
        set { PlayerPrefs.SetInt("SelectTheme", value); }
    }
    /// <summary>
    /// Theme ids 1 to 17 map to fixed opaque colors; any other id falls back to white.
    /// </summary>
    public static Color GetThemeColor(int id)
    {
        switch (id)
        {
            case 1:
                return new Color32(255, 204, 000, 255);
            case 2:
                return new Color32(000, 204, 000, 255);
            case 3:
                return new Color32(255, 000, 051, 255);
            case 4:
                return new Color32(204, 000, 153, 255);
            case 5:
                return new Color32(051, 153, 204, 255);
            case 6:
                return new Color32(051, 153, 153, 255);
            case 7:
                return new Color32(255, 153, 051, 255);
            case 8:
                return new Color32(153, 204, 153, 255);
            case 9:
                return new Color32(255, 102, 153, 255);
            case 10:
                return new Color32(102, 051, 102, 255);
            case 11:
                return new Color32(102, 204, 255, 255);
            case 12:
                return new Color32(051, 102, 153, 255);
            case 13:
                return new Color32(204, 102, 000, 255);
            case 14:
                return new Color32(102, 153, 102, 255);
            case 15:
                return new Color32(153, 102, 204, 255);
            case 16:
                return new Color32(051, 000, 102, 255);
            case 17:
                return new Color32(153, 153, 255, 255);
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Stored as DateTime.ToString text and parsed back with Convert.ToDateTime, both using the
    /// current culture; an unset key falls back to a fixed default string.
    /// </summary>
    public static DateTime DailyRewardDate
    {
        get { return Convert.ToDateTime(PlayerPrefs.GetString("DailyRewardDate", "001/1/1 00:00:00")); }
        set { PlayerPrefs.SetString("DailyRewardDate", value.ToString()); }
    }
    public static DateTime ADRewardDate
    {
        get { return Convert.ToDateTime(PlayerPrefs.GetString("ADRewardDate", "001/1/1 00:00:00")); }
        set { PlayerPrefs.SetString("ADRewardDate", value.ToString()); }
    }
    public static int ADRewardCount
    {
        get { return PlayerPrefs.GetInt("ADRewardCount"); }
        set { PlayerPrefs.SetInt("ADRewardCount", value); }
    }

    public static DateTime ShareRewardDate
    {
        get { return Convert.ToDateTime(PlayerPrefs.GetString("ShareRewardDate", "001/1/1 00:00:00")); }
        set { PlayerPrefs.SetString("ShareRewardDate", value.ToString()); }
    }
    public static int ShareRewardCount
    {
        get { return PlayerPrefs.GetInt("ShareRewardCount"); }
        set { PlayerPrefs.SetInt("ShareRewardCount", value); }
    }

    /// <summary>
    /// Allows two share rewards per calendar day. A stored date from an earlier day resets the
    /// count and stamps today, and each true result uses up one claim. For example, the first two
    /// calls on a new day return true as the count goes 1, 2, and the third returns false until the
    /// date changes.
    /// </summary>
    public static bool CheckShareRewardState()
    {
        if (ShareRewardDate.Date < DateTime.Now.Date)
        {
            ShareRewardDate = DateTime.Now;
            ShareRewardCount = 0;
        }
        if (ShareRewardCount < 2)
        {
            ShareRewardCount++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each File.CreateText replaces the previous file. The main file holds five lines in a fixed
    /// order: passRow, shot position as "x|y", ball count, revived and ADRewardCount. Box lines are
    /// "Y|X|maxHP|hp" and prop lines are "Y|X|type", and LoadGameProgress reads each field from the
    /// same position.
    /// </summary>
    public static void SaveGameProgress()
    {
        StreamWriter sw = File.CreateText(GameProgressPath);
        sw.WriteLine(GameControl2.Instance.passRow);
        sw.WriteLine(GameControl2.Instance.shotPosition.x + "|" + GameControl2.Instance.shotPosition.y);
        sw.WriteLine(GameControl2.Instance.balls.Count);
        sw.WriteLine(GameControl2.Instance.revived);
        sw.WriteLine(GameControl2.Instance.ADRewardCount);
        sw.Close();
        sw = File.CreateText(GameProgressPath_Box);
        foreach (var item in GameControl2.Instance.boxes)
        {
            sw.WriteLine(item.Y + "|" + item.X + "|" + item.maxHP + "|" + item.hp);
        }
        sw.Close();
        sw = File.CreateText(GameProgressPath_Prop);
        foreach (var item in GameControl2.Instance.props)
        {
            sw.WriteLine(item.Y + "|" + item.X + "|" + (int)item.propType);
        }
        sw.Close();
    }
    public static void LoadGameProgress()
    {
        Debug.Log(GameProgressPath);
        int passRow = 0;
        if (File.Exists(GameProgressPath))
        {
            using StreamReader sr = File.OpenText(GameProgressPath);
            int.TryParse(sr.ReadLine(),out passRow);
            // ReadLine returns null if the main file ends early, and the Split here then throws.
            var startPosition = sr.ReadLine().Split('|');
            GameControl2.Instance.shotPosition = new Vector2(float.Parse(startPosition[0]), float.Parse(startPosition[1]));
            // Only the ball count is saved, so every restored ball starts at the saved shot
            // position.
            int n = int.Parse(sr.ReadLine());
            for (; n > 0; n--)
            {
                GameControl2.Instance.AddBall(GameControl2.Instance.shotPosition);
            }
            // TryParse writes straight into the fields; a missing or unreadable line leaves them
            // at false and 0.
            bool.TryParse(sr.ReadLine(), out GameControl2.Instance.revived);
            int.TryParse(sr.ReadLine(), out GameControl2.Instance.ADRewardCount);
            sr.Close();
        }
        if (File.Exists(GameProgressPath_Box))
        {
            using StreamReader sr = File.OpenText(GameProgressPath_Box);
            // Trim removes the trailing newline, so an empty file gives a single empty entry,
            // which the check below skips.
            var lines = sr.ReadToEnd().Trim().Split('\n');
            foreach (var item in lines)
            {
                if (string.IsNullOrEmpty(item))
                    continue;
                var fields = item.Split('|');
                // Each line's Y is written into passRow just before AddBox, which receives only X
                // and maxHP; the saved hp is applied afterwards and shown through RefreshUI.
                GameControl2.Instance.passRow = int.Parse(fields[0]);
                var box = GameControl2.Instance.AddBox(int.Parse(fields[1]), int.Parse(fields[2]));
                box.hp = int.Parse(fields[3]);
                box.RefreshUI();
            }
            sr.Close();
        }
        if (File.Exists(GameProgressPath_Prop))
        {
            using StreamReader sr = File.OpenText(GameProgressPath_Prop);
            var lines = sr.ReadToEnd().Trim().Split('\n');
            foreach (var item in lines)
            {
                if (string.IsNullOrEmpty(item))
                    continue;
                var fields = item.Split('|');
                GameControl2.Instance.passRow = int.Parse(fields[0]);
                GameControl2.Instance.AddProp(int.Parse(fields[1]), (Prop.PropType)int.Parse(fields[2]));
            }
            sr.Close();
        }
        // Puts back the row count read from the main file, or 0 if that file was missing.
        GameControl2.Instance.passRow = passRow;
    }
    /// <summary>
    /// Deletes whichever of the three files exist and skips missing ones, so a second call does
    /// nothing.
    /// </summary>
    public static void ClearGameProgress()
    {
        Debug.Log(GameProgressPath);
        if (File.Exists(GameProgressPath))
        {
            File.Delete(GameProgressPath);
        }
        if (File.Exists(GameProgressPath_Box))
        {
            File.Delete(GameProgressPath_Box);
        }
        if (File.Exists(GameProgressPath_Prop))
        {
            File.Delete(GameProgressPath_Prop);
        }
    }
}
