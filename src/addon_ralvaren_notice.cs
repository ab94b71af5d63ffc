using SimpleJSON_Ex;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class addon_ralvaren_notice
{
    public void Connect()
    {
        addon.ins.ralvaren.Get_Notice(parse_notice, null);
    }

    public void parse_notice(JSONNode notice_root)
    {
        JSONNode current_notice = get_platform_notice(notice_root);
        receive_gift(current_notice);
    }

    JSONNode get_platform_notice(JSONNode notice_root)
    {
        // Tester mode takes priority over godmod, and live is used when neither is on.
        if(Main.ins.BuildOptions.TesterMod) {
            return notice_root["testermod"];
        }
        else if(godmod.ins.isGodmod) {
            return notice_root["godmod"];
        }

        return notice_root["live"];
    }

    void receive_gift(JSONNode notice)
    {
        int last_gift_received = player.ins.www.last_gift_received;

        JSONNode current_gifts = notice["gift"];
        foreach(string k in current_gifts.Keys)
        {
            // Gift keys must be integer strings, because int.Parse throws on any other key. Each
            // id is compared with the value read before the loop, and its info text is picked by
            // addon_setting.lang_type_string.
            int id = int.Parse(k);

            if(id > last_gift_received)
            {
                //interested, check reward
                string info = current_gifts[k]["info"][addon_setting.lang_type_string];

                var reward = current_gifts[k]["reward"];
                foreach(string kk in reward.Keys)
                {
                    int reward_amt = reward[kk].AsInt;
                    player.ins.mail.Add(new CurNumPair(data.ins.currecny.Get_Dic(kk), reward_amt), info);
                }

                player.ins.www.last_gift_received = id;
                Refresher.UI.Invoke();
            }
        }
    }
}
