/*
 * Buys consumable products through Unity IAP, with each purchase checked by the game server before
 * rewards are granted. initialize registers every data.ins.iap element, and OnInitialized stores
 * the controller, sets state to processPending and starts one coroutine. Purchase fetches a
 * developer payload from the server, then starts the store purchase. Each store delivery reaches
 * ProcessPurchase, which leaves the transaction pending and queues a verification. The coroutine
 * runs the queue one item at a time, only while the web, player and social services are ready and
 * no verification is in flight. state and isMyPurchaseProcessing are the shared gates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class addon_iap_unity : MonoBehaviour, IStoreListener, IGarlicIapInterface
{
    /// <summary>
    /// Set in OnInitialized and used by the price lookups, InitiatePurchase and
    /// ConfirmPendingPurchase, so those need initialization to have finished first.
    /// </summary>
    public IStoreController controller;

    /// <summary>
    /// processPending is set at initialization, newPurchasing while a purchase started here is in
    /// flight, and newPurchaseReady once it ends; newPurchaseBanned is only left through
    /// OnInitialized.
    /// </summary>
    public enum State
    {
        processPending,
        newPurchaseReady,
        newPurchasing,
        newPurchaseBanned
    }
    public State state { get; private set; }
    bool isPendingProcessDone;
    /// <summary>
    /// Holds the running coroutine so a repeated OnInitialized does not start a second queue
    /// runner.
    /// </summary>
    IEnumerator cor;
    /// <summary>
    /// True from the start of MyProcessPurchase until its server reply arrives; it keeps the queue
    /// from starting a second verification.
    /// </summary>
    bool isMyPurchaseProcessing;
    /// <summary>
    /// FIFO of deferred verifications filled by ProcessPurchase and drained by IE_Update.
    /// </summary>
    List<Action> ProcessPurchaseActions = new List<Action>();

    /// <summary>
    /// Runs forever on the MonoBehaviour, waiting each frame for every readiness gate before it
    /// takes one queued verification.
    /// </summary>
    IEnumerator IE_Update()
    {
        Debug.Log("@@@-IE_Update");
        while (true)
        {
            while (!addon.ins.www.isConnected)
            {
                yield return null;
            }
            while (!player.isLoaded)
            {
                yield return null;
            }
            while (!addon.ins.social.isConnected)
            {
                yield return null;
            }
            while (isMyPurchaseProcessing)
            {
                yield return null;
            }

            // The action runs before it is removed; it sets isMyPurchaseProcessing at once, so the
            // next loop pass waits for the server reply.
            if (ProcessPurchaseActions.Count > 0)
            {
                ProcessPurchaseActions[0]();
                ProcessPurchaseActions.RemoveAt(0);
            }

            yield return null;
        }
    }

    //You must persist this for InitiatePurchase messages.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("@@@-OnInitialized");
        addon.ins.iap.isInitialized = true;
        this.controller = controller;

        // Purchases that the store replays right after initialization are verified under
        // processPending, which accepts a server detail of 5 as success.
        state = State.processPending;

        if (cor == null)
        {
            cor = IE_Update();
            StartCoroutine(cor);
        }

        MyDebug.Log("UnityIAP.OnInitialized");
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("@@@-OnInitializeFailed" + error);
        MyDebug.Log("UnityIAP.OnInitializeFailed : " + error);
    }
    /// <summary>
    /// Returning Pending keeps the store transaction open until ConfirmPendingPurchase in the
    /// verification callback; the closure captures e for later use.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        MyDebug.Log("UnityIAP.ProcessPurchase : " + e);
        ProcessPurchaseActions.Add(delegate
        {
            MyProcessPurchase(e);
        });

        return PurchaseProcessingResult.Pending;
    }
    void MyProcessPurchase(PurchaseEventArgs e)
    {
        MyDebug.Log("UnityIAP.MyProcessPurchase : " + e + " / State : " + state);
        // Both are undone only inside the server callback below, so a reply that never arrives
        // keeps the queue blocked and the loading indicator up.
        isMyPurchaseProcessing = true;
        ui.ins.loading.num_loadRequest++;

        string id = e.purchasedProduct.definition.id;
        data_iap_element product = data.ins.iap.Get_element(id);

        string data_receipt = string.Empty;

        // Strips escaping so the Payload string becomes a nested object:
        // "Payload":"{\"json\":\"{...}\"}" turns into "Payload":{"json":{...}}.
        string is_receipt = e.purchasedProduct.receipt;
        is_receipt = is_receipt.Replace("\\", string.Empty);
        is_receipt = is_receipt.Replace("\"{", "{");
        is_receipt = is_receipt.Replace("}\"", "}");

        SimpleJSON_Ex.JSONNode jSON_Node = SimpleJSON_Ex.JSONNode.Parse(is_receipt);
        // The json node is turned back into text and parsed again on the line below, so it can be
        // placed as a node under purchaseData.
        data_receipt = jSON_Node["Payload"]["json"].ToString();

        SimpleJSON_Ex.JSONNode SendData = new SimpleJSON_Ex.JSONClass();

        SimpleJSON_Ex.JSONNode rcpt_jSON_Node = SimpleJSON_Ex.JSONNode.Parse(data_receipt);

        // Server reply handler: an empty 200 body or any other status bans new purchases and
        // leaves the store transaction unconfirmed.
        Action<int, string> myAction = delegate (int response_status_code, string www_data) {
            if (response_status_code == 200)
            {
                if (string.IsNullOrEmpty(www_data))
                {
                    ui.ins.warning.Add("warning_iap_banned");
                    this.state = State.newPurchaseBanned;
                }
                else
                {
                    SimpleJSON_Ex.JSONNode x = SimpleJSON_Ex.JSONNode.Parse(www_data);
                    if (x["success"].AsBool)
                    {
                        onPurchaseSuccess(product);
                    }
                    else
                    {
                        int num = x["detail"].AsInt;
                        // In processPending a failure detail of 5 still grants the product; any
                        // other detail, or any detail outside processPending, shows the failure
                        // alert with that number.
                        if (this.state == State.processPending)
                        {
                            int item = 5;
                            if (num == item)
                            {
                                onPurchaseSuccess(product);
                            }
                            else
                            {
                                ui.ins.alert.alert("alert_ralvaren_iap_fail", true, new object[]
                                {
                                    num
                                });
                            }
                        }
                        else
                        {
                            ui.ins.alert.alert("alert_ralvaren_iap_fail", true, new object[]
                            {
                                num
                            });
                        }
                    }

                    // Reached for every parsed 200 reply, successful or not, so a rejected receipt
                    // also closes the transaction without a reward.
                    controller.ConfirmPendingPurchase(e.purchasedProduct);
                }
            }
            else
            {
                ui.ins.warning.Add("warning_iap_banned");
                this.state = State.newPurchaseBanned;
            }
            isMyPurchaseProcessing = false;
            ui.ins.loading.num_loadRequest--;

            // Only a purchase started in this session moves back to ready; processPending and
            // newPurchaseBanned stay as they are.
            if (this.state == State.newPurchasing)
            {
                this.state = State.newPurchaseReady;
            }
        };

        MyDebug.print("android purchase - sending receipt to ralvaren!");
        SendData["purchaseData"] = rcpt_jSON_Node;
        addon.ins.ralvaren.Post(0, "verifyGooglePayLoad", SendData.ToString(), myAction);
    }
    /// <summary>
    /// Releases the in-flight state so Purchase accepts a new request, then shows the generic
    /// failure alert.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        MyDebug.Log(string.Format("UnityIAP.OnPurchaseFailed : {0} Failed : {1}", i.metadata.localizedTitle, p));
        if (this.state == State.newPurchasing)
        {
            this.state = State.newPurchaseReady;
        }
        onPurchaseFailed(data.ins.iap.Get_element(i.definition.id));
    }

    /// <summary>
    /// The id must be one registered in initialize, and the controller must be set.
    /// </summary>
    public string localizedPriceString(string iap_item_name_withoutPrefix)
    {
        return controller.products.WithID(iap_item_name_withoutPrefix).metadata.localizedPriceString;
    }
    public decimal localizedPrice(string iap_item_name_withoutPrefix)
    {
        Debug.Log("&&&addon_iap_unity-localizedPrice-" + iap_item_name_withoutPrefix);
        return controller.products.WithID(iap_item_name_withoutPrefix).metadata.localizedPrice;
    }

    /// <summary>
    /// Registers each product name as Consumable; UnityPurchasing then reports back through
    /// OnInitialized or OnInitializeFailed.
    /// </summary>
    public void initialize()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());        
        for (int j = 0; j < data.ins.iap.elements.Count; j++)
        {
            builder.AddProduct(data.ins.iap.elements[j].name_withoutPrefix, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Checks run in this order: initialized, social sign-in (which is started if missing),
    /// purchasable, no queued deliveries, none in flight, not banned.
    /// </summary>
    public void Purchase(data_iap_element product)
    {
        if (!addon.ins.iap.isInitialized)
        {
            MyDebug.Log("UnityIAP.Purchase : Not Initialized");
            return;
        }
        if (!addon.ins.social.isConnected)
        {
            MyDebug.Log("UnityIAP.Purchase : Need Social SignIn");
            addon.ins.social.SignIn();
            return;
        }
        if (!product.isPurchasable)
        {
            MyDebug.Log("UnityIAP.Purchase : Cannot Purchase");
            return;
        }
        if (ProcessPurchaseActions.Count > 0)
        {
            MyDebug.Log("UnityIAP.Purchase : Has Process Purchase List : " + ProcessPurchaseActions.Count);
            return;
        }
        if (state == State.newPurchasing)
        {
            MyDebug.Log("UnityIAP.Purchase : " + state);
            return;
        }
        if (state == State.newPurchaseBanned)
        {
            ui.ins.warning.Add("warning_iap_banned");
            MyDebug.Log("UnityIAP.Purchase : " + state);
            return;
        }

        // Set before the server request so a second call is rejected while the payload is being
        // fetched.
        state = State.newPurchasing;
        ui.ins.loading.num_loadRequest++;

        SimpleJSON_Ex.JSONNode jSON_Node = new SimpleJSON_Ex.JSONClass();

        jSON_Node["userId"] = addon.ins.social.id;
        // itemId is the product's index in the data list, or -1 if the element is not in that
        // list.
        jSON_Node["itemId"].AsInt = data.ins.iap.elements.IndexOf(product);
        jSON_Node["price"].AsInt = ((int)product.price);

        // On 200 the returned developerPayLoad goes to InitiatePurchase and state stays
        // newPurchasing until the store reports back; on any other status the state is released
        // here.
        Action<int, string> myAction = delegate (int response_status_code, string www_data) {
            if (response_status_code == 200)
            {
                SimpleJSON_Ex.JSONNode jsondata = SimpleJSON_Ex.JSONNode.Parse(www_data);
                MyDebug.print(jsondata["developerPayLoad"].Value);
                controller.InitiatePurchase(product.name_withoutPrefix, jsondata["developerPayLoad"].Value);
            }
            else
            {
                Debug.Log("purchase fail");
                ui.ins.alert.alert("alert_ralvaren_needConnect", true);
                if (this.state == State.newPurchasing)
                {
                    this.state = State.newPurchaseReady;
                }
            }
            // Only the payload request's loading count is released here; the store purchase
            // continues after it.
            ui.ins.loading.num_loadRequest--;
        };

        addon.ins.ralvaren.Post(0, "getGooglePayLoad", jSON_Node.ToString(), myAction);
    }

    /// <summary>
    /// Grants a verified purchase: reward mail and a purchase record when the product has rewards
    /// and is purchasable, event skins, then remove-ads, a cloud save and a UI refresh on every
    /// call.
    /// </summary>
    public void onPurchaseSuccess(data_iap_element product)
    {
        MyDebug.Log("Purchase Success / product : " + product);
        if (product != null)
            MyDebug.Log("Purchase Success / product : " + product.name_withoutPrefix);

        if (product.reward != null && product.reward.Count > 0 && product.isPurchasable)
        {
            player.ins.currency.Adds_Mail(product.reward, Vector3.zero, true, stringFormat.get_language("mail_shop_overflow"));
            player.ins.iap.purchased.Add(new player_iap_element(product, false));
        }

        data_events_element Event_now = addon.ins.www.events_skin;
        if (Event_now != null)
        {

            MyDebug.Log("Event_now : " + Event_now.name + ", product name : " + product.name + ", name_withoutprefix : " + product.name_withoutPrefix);
            double Event_num = 0;
            // The twelve event product ids grant every skin of the current skin event; any other
            // id grants none.
            switch (product.name_withoutPrefix)
            {
                case "event_001":
                case "event_002":
                case "event_003":
                case "event_004":
                case "event_005":
                case "event_006":
                case "event_007":
                case "event_008":
                case "event_009":
                case "event_010":
                case "event_011":
                case "event_012":
                    if (Event_now.skins != null && Event_now.skins.Count > 0)
                    {
                        for (int i = 0, j = Event_now.skins.Count; i < j; i++)
                        {
                            player.ins.skin.Add(Event_now.skins[i], Vector3.zero, true);
                        }
                    }
                    break;
                default:
                    break;
            }
            MyDebug.Log("Event_num: " + Event_num);

            CurNumPair temp = new CurNumPair(Event_now.currency, Event_num);
            player.ins.currency.Add_Mail(temp, Vector3.zero, true, stringFormat.get_language("mail_shop_overflow"));
        }

        addon.ins.facebook.LogPurchase(product);

        player.ins.setting.Set_RemoveAD();
        addon.ins.ralvaren.Cloud_Save_Warn();

        Refresher.UI.Invoke();
    }

    /// <summary>
    /// The product is not used; every failure shows the same alert.
    /// </summary>
    public void onPurchaseFailed(data_iap_element product)
    {
        ui.ins.alert.alert("alert_iap_fail", true);
    }

    public void tryRestore()
    {
    }

    void doRestore()
    {
    }
}
