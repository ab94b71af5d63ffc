using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

/// <summary>
/// Confirm dialog. One warning shows at a time; warnings added meanwhile wait in order and show
/// when it closes.
/// </summary>
public class ui_warning : MonoBehaviour
{
    public GameObject Panel;
    public HyperText text_info;
    public Text text_yes;
    public Text text_no;
    public GameObject button_no;

    class Warning
    {
        public string info, yes, no;
        public Action onYes;
    }

    Warning now;
    List<Warning> list = new List<Warning>();

    public bool isOpened { get { return now != null; } }

    void Awake()
    {
        // A warning added before this woke stays shown.
        if (!isOpened) Panel.SetActive(false);
    }

    /// <summary>
    /// A notice with one button that only closes it.
    /// </summary>
    public void Add(string code)
    {
        Add(code, "continue", string.Empty, null);
    }

    public void Add(string code, string btnKey, Action onYes, params object[] options)
    {
        Add(code, btnKey, string.Empty, onYes, options);
    }

    /// <summary>
    /// An empty noKey hides the second button. The text is formatted now, so later changes to the
    /// options do not reach a waiting warning.
    /// </summary>
    public void Add(string code, string yesKey, string noKey, Action onYes, params object[] options)
    {
        Warning warning = new Warning();
        warning.info = stringFormat.get_language(code, options);
        warning.yes = stringFormat.get_language(yesKey);
        warning.no = string.IsNullOrEmpty(noKey) ? string.Empty : stringFormat.get_language(noKey);
        warning.onYes = onYes;

        list.Add(warning);
        if (!isOpened) Show_Next();
    }

    void Show_Next()
    {
        if (list.Count <= 0)
        {
            now = null;
            Panel.SetActive(false);
            return;
        }

        now = list[0];
        list.RemoveAt(0);

        text_info.text = now.info;
        text_yes.text = now.yes;
        text_no.text = now.no;
        button_no.SetActive(!string.IsNullOrEmpty(now.no));
        Panel.SetActive(true);
    }

    /// <summary>
    /// Closes the shown warning without its action (the no button); the next waiting one shows.
    /// </summary>
    public void Close()
    {
        Show_Next();
    }

    /// <summary>
    /// The warning is closed before its action runs, so an action that adds a warning queues it
    /// behind any already waiting.
    /// </summary>
    public void Click_Yes()
    {
        if (now == null) return;

        Action action = now.onYes;
        Close();
        if (action != null) action();
    }
}
