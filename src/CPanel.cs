using UnityEngine;

/// <summary>
/// A screen or panel of the menus; showing it shows its GameObject.
/// </summary>
public class CPanel : MonoBehaviour
{
    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }
}
