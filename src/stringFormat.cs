using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON_Ex;

/// <summary>
/// Language text and number/time formats for the UI. The language file is one JSON object
/// (Resources "lang"): key → { "en": text, "kr": text, ... }.
/// </summary>
public static class stringFormat
{
    /// <summary>
    /// Names are the keys of the language file and of the notice texts; en = 0 is the default.
    /// </summary>
    public enum lang_type
    {
        en,
        kr,
        jp,
        ch,
        tw,
    }

    private static JSONNode _lang_json;

    /// <summary>
    /// The whole language file, read once; its Keys are the text keys.
    /// </summary>
    public static JSONNode lang_json
    {
        get
        {
            if (_lang_json == null)
            {
                TextAsset asset = Resources.Load("lang", typeof(TextAsset)) as TextAsset;
                _lang_json = JSONNode.Parse(asset.text);
            }
            return _lang_json;
        }
    }

    /// <summary>
    /// Text of key in the language the settings pick, else the English text, else the key itself.
    /// </summary>
    public static string get_language(this string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }

        JSONNode texts = lang_json[key];
        if (texts == null)
        {
            return key;
        }

        string text = texts[addon_setting.lang_type_string].Value;
        if (string.IsNullOrEmpty(text))
        {
            text = texts[lang_type.en.ToString()].Value;
        }
        if (string.IsNullOrEmpty(text))
        {
            return key;
        }
        return text;
    }

    /// <summary>
    /// The text with {0}, {1}... filled from options.
    /// </summary>
    public static string get_language(this string key, params object[] options)
    {
        string text = get_language(key);
        if (options == null || options.Length == 0)
        {
            return text;
        }
        return string.Format(text, options);
    }

    /// <summary>
    /// A HyperText icon: &lt;quad class="name"&gt;.
    /// </summary>
    public static string get_quad(string name)
    {
        return string.Format("<quad class=\"{0}\">", name);
    }

    private static readonly string[] bigNum_units = { "", "K", "M", "B", "T" };

    /// <summary>
    /// Whole numbers below 1000; above, three digits and a unit, cut rather than rounded:
    /// 1234 gives "1.23K", 45678 "45.6K", 3456789 "3.45M". After T come aa, ab, ... zz.
    /// </summary>
    public static string bigNum_toString(double num)
    {
        if (double.IsInfinity(num))
        {
            return num.ToString(CultureInfo.InvariantCulture);
        }

        string sign = num < 0 ? "-" : string.Empty;
        num = Math.Abs(num);

        if (num < 1000)
        {
            return sign + Math.Floor(num).ToString("0", CultureInfo.InvariantCulture);
        }

        // One division by a power of ten keeps large numbers exact where repeated /1000 drifts.
        int group = (int)Math.Floor(Math.Log10(num) / 3);
        double scaled = num / Math.Pow(10, group * 3);
        if (scaled >= 1000)
        {
            group++;
            scaled = num / Math.Pow(10, group * 3);
        }
        else if (scaled < 1)
        {
            group--;
            scaled = num / Math.Pow(10, group * 3);
        }
        num = scaled;

        string text;
        if (num < 10)
        {
            text = (Math.Floor(num * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture);
        }
        else if (num < 100)
        {
            text = (Math.Floor(num * 10) / 10).ToString("0.#", CultureInfo.InvariantCulture);
        }
        else
        {
            text = Math.Floor(num).ToString("0", CultureInfo.InvariantCulture);
        }

        return sign + text + bigNum_unit(group);
    }

    private static string bigNum_unit(int group)
    {
        if (group < bigNum_units.Length)
        {
            return bigNum_units[group];
        }
        int n = group - bigNum_units.Length;
        return string.Concat((char)('a' + n / 26 % 26), (char)('a' + n % 26));
    }

    /// <summary>
    /// Clock text with days: "1d 02:03:04", "02:03:04", or "03:04" under an hour.
    /// </summary>
    public static string sec_toTime(int sec)
    {
        return sec_toTime(sec, true);
    }

    /// <summary>
    /// Clock text; without withDay the hours keep counting past 24 ("26:03:04"). Hours show only
    /// when there are any. Negative seconds count as 0.
    /// </summary>
    public static string sec_toTime(int sec, bool withDay)
    {
        if (sec < 0)
        {
            sec = 0;
        }

        int day = withDay ? sec / 86400 : 0;
        int hour = (sec - day * 86400) / 3600;
        int min = sec % 3600 / 60;
        int s = sec % 60;

        if (day > 0)
        {
            return string.Format("{0}d {1:00}:{2:00}:{3:00}", day, hour, min, s);
        }
        if (hour > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hour, min, s);
        }
        return string.Format("{0:00}:{1:00}", min, s);
    }

    /// <summary>
    /// Clock text of a duration in seconds, cut to whole seconds.
    /// </summary>
    public static string sec_toTime(this double sec)
    {
        return sec_toTime((int)sec);
    }

    private static readonly int[] time_units = { 86400, 3600, 60, 1 };
    private static readonly string[] time_unit_names = { "d", "h", "m", "s" };

    /// <summary>
    /// Unit text with at most unit_max units from the largest one present, e.g. "2d 5h" or
    /// "1h 30m"; zero units are left out. Seconds show only withSec. The rest below the smallest
    /// unit shown is rounded up with roundUp, else dropped: 5430 s with 1 unit is "2h" rounded up,
    /// "1h" otherwise.
    /// </summary>
    public static string sec_toTime_short(this double sec, bool withSec, int unit_max, bool roundUp)
    {
        int unit_count = withSec ? time_units.Length : time_units.Length - 1;
        if (unit_max < 1)
        {
            unit_max = 1;
        }

        long total = roundUp ? (long)Math.Ceiling(sec) : (long)Math.Floor(sec);
        if (total < 0)
        {
            total = 0;
        }

        // The smallest unit shown depends on the largest present, which rounding up can raise,
        // so it is found again after rounding.
        int first = time_first_unit(total, unit_count);
        long size = time_units[Math.Min(first + unit_max - 1, unit_count - 1)];
        total = roundUp ? (total + size - 1) / size * size : total / size * size;
        first = time_first_unit(total, unit_count);
        int last = Math.Min(first + unit_max - 1, unit_count - 1);

        List<string> parts = new List<string>();
        for (int i = first; i <= last; i++)
        {
            long value = total / time_units[i];
            total %= time_units[i];
            if (value > 0)
            {
                parts.Add(value + time_unit_names[i]);
            }
        }
        if (parts.Count == 0)
        {
            parts.Add("0" + time_unit_names[unit_count - 1]);
        }
        return string.Join(" ", parts.ToArray());
    }

    private static int time_first_unit(long total, int unit_count)
    {
        for (int i = 0; i < unit_count; i++)
        {
            if (total >= time_units[i])
            {
                return i;
            }
        }
        return unit_count - 1;
    }
}
