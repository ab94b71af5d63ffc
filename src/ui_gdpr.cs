/*
 * Button handlers for the consent panel: one records acceptance on addon.ins.eu_gdpr, and the
 * other opens the policy text through Application.OpenURL.
 */
using UnityEngine;

public class ui_gdpr : MonoBehaviour {
  public void OnClick_Accept(){
    addon.ins.eu_gdpr.accepted = true;
  }

  public void OnClick_Policy(){
    Application.OpenURL( "https://storage.example/policy/privacy_eu.txt" );  
  }
}
