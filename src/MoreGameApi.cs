/*
 * Fetches a list of other games from a web service, or reuses a cached copy, and hands it to
 * MoreGameDataController to build the more-games panel. Start calls CheckDate, which also records
 * the current day. It fetches on the first call of a new day, and also when nothing is cached;
 * otherwise it loads the JSON list saved in PlayerPrefs. The fetched text is split into records.
 * Records pointing at this app are dropped, and the rest are numbered, saved and passed on through
 * the shared static Instance and AppDetails.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

public class MoreGameApi : MonoBehaviour {

	/// <summary>
	/// Raw '#'-separated records from the last response; kept only between split and parse.
	/// </summary>
	private string[] data;
	/// <summary>
	/// Read by MoreGameDataController.DownloadData through Instance; each entry's No matches its
	/// position in the list.
	/// </summary>
	public List<Details> AppDetails;

    private string url = string.Empty;


    public static MoreGameApi Instance;
    public GameObject MoreGameButton;
    bool InternetConnection;
    /// <summary>
    /// Set in Awake so that other components' Start methods can already reach Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    void Start () {
        url = "https://moregames.example/GameDevelopment/MoreGameApi/gameapi.php?game=com.zalberen.mountain.hillclimbracing.roaddraw&device=android";
        Debug.Log(Application.identifier);
        if (CheckDate())
        {
            // CheckDate has just stored today's day, so it must not be called again in this
            // method.
            StartCoroutine("StartToCallApi");
        }else if (PlayerPrefs.HasKey("MoreGameList"))
        {
            AppDetails = Prefs.LoadJson<List<Details>>("MoreGameList");
            MoreGameDataController.instance.DownloadData();
            this.MoreGameButton.SetActive(true);
        }
        else
        {
            StartCoroutine("StartToCallApi"); 
        }
        

    }

    IEnumerator StartToCallApi()
    {
        WWW www = new WWW(url);
        yield return www;
        // Either a null or an empty error string counts as success.
        if (www.error == string.Empty || www.error == null)
        {
            if (www.isDone)
            {
                Debug.Log("WEB service");
                data = www.text.Split('#');
                AppDetails = new List<Details>();
                int i = 0;
                foreach (string s in data)
                {
                    string[] details = s.Split('|');
                    // Needs name, link and image link; for example, an empty record after a
                    // trailing '#' has one field and is skipped.
                    if (details.Length < 3)
                    {
                        continue;
                    }
                    if (!IsSelfAndroid(details[1].Trim()))
                    {
                        Details DETAILS = new Details(i, details[0].Trim(), details[1].Trim(), details[2].Trim());
                        AppDetails.Add(DETAILS);
                        // Only kept entries advance i, so No runs 0..n-1 without gaps and matches
                        // the child index DownloadImage looks up.
                        i++;
                    }


                }
                Prefs.SaveJson("MoreGameList", AppDetails);
                MoreGameDataController.instance.DownloadData();
                this.MoreGameButton.SetActive(true);
            }
        }
        else
        {
            // In this branch no cached list is loaded and DownloadData is not called.
            this.MoreGameButton.SetActive(false);
        }
        www.Dispose();
    }

    bool CheckDate()
    {
        // The default of yesterday's day makes the first run differ. For example, if the stored
        // value is 14 and today is the 15th, the result is true and 15 is stored. Only the day of
        // the month is compared, so a stored 15 also matches the 15th of a later month.
        if (PlayerPrefs.GetInt("Date", (System.DateTime.Today.Date.Day - 1)) != System.DateTime.Today.Date.Day)
        {
            PlayerPrefs.SetInt("Date", System.DateTime.Today.Date.Day);
            return true;
        }
        else
        {
            return false;
        }    
    }

    bool IsSelfAndroid(string link)
    {
        // A link such as "...?id=com.a.b" gives parts[1] "com.a.b". When the link has more than
        // one '=', only the text between the first and second '=' is compared.
        string[] parts = link.Split('=');
        if (parts.Length > 1 && parts[1] == UnityEngine.Application.identifier)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    bool IsSelfIOS(string link)
    {
        if ("https://itunes.apple.com/us/app/idXXXXXXXXX" == link)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}

[System.Serializable]
public class Details
{
    /// <summary>
    /// Position of the entry in AppDetails; DownloadImage uses it as the index of the panel child
    /// to fill.
    /// </summary>
    public int No;
	public string  Name;
	public string  PackageName;
	public string  imageLink;
    public Details(int _no,string _name, string _packagename, string _imageLink)
    {
        No = _no;
        Name = _name;
        PackageName = _packagename;
        imageLink = _imageLink;
    }
}
