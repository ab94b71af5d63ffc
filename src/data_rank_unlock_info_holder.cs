/*
 * Builds a table from player rank to the content unlocked at that rank, covering places, turrets,
 * skills, currencies and hand-listed entries. Awake creates the sorted table and registers
 * initiate_datas with Refresher.Initiate. Each raise of that event clears the table and refills it
 * from the loaded data, so the table is only filled once the event has fired. Keys enumerate in
 * ascending rank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class data_rank_unlock_info_holder : MonoBehaviour
{
    /// <summary>
    /// Not serialized; it is created in Awake and filled by code only.
    /// </summary>
    [NonSerialized]
    public SortedDictionary<int, List<RankUnlockObject>> rank_contents_pair;

    public List<ManualRankUnlockObject> unlockables_manual; // 수동으로 추가해야하는 등록 컨텐츠. 스토리 컨텐츠 또는 기타 등등 추가 가능.

    [Serializable]
    public class ManualRankUnlockObject
    {
        public int target_rank;
        public Sprite icon;
    }
   
    private void Awake()
    {
        rank_contents_pair = new SortedDictionary<int, List<RankUnlockObject>>();
        Refresher.Initiate.AddListener(initiate_datas);
    }

    // main refresh에서 호출.
    private void initiate_datas()
    {
        MyDebug.Log("RankUnlockInfo Init");
        // Clearing first keeps repeated refreshes from adding the same content twice.
        if (rank_contents_pair != null)
        {
            rank_contents_pair.Clear();
        }

        init_place_datas();
        init_turret_datas();
        init_skill_datas();
        init_currency_datas();
        init_manuals();
    }

    private void LogRankContentsData()
    {
        foreach (var rank_key in rank_contents_pair.Keys)
        {
            var elem_list = rank_contents_pair[rank_key];
            MyDebug.Log("Rank Key : " + rank_key);
            foreach (var elem in elem_list)
            {
                // Entries whose obj is null print turret_no instead of an asset name.
                MyDebug.Log("Obj : " + elem.type + " / " + (elem.obj != null ? elem.obj.name : elem.turret_no.ToString()));
            }
        }
    }

    private void init_place_datas()
    {
        foreach (data_place_element place in data.ins.place.list)
        {
            // Field and legend places are left out; every other type is listed at the place's
            // rank.
            if (place.type == data_place.Type.field ||
                place.type == data_place.Type.legend)
            {
                continue;
            }

            var elements_of_rank = this.get_or_init_dict_by_rank(place.rank);
            elements_of_rank.Add(new RankUnlockObject(RankUnlockObject.Type.Place, place, place.icon));
            
        }
    }

    private void init_turret_datas()
    { // 초기 설치는 인덱스 0 한개만 있음.
        for (int i = 0; i < data.ins.setting.turret.Length; i++) {
            data_setting_turret turret = data.ins.setting.turret[i];
            var elements_of_rank = this.get_or_init_dict_by_rank(turret.need_rank);
            // Turrets are stored by their index in the setting array rather than by an asset.
            elements_of_rank.Add(new RankUnlockObject(RankUnlockObject.Type.Turret, i, turret.icon));
        }
    }

    private void init_skill_datas()
    {
        // Skills come from the player's skill dictionary keys, and their need_rank is cast to int
        // for the key.
        foreach (data_skill_element skill in player.ins.skill.dic.Keys)
        {
            var rank_key = (int)skill.need_rank;
            var elements_of_rank = this.get_or_init_dict_by_rank(rank_key);
            elements_of_rank.Add(new RankUnlockObject(RankUnlockObject.Type.Skill, skill, skill.icon));
        }
    }

    private void init_currency_datas()
    {
        foreach (data_currency_element currency in data.ins.currecny.dic.Values)
        {
            //돈은 예외, 퀘스트 등으로 제공되는 화폐도 예외, 기본 돈도 예외

            if (currency.event_need != null || currency.rank == 0)
            {
                continue;
            }

            var rank_key = currency.rank;
            var elements_of_rank = this.get_or_init_dict_by_rank(rank_key);
            elements_of_rank.Add(new RankUnlockObject(RankUnlockObject.Type.Currency, currency, currency.icon));
        }
    }

    private void init_manuals()
    {
        foreach (var elem in unlockables_manual)
        {
            var elements_of_rank = this.get_or_init_dict_by_rank(elem.target_rank);
            elements_of_rank.Add(new RankUnlockObject(RankUnlockObject.Type.Manual, elem.icon));
        }
    }

    private List<RankUnlockObject> get_or_init_dict_by_rank(int rank_key)
    {
        if (rank_contents_pair.ContainsKey(rank_key) == false)
        {
            // Creates the rank's list on first use so every caller can add to it directly.
            rank_contents_pair[rank_key] = new List<RankUnlockObject>();
        }

        return rank_contents_pair[rank_key];
    }
}
