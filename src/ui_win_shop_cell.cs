/*
 * Shows one purchasable product in the shop, with its localized name, price and reward icons and
 * amounts, and starts a purchase of that product on click. It redraws on each shared UI refresh
 * event while enabled, and once on enable if player data is already loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_shop_cell : MonoBehaviour
{
    /// 아이템과의 경로를 연결해주는 컴포넌트
    public data_iap_element product;

    private ui_button _button;
    public Text text_name;
    public Text text_price;
    public System.Collections.Generic.List<Reward_UI> rewards;

    bool isPurchased = false;

    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            Refresh_UI();
        }
        text_price = null;
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }

    /// <summary>
    /// On first access it fetches the ui_button on this object and replaces its click listeners
    /// with OnClick, so the wiring happens once.
    /// </summary>
    public ui_button button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<ui_button>();
                _button.OnClick.RemoveAllListeners();
                _button.OnClick.AddListener(OnClick);
            }
            return _button;
        }
    }

    public void Refresh_UI()
    {
        if (text_name != null) text_name.text = product.name.get_language();
        if (text_price != null) text_price.text = product.localizedPriceString;

        int num_max_ui = rewards.Count;
        int num_max_cur = product.reward.Count;
        // Slots past the product's reward count are left untouched; for example, 3 slots and 2
        // rewards fill only slots 0 and 1.
        for (int i = 0; i < num_max_ui; i++)
        {
            if (num_max_cur > i)
            {
                if (rewards[i].img != null) rewards[i].img.sprite = product.reward[i].currency.icon;
                // Wraps the formatted amount in a tag named after the currency's name without
                // prefix.
                rewards[i].text.text = string.Format("<{1}>{0}</{1}>", product.reward[i].currency.toStringFormat(product.reward[i].num), product.reward[i].currency.name_withoutPrefix);
            }
        }

        button.interactable = product.isPurchasable;
    }

    public void OnClick()
    {
        addon.ins.iap.Purchase(product);
    }

    [System.Serializable]
    public struct Reward_UI
    {
        public Image img;
        public Text text;
    }
}
