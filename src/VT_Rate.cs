using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rate popup: shows the game's icon; its buttons open the store page, quit the game, or close it.
/// </summary>
public class VT_Rate : VT_Singleton<VT_Rate>
{
    public GameObject RatePopup;
    public Image img_icon;
    public GameObject QuitButton;

    public void ShowRatePopup(Sprite icon, bool isRateOnly)
    {
        img_icon.sprite = icon;
        QuitButton.SetActive(!isRateOnly);
        RatePopup.SetActive(true);
    }

    public void Btn_RateNow()
    {
        RatePopup.SetActive(false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    public void Btn_Quit()
    {
        Application.Quit();
    }

    public void Btn_Close()
    {
        RatePopup.SetActive(false);
    }
}
