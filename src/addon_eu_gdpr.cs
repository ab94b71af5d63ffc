/*
 * Checks whether the device's region code is one of a fixed list of country codes and keeps a
 * consent flag in PlayerPrefs. IE_Check, run as a coroutine, shows the consent panel and checks
 * accepted once per frame until it turns true, then hides the panel; the loop ends only when
 * something else sets accepted.
 */
using System.Collections;
using UnityEngine;
using Candlelight.UI;

public class addon_eu_gdpr : MonoBehaviour
{
    const string GDPR_PRF = "addon_gdpr";

    string[] eu_countries = {
                    "GR", "NL", "DK", "DE", "LV", "RO", "LU", "LT", "MT", "BE", "BG", "SE", "ES",
                    "SK", "SI", "IE", "EE", "GB", "AT", "IT", "CZ", "HR", "CY", "PT", "PL", "FR",
                    "FI", "HU"
                };

    public bool IsEURegion()
    {
        // The comparison is exact and case-sensitive after trimming, so a lower-case or empty
        // region returns false.
        string locale = PreciseLocale.GetRegion().Trim();

        Debug.Log(locale);
        foreach(string country in eu_countries)
        {
            Debug.Log(country);
            if(country.Equals(locale))
            {
                return true;
            }
        }

        return false;
    }

    public bool accepted
    {
        get
        {
            // A missing key is stored as 0 and saved, so the first read is false.
            if (!PlayerPrefs.HasKey(GDPR_PRF))
            {
                PlayerPrefs.SetInt(GDPR_PRF, 0);
                PlayerPrefs.Save();
            }

            return PlayerPrefs.GetInt(GDPR_PRF) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(GDPR_PRF, (value == false) ? 0 : 1);
            PlayerPrefs.Save();
        }
    }

    public IEnumerator IE_Check()
    {
        if(!accepted)
        {
            ui.ins.gdpr.gameObject.SetActive(true);
        }

        while(!accepted)
        {
            yield return null;
        }

        ui.ins.gdpr.gameObject.SetActive(false);

        yield break;
    }
}
