/*
 * Wraps an IGarlicIapInterface implementation and forwards initialization, purchases, localized
 * price lookups and restore requests to it.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class addon_iap : MonoBehaviour {

    public bool isInitialized;
    public IGarlicIapInterface iap_interface { get; private set; }

    void Awake()
    {
        // Every other method goes through iap_interface, so Awake must have run first; the
        // addon_iap_unity component is added to this same GameObject.
        this.iap_interface = this.gameObject.AddComponent<addon_iap_unity>();
    }
	
    public void Initialize()
    {
        iap_interface.initialize();
    }

    public void Purchase(data_iap_element product)
    {
        Debug.Log("addon_iap--purchase");

        this.iap_interface.Purchase(product);
    }

    public string localizedPriceString(string name_withoutPrefix){
        return this.iap_interface.localizedPriceString(name_withoutPrefix);
    }

    public decimal localizedPrice(string name_withoutPrefix){
        Debug.Log("&&&addon_iap-localizedPrice--" + name_withoutPrefix);
        return this.iap_interface.localizedPrice(name_withoutPrefix);
    }

    public void tryRestore(){
        this.iap_interface.tryRestore();
    }
}
