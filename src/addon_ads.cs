using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

//새 광고 어떤식으로 하는지 학습하고 싶으면 addon_admob_interstitial부터 갈 것.

//현재 제어 흐름
//Unity Ad가 보여지면 끝,
//보여지지않으면 다른 광고가 보여짐.
public class addon_ads : MonoBehaviour
{
    #region IVariable
    #endregion

    #region IGarlicInterstitialAd_General

    List<IGarlicInterstitialAdInterface> ad_interfaces;

    #endregion
        
    #region IGarlicInterstitialAdInterface_Specific
    #endregion    

    #region external access actions
    #endregion
    #region event handler
    #endregion

    #region GarlicMethod
    /// <summary>
    /// Set before the connection check and cleared by the ad result, a failed connection or a
    /// synchronous callback. While true, further Show calls only alert.
    /// </summary>
    [HideInInspector]
    public bool showing;
    public void Initialize()
    {
        ad_interfaces = new List<IGarlicInterstitialAdInterface>();        

        addon_ads_unity unityads = new addon_ads_unity();
        ad_interfaces.Add(unityads);

        for (int i = 0; i < ad_interfaces.Count; ++i)
        {
            ad_interfaces[i].Initialize();
        }
    }

    public void Show(Action onShowSuccess, bool rewardAnyway, bool showAlert)
    {
        //성공했을 때 이놈이 꺼짐
        onShowSuccess += setShowingFalse;
        StartCoroutine(IE_Show(onShowSuccess, rewardAnyway, showAlert));
    }

    IEnumerator IE_Show(Action onShowSuccess, bool rewardAnyway, bool showAlert)
    {
        //본 것으로 처리하겠다.
        if (!showing)
        {
            //20190713updated 쇼잉을 이부분에서 옮김. 이제는 최초의 쇼를 요청한 순간부터
            //잠그도록 한다. 기존 방식은 IE_Show를 컨트롤 할 수 없으면, 요청 뻇고 아무도
            //응답하지 않는 상황이 되면 엄청나게 큰 Dead state가 되었음. 거의 간단하고 치명적
            //인 버그. 오래전부터 숨어 잇었던 것 같음.
            showing = true;

            System.Action onSuccessNotNull;

            // Waits for the connection check. With no connection, or a hard update pending, the
            // lock is released and no reward is given.
            yield return StartCoroutine(addon.ins.www.IE_Connect(showAlert));

            //중단
            if (addon.ins.www.isConnected == false || addon.ins.www.updateState == addon_www.UpdateState.hard)
            {
                showing = false;
                yield break;
            }

            bool blocked = godmod.ins.isGodmod && godmod.ins.block_unity_ads;

            // When rewardAnyway is true, a failure or a missing ad still grants the reward.
            // Otherwise it only unlocks.
            onSuccessNotNull = rewardAnyway ? onShowSuccess : setShowingFalse;


            IGarlicInterstitialAdInterface g = blocked ? null : get_valid_ad(); //현재 보여 줄 수 있는 광고 조회(지지직)
            //보여 줄 수 있음.
            if (g != null)
            {
                // Finished maps to success, Skipped to an unlock only, and Failed to
                // reward-or-unlock as decided above.
                g.Show(onShowSuccess, setShowingFalse, onSuccessNotNull);
            }
            else
            {
                if(onSuccessNotNull != null)
                {
                    // No provider is ready, so the reward or unlock is applied at once instead of
                    // waiting for an ad.
                    onSuccessNotNull();
                }
            }
        }
        else
        {
            if (showAlert)
            {
                ui.ins.alert.alert("alert_pleaseWait", true);
            }
        }
        yield break;
    }

    IGarlicInterstitialAdInterface get_valid_ad()
    {
        // The first ready provider in list order wins, so the list order sets the priority.
        for(int i = 0; i < ad_interfaces.Count; ++i)
        {
            if(ad_interfaces[i].IsAdReady)
            {
                return ad_interfaces[i];
            }
        }
        return null;
    }

    void setShowingFalse()
    {
        showing = false;
    }

    public void Debug_Show()
    {
        Debug.Log("Deug_show clicked, showing : " + showing);

        Show(() =>
        {
            ui.ins.alert.alert("ADS Done", true);
        }, true, true);
    }

    public void Debug_Unity()
    {
        addon_ads_unity unity = get_interface_of<addon_ads_unity>();
        if (unity != null)
        {
            unity.Show(() =>
            {
                ui.ins.alert.alert("ADS Done", true);
            }, null, () =>
            {
                ui.ins.alert.alert("ADS ailed", true);
            });
        }
        else
        {
            Debug.Log("unity is null, Editor or non-android");
        }
    }

    T get_interface_of<T>()
    {
        for(int i = 0; i < ad_interfaces.Count; ++i)
        {
            if(ad_interfaces[i] is T)
                return (T)ad_interfaces[i];
        }
        // Returns null when the type is not registered, which is why Debug_Unity checks for null.
        return default(T);
    }
    public void Debug_Admob_Popup()
    {
        addon.ins.admob_interstitial.Debug_Force_Interstitial();
    }
    #endregion
}
