/*
 * Migrates a stored save string to the current JSON layout. It parses the string once and then
 * runs version-gated steps in ascending order. The stored version is never updated here, so every
 * step whose threshold lies above the save's version runs, each on the result of the one before.
 * For example, a save at 1.1 passes through the 1.103, 1.105, 1.12, 1.2, 1.24, 1.26 and 1.301
 * steps. The code relies on a missing key comparing equal to null and on assignment through
 * missing keys creating that path.
 */
using System.Collections.Generic;
using System.Linq;

public class player_refiner
{
    public static SimpleJSON_Ex.JSONNode Refine(string data_now)
    {
        SimpleJSON_Ex.JSONNode ret = SimpleJSON_Ex.JSONNode.Parse(data_now);

        // Saves before 1.0 get their rank reset, the ship moved to the default position with no
        // place, and record removed.
        if (ret["version"].AsFloat < 1.000f)
        {
            ret["character"]["rank"].AsInt = 0;
            ret["ship"]["position"]["x"].AsFloat = data.ins.setting.default_position.x;
            ret["ship"]["position"]["y"].AsFloat = data.ins.setting.default_position.y;
            ret["ship"]["place"].Value = string.Empty;
            ret.Remove("record");
            UnityEngine.Debug.Log("v1");
        }

        if (ret["version"].AsFloat < 1.103f)
        {
            // The single coupon flag seeds both starter flags, and then the coupon section is
            // dropped.
            ret["setting"]["starter_rewarded"].AsBool = ret["coupon"]["coupon_starter"].AsBool;
            ret["setting"]["starter"].AsBool = ret["coupon"]["coupon_starter"].AsBool;
            ret.Remove("coupon");
            UnityEngine.Debug.Log("v1.103");
        }

        if (ret["version"].AsFloat < 1.105f)
        {
            // Folds starter into starter_rewarded and removes starter.
            if (ret["setting"]["starter"].AsBool)
            {
                ret["setting"]["starter_rewarded"].AsBool = true;
            }
            ret["setting"].Remove("starter");
        }

        if (ret["version"].AsFloat < 1.12f)
        {
            // Turns a list of strings into objects, e.g. "item_005" becomes {"e":"005","l":false}.
            if (ret["inven"]["item"] != null)
            {
                SimpleJSON_Ex.JSONNode originArr = ret["inven"]["item"];
                ret["inven"]["item"] = new SimpleJSON_Ex.JSONArray();
                for (int i = originArr.Count, j = 0; j < i; j++)
                {
                    SimpleJSON_Ex.JSONNode itemInven = new SimpleJSON_Ex.JSONClass();
                    itemInven["e"] = originArr[j].Value.Replace("item_", string.Empty);
                    itemInven["l"].AsBool = false;
                    ret["inven"]["item"].Add(itemInven);
                }
            }

            if (ret["fish"] != null)
            {
                SimpleJSON_Ex.JSONNode origin = ret["fish"];
                ret["fish"] = new SimpleJSON_Ex.JSONClass();

                string[] keys = (origin.Keys).ToArray();
                for (int i = keys.Length, j = 0; j < i; j++)
                {
                    // Only keys with exactly three underscore parts survive, e.g. "fish_boss_000"
                    // becomes fish.boss."000"; other keys are dropped.
                    string[] splitted = keys[j].Split('_');

                    if (splitted.Length == 3)
                    {
                        ret["fish"][splitted[1]][splitted[2]].AsInt = origin[keys[j]].AsInt;
                    }
                }
            }
        }

        if (ret["version"].AsFloat < 1.200f)
        {
            if (ret["mastery"]["mastery_monument"] != null)
            {
                // Copies the value; mastery_monument itself is kept.
                ret["mastery"]["mastery_portal"].AsInt = ret["mastery"]["mastery_monument"].AsInt;
            }

            if (ret["setting"]["starter_rewarded"] != null && ret["setting"]["starter_rewarded"].AsBool == true)
            {
                // Saves that already had the starter reward get a starter_000 purchase record and
                // a mail carrying a fixed 150 cur_gem reward.
                if (ret["iap"]["purchased"] == null)
                {
                    ret["iap"]["purchased"] = new SimpleJSON_Ex.JSONArray();
                }

                ret["iap"]["purchased"].Add("starter_000");

                if (ret["mail"] == null)
                {
                    ret["mail"] = new SimpleJSON_Ex.JSONArray();
                }

                ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_gem\",\"num\":150},\"text\":\"초급 스타터팩 상향에 따른 추가 보상.\"}"));
            }
        }

        if (ret["version"].AsFloat < 1.240f)
        {
            string origin = string.Empty;

            List<string> skilllist = new List<string>();
            SimpleJSON_Ex.JSONNode skill_new;

            int skilllist_count = 0;

            // Replacing on the serialized text renames every occurrence in keys and values alike,
            // including inside longer strings.
            origin = ret.ToString();
            origin = origin.Replace("halloween", "events_001");
            origin = origin.Replace("exam", "events_002");

            ret = SimpleJSON_Ex.JSONNode.Parse(origin);

            skilllist = ret["skill"]["skill"].Keys.ToList();
            skill_new = new SimpleJSON_Ex.JSONClass();
            skilllist_count = skilllist.Count;

            for (int i = 0; i < skilllist_count; i++)
            {
                // Flattens skill.skill.{skill_X: t} into skill.{X: {time: t}}.
                skill_new[skilllist[i].Replace("skill_", string.Empty)] = new SimpleJSON_Ex.JSONClass();
                skill_new[skilllist[i].Replace("skill_", string.Empty)]["time"].AsFloat = ret["skill"]["skill"][skilllist[i]].AsFloat;
            }

            ret["skill"] = skill_new;

            origin = ret["quest"].ToString();
            // Strips the prefix from every key and value in the quest section.
            origin = origin.Replace("quest_", string.Empty);
            ret["quest"] = SimpleJSON_Ex.JSONNode.Parse(origin);

            skilllist = ret["skin"].Keys.ToList();
            skilllist_count = skilllist.Count;

            foreach (string item in skilllist)
            {
                origin = ret["skin"][item].ToString();
                // For each skin category k, removes the "skin_k_" prefix inside that category and
                // from its selected value.
                origin = origin.Replace(string.Format("skin_{0}_", item), string.Empty);
                ret["skin"][item] = SimpleJSON_Ex.JSONNode.Parse(origin);

                ret["skin_selected"][item] = ret["skin_selected"][item].Value.Replace(string.Format("skin_{0}_", item), string.Empty);
            }
        }

        // Uses <= so a save at exactly 1.26 also runs this step. Each move is guarded by the old
        // flat layout, so a save that already has the nested layout is left unchanged.
        if (ret["version"].AsFloat <= 1.260f)
        {
            if (ret["character"]["rank"] != null)
            {
                int rank = ret["character"]["rank"].AsInt;
                int lv = ret["character"]["lv"].AsInt;
                int rod_lv = ret["character"]["rod_lv"].AsInt;
                float exp = ret["character"]["exp"].AsFloat;

                // Values are read into locals first because Remove discards the whole character
                // section before it is rebuilt under base.
                ret.Remove("character");

                ret["character"]["base"]["rank"].AsInt = rank;
                ret["character"]["base"]["lv"].AsInt = lv;
                ret["character"]["base"]["rod_lv"].AsInt = rod_lv;
                ret["character"]["base"]["exp"].AsFloat = exp;
            }

            if (ret["pet"]["lv"] != null)
            {
                int lv = ret["pet"]["lv"].AsInt;
                float exp = ret["pet"]["exp"].AsFloat;

                ret.Remove("pet");

                ret["pet"]["base"]["lv"].AsInt = lv;
                ret["pet"]["base"]["exp"].AsFloat = exp;
            }

            if (ret["ship"]["position"] != null)
            {
                float pos_x = ret["ship"]["position"]["x"].AsFloat;
                float pos_y = ret["ship"]["position"]["y"].AsFloat;
                string place = ret["ship"]["place"].Value;

                ret.Remove("ship");

                ret["ship"]["base"]["position"]["x"].AsFloat = pos_x;
                ret["ship"]["base"]["position"]["y"].AsFloat = pos_y;
                ret["ship"]["base"]["place"] = place;
            }

            if (ret["fish"]["boss"]["000"] != null)
            {
                // The fish section is copied through a serialize and parse round trip before
                // Remove drops the original, and the copy is then placed under base.
                SimpleJSON_Ex.JSONNode fish_new = new SimpleJSON_Ex.JSONNode();

                string origin = ret["fish"].ToString();
                fish_new = SimpleJSON_Ex.JSONNode.Parse(origin);

                ret.Remove("fish");

                ret["fish"]["base"] = fish_new;
            }

            if(ret["currency_used"]["cur_potion"] != null)
            {
                // Any recorded potion usage is reset to 0.
                ret["currency_used"]["cur_potion"].AsInt = 0;
            }
        }

        if(ret["version"].AsFloat < 1.301f)
        {
            if (ret["iap"]["purchased"] != null)
            {
                if (ret["mail"] == null)
                {
                    ret["mail"] = new SimpleJSON_Ex.JSONArray();
                }

                SimpleJSON_Ex.JSONNode originData = new SimpleJSON_Ex.JSONNode();

                string origin = ret["iap"]["purchased"].ToString();
                originData = SimpleJSON_Ex.JSONNode.Parse(origin);

                // The conversion only runs when the first purchased entry has a non-empty value,
                // which holds for a list of plain code strings.
                if(originData.Count > 0 && string.IsNullOrEmpty(originData[0].Value) == false)
                {
                    ret.Remove("iap");

                    // All entries are written first with rewarded false, then the second loop adds
                    // mails and sets the final flag.
                    for (int i = 0; i < originData.Count; i++)
                    {
                        ret["iap"]["purchased"][i]["item_code"] = originData[i].Value;
                        ret["iap"]["purchased"][i]["rewarded"].AsBool = false;
                    }

                    for (int i = 0; i < originData.Count; i++)
                    {
                        string itemCode = ret["iap"]["purchased"][i]["item_code"].Value;
                        bool rewarded = true;

                        if (itemCode == "starter_000")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":150},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "starter_001")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":900},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "starter_002")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":1800},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "starter_003")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":3000},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_010")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":50},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_027")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":125},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_060")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":250},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_215")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":750},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_415")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":1250},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else if (itemCode == "potion_1000")
                        {
                            ret["mail"].Add(SimpleJSON_Ex.JSONNode.Parse("{\"reward\":{\"cur\":\"cur_diamond\",\"num\":2500},\"text\":\"인앱결제 상품 변경에 따른 보상\"}"));
                        }
                        else
                        {
                            rewarded = false;
                        }

                        ret["iap"]["purchased"][i]["rewarded"].AsBool = rewarded;
                    }
                }
            }

            // Older dimension data without clear_info has its clear count moved into
            // clear_info[0], paired with the highest cleared value. highest_cleared_dimension
            // itself is kept.
            if(ret["dimension"] != null && ret["dimension"]["clear_info"] == null)
            {
                int highest = ret["dimension"]["highest_cleared_dimension"].AsInt;
                int cleared = ret["dimension"]["clear_count"].AsInt;

                ret["dimension"].Remove("clear_count");

                ret["dimension"]["clear_info"][0]["difficulty"].AsInt = highest;
                ret["dimension"]["clear_info"][0]["clear_count"].AsInt = cleared;
            }
        }

        return ret;
    }
}
