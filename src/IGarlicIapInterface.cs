/// <summary>
/// What addon_iap asks of a store back end; addon_iap_unity serves it through Unity IAP. Products
/// are named without their prefix, as the store registers them.
/// </summary>
public interface IGarlicIapInterface
{
    void initialize();
    void Purchase(data_iap_element product);
    string localizedPriceString(string name_withoutPrefix);
    decimal localizedPrice(string name_withoutPrefix);
    void tryRestore();
}
