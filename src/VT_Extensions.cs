using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Runs an action after a delay by using a coroutine.
/// </summary>
public static class Dispatcher
{
    /// <summary>
    /// Extended version of Invoke, with two variables. For time delays, you'll want to change delay in seconds.
    /// </summary>
    public static void InvokeExtended(this MonoBehaviour _mono, Action _action, float delay)
    {
        // The coroutine belongs to _mono, so the action never runs if that object is disabled or
        // destroyed first.
        _mono.StartCoroutine(InvokeCallback(_action, delay));
    }

    /// <summary>
    /// Extended static version of Invoke, with two variables. For time delays, you'll want to change delay in seconds.
    /// </summary>
    public static void InvokeExtended(Action _action, float delay)
    {
        VT_Singleton<VTMono>.Instance.StartCoroutine(InvokeCallback(_action, delay));
    }
    static System.Collections.IEnumerator InvokeCallback(Action _action, float delay)
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 holds the action back.
        yield return new WaitForSeconds(delay);
        _action.Invoke();
    }
}
/// <summary>
/// Lets clicks through only where the image's sprite pixel has nonzero alpha.
/// </summary>
public class ImageAlphaRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
{
    private RectTransform rectTransform;
    private Image image;

    private void Awake()
    {
        rectTransform = transform as RectTransform;
        image = GetComponent<Image>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        Vector2 v;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out v);
        // Normalises the point to 0–1 within the rect, e.g. 50 units right of min in a 200-wide
        // rect gives 0.25.
        Vector2 offset = v - rectTransform.rect.min;
        offset.x /= rectTransform.rect.width;
        offset.y /= rectTransform.rect.height;
        // This samples the sprite's own rect on its texture (an atlas too), and GetPixel needs a
        // readable texture.
        Rect area = this.image.sprite.textureRect;
        float alpha = this.image.sprite.texture.GetPixel((int)(area.x + offset.x * area.width), (int)(area.y + offset.y * area.height)).a;
        return alpha > 0f;
    }
}
