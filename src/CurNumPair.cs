using System;

/// <summary>
/// A currency and an amount, as used for prices and rewards.
/// </summary>
[Serializable]
public class CurNumPair
{
    public data_currency_element currency;
    public double num;

    public CurNumPair()
    {
        currency = null;
        num = 0;
    }

    public CurNumPair(data_currency_element currency, double num)
    {
        this.currency = currency;
        this.num = num;
    }

    public string toStringFormat(bool withIcon = true)
    {
        return currency.toStringFormat(num, withIcon);
    }
}
