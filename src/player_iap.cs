/*
 * Records the player's purchased products, each with a flag for whether its reward was given, plus
 * a list of pending payment verification records keyed by payload. Load rebuilds both lists from
 * the save JSON by resolving item codes and reading string fields, and Save rewrites both arrays
 * whole from the in-memory lists. Verification records are added with only a payload, duplicates
 * are refused, and they are removed by matching payload. A record's product is looked up from its
 * product id whenever it is read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON_Ex;

public class player_iap : MonoBehaviour {
    /// <summary>
    /// Order matters only for saving, where each index becomes one array slot.
    /// </summary>
    public List<player_iap_element> purchased = new List<player_iap_element>();
    public List<VerifyInfo> verifyInfos { get; private set; }

    void Awake() {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);

        verifyInfos = new List<VerifyInfo>();
    }

    void Load() {
        purchased = new List<player_iap_element>();
        if (player.ins.json["iap"]["purchased"] != null) {
            int count = player.ins.json["iap"]["purchased"].Count;
            for (int i = 0; i < count; i++) {
                // Item codes are resolved through the product data, and the rewarded flag is kept
                // alongside each one.
                var iap_data = data.ins.iap.Get_element(player.ins.json["iap"]["purchased"][i]["item_code"].Value, false);
                var ele = new player_iap_element(iap_data, player.ins.json["iap"]["purchased"][i]["rewarded"].AsBool);
                purchased.Add(ele);
            }
        }

        /* xsolla */
        verifyInfos.Clear();
        if (player.ins.json["iap"]["verifyinfos"] != null) {
            int count = player.ins.json["iap"]["verifyinfos"].Count;
            for (int i = 0; i < count; i++) {
                // Missing fields become empty strings through the VerifyInfo constructor.
                var payload = (string)player.ins.json["iap"]["verifyinfos"][i]["payload"];
                var product_id = (string)player.ins.json["iap"]["verifyinfos"][i]["product_id"];
                var receipt = (string)player.ins.json["iap"]["verifyinfos"][i]["receipt"];
                verifyInfos.Add(new VerifyInfo(payload, product_id, receipt));
            }
        }
    }

    void Save() {
        int point = purchased.Count;
        // A fresh array replaces the old one, so removed purchases also leave the save.
        player.ins.json["iap"]["purchased"] = new JSONArray();
        if (point > 0) {
            for (int i = 0; i < point; i++) {
                player.ins.json["iap"]["purchased"][i]["item_code"] = purchased[i].iap_data.name_withoutPrefix;
                player.ins.json["iap"]["purchased"][i]["rewarded"].AsBool = purchased[i].rewarded;
            }
        }

        /* xsolla */
        int count = verifyInfos.Count;
        player.ins.json["iap"]["verifyinfos"] = new JSONArray();
        if (count > 0) {
            for (int i = 0; i < count; ++i) {
                player.ins.json["iap"]["verifyinfos"][i]["payload"] = verifyInfos[i].payload;
                player.ins.json["iap"]["verifyinfos"][i]["product_id"] = verifyInfos[i].product_id;
                player.ins.json["iap"]["verifyinfos"][i]["receipt"] = verifyInfos[i].receipt;
            }
        }
    }

    /// <summary>
    /// A linear scan that returns on the first entry whose product data matches under ==.
    /// </summary>
    public bool bought_item(data_iap_element iap_data) {
        foreach (player_iap_element each in purchased) {
            if (each.iap_data == iap_data) {
                return true;
            }
        }

        return false;
    }

    /* xsolla */
    public void add_verifyinfo_xsolla(string payload) {
        // A repeated payload is only logged, so each payload appears at most once in the list.
        if (verifyinfos_contains_payload(payload) != -1) {
            Debug.Log("payload already exists");
            return;
        }

        // The product id and receipt start empty, so product returns null for a new record.
        verifyInfos.Add(new VerifyInfo(payload, string.Empty, string.Empty));
    }

    public void remove_verifyinfo_xsolla(string payload) {
        int index;
        if ((index = verifyinfos_contains_payload(payload)) != -1) {
            verifyInfos.RemoveAt(index);
        }
    }

    /// <summary>
    /// Returns the index of the first record with this payload, or -1; the argument must not be
    /// null, since Equals is called on it.
    /// </summary>
    int verifyinfos_contains_payload(string payload) {
        for (int i = 0; i < verifyInfos.Count; i++) {
            if (payload.Equals(verifyInfos[i].payload))
                return i;
        }
        return -1;
    }

    int verifyinfos_contains_receipt(string receipt) {
        for (int i = 0; i < verifyInfos.Count; i++) {
            if (receipt.Equals(verifyInfos[i].receipt))
                return i;
        }
        return -1;
    }

    public class VerifyInfo {
        public string payload;
        public string product_id;
        public string receipt;

        public VerifyInfo(string payload, string product_id, string receipt) {
            // Null fields are stored as empty strings, so string comparisons on stored fields
            // never meet null.
            this.payload = payload != null ? payload : string.Empty;
            this.product_id = product_id != null ? product_id : string.Empty;
            this.receipt = receipt != null ? receipt : string.Empty;
        }

        /// <summary>
        /// Resolved on every read, so a product id not yet set yields null.
        /// </summary>
        public data_iap_element product {
            get {
                if (string.IsNullOrEmpty(product_id))
                    return null;
                return data.ins.iap.Get_element(product_id, false);
            }
        }
    }
}

public class player_iap_element {
    public data_iap_element iap_data { get; private set; }
    public bool rewarded;

    public player_iap_element(data_iap_element iap_data, bool rewarded) {
        this.iap_data = iap_data;
        this.rewarded = rewarded;
    }
}
