using UnityEngine;

public class GuideMenu : MenuBase {
    public GameObject Page1;
    public GameObject Page2;

    // Use this for initialization
    void Start () {
        ShowPage1();
    }

    /// <summary>
    /// Resets to page one before opening, so a reopened guide never starts on page two.
    /// </summary>
    public void Show() {
        ShowPage1();
        Open();
    }
    
    // Update is called once per frame
    void Update () {
    }

    public void ShowPage1() {
        Page1.SetActive(true);
        Page2.SetActive(false);
    }

    public void ShowPage2() {
        Page1.SetActive(false);
        Page2.SetActive(true);
    }
}
