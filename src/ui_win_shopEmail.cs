/*
 * Checks the email typed into the window's field. A valid address is saved for the player, the
 * window is hidden and a one-shot callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class ui_win_shopEmail : ui_win_base
{
    public InputField inputfield_email;
    public Action onSubmitAction;

    public void Submit()
    {
        string emailText = inputfield_email.text;
        // An empty field alerts without running the format check, and a non-empty but invalid one
        // gets its own alert and leaves the window open.
        if (string.IsNullOrEmpty(emailText))
        {
            ui.ins.alert.alert("alert_shopEmail_isEmpty");
        }
        else
        {
            bool isValidEmail = EmailValidityChecker.EmailIsValid(emailText);
            MyDebug.Log("IsValidEmail : " + isValidEmail);
            if (isValidEmail)
            {
                player.ins.saveEmail(emailText);
                gameObject.SetActive(false);
                if (onSubmitAction != null) onSubmitAction();
// Cleared so a later submit runs nothing unless a new callback is set.
onSubmitAction = null;
            }
            else
            {
                ui.ins.alert.alert("alert_shopEmail_wrongFormat");
            }
        }
    }
}
