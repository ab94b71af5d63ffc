using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class data_mastery_element : ScriptableObject {
    public Sprite icon;
    public level[] levels;
    public int order = 0;
    public int need_rank;
    public data_tutorial_element tutorial; // 모두 끝났을 때 출력할 튜토리얼
    public bool isSeriesLevel; // 레벨 단계별 설치가 아닌, 한 번에 전체 설치하는 경우 체크.

    /// <summary>
    /// Returns the level's own tutorial if set, otherwise the shared one; returns null when lv_now
    /// is at or past lv_max.
    /// </summary>
    public data_tutorial_element Get_tutorial(int lv_now) {
        if (levels.Length > lv_now) {
            if (levels[lv_now].tutorial != null) {
                return levels[lv_now].tutorial;
            }
            return tutorial;
        } else {
            return null;
        }
    }

    /// <summary>
    /// Levels are indexed from 0, so valid lv_now values run from 0 to lv_max - 1.
    /// </summary>
    public int lv_max {
        get {
            return levels.Length;
        }
    }

    [Serializable]
    public struct level {
        public ObscuredInt price; // 최초 설치에는 0원.
        public data_tutorial_element tutorial; // 해당 단계 구매 후 나오는 튜토리얼
    }
}
