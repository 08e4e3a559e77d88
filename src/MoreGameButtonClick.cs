/*
 * Handles taps on one entry of a more-games panel. DownloadImage sets PackageName to "link~name",
 * and the part before '~' is the link that gets opened. OpenGame asks Android's PackageManager for
 * a launch intent for the id after '=' in that link. If that call throws, it opens the link
 * instead; otherwise it starts the intent.
 */
using System;
using UnityEngine;

public class MoreGameButtonClick : MonoBehaviour {

	public string PackageName;
	public void OnClick()
    {
        // PackageName stays null until DownloadImage has filled this entry.
        if (this.PackageName != null)
        {
            MoreGameDataController.instance.ClickSound.Play();
            Application.OpenURL(this.PackageName.Split('~')[0]);
        }
    }


    void OpenGame()
    {
        bool IsNoPackageFound = false;
        string OnlyLink = this.PackageName.Split('~')[0];
        // Expects the link to contain '='; for example, "...details?id=com.a.b" yields "com.a.b".
        string packageName = OnlyLink.Split('=')[1];
        Debug.Log(packageName);

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject aj = null;
        try
        {
            aj = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);              
        }
        catch (System.Exception)
        {
            IsNoPackageFound = true;
        }

        if (IsNoPackageFound)
        {
            Application.OpenURL(this.PackageName.Split('~')[0]);
        }
        else
        {
            currentActivity.Call("startActivity", aj);
        }

        // Releases the Java-side references held by these proxy objects; aj is null when the
        // lookup threw.
        jc.Dispose();
        currentActivity.Dispose();
        pm.Dispose();
        if (aj != null)
            aj.Dispose();

    }


}
