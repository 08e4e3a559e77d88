/*
 * Builds and opens the more-games panel. DownloadData adds one prefab per MoreGameApi entry under
 * parent. It then starts a coroutine per entry that downloads the icon, writes it as a PNG under
 * persistentDataPath and fills that child's image, label and click target. A press-and-hold gate
 * opens the panel after a countdown. OnPointerDown starts startCounting, which re-queues itself
 * once per second and updates the hint text. OnPointerUp stops the pending link through the shared
 * cr field, and SetHintForParentButton hides the hint and resets count once the press has ended.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;

public class MoreGameDataController : MonoBehaviour {

	public GameObject MoreGamePanel;
	public GameObject GamePrefab;
	public GameObject parent;
	public string DataPath;
    public bool isKidsGame;
    bool isClicked;
    public static MoreGameDataController instance;
    public Text Versioncode;
    public AudioSource ClickSound;
    IEnumerator crforText;
   
    
    bool isCrForTextRunning;
    IEnumerator cr;
    public bool  UserIsInPress;
    public Text tips;

    private void Awake()
    {
        instance = this;
    }

    void Start () {
        DataPath = Application.persistentDataPath + "/MoreGame/";
        Directory.CreateDirectory(DataPath);
        Versioncode.text = "Version - " + Application.version;
		// The first child of MoreGameButton is the hint object that gets shown and hidden; its own
		// first child holds the countdown text.
		tips = MoreGameApi.Instance.MoreGameButton.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>();
    }
    /// <summary>
    /// Seconds left in the hold countdown, shared by startCounting and SetHintForParentButton.
    /// </summary>
    int count = 3;

    public void click()
    {
        if (!isKidsGame)
        {
            MoreGamePanel.SetActive(true);
            ClickSound.Play();
        }
    }

    IEnumerator SetHintForParentButton()
    {
        isCrForTextRunning = true;
        MoreGameApi.Instance.MoreGameButton.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        // The hint stays visible while a press continues, because each tick restarts this
        // coroutine.
        if (!UserIsInPress)
        {
			MoreGameApi.Instance.MoreGameButton.transform.GetChild(0).gameObject.SetActive(false);
            count = 3;
            tips.text = "Please Hold on till 3 Second";

        }
        isCrForTextRunning = false;
    }




    public void OnPointerDown()
    {
        ClickSound.Play();
        UserIsInPress = true;
        // cr always holds the newest link of the countdown chain, so StopCoroutine in OnPointerUp
        // stops the one still waiting.
        cr = startCounting();
        StartCoroutine(cr);
    }

    public void OnPointerUp()
    {
        ClickSound.Play();
        UserIsInPress = false;
        StopCoroutine(cr);

        StartCoroutine("SetHintForParentButton");
    }

    IEnumerator startCounting()
    {

        StartCoroutine("SetHintForParentButton");
        yield return new WaitForSeconds(1);
        // Trace from count 3: after 1 s it becomes 2, after 2 s it becomes 1, after 3 s it becomes
        // 0. At 4 s the else branch opens the panel. Setting count to 4 there means a hold right
        // after opening needs an extra tick, unless a release resets count to 3 first.
        if (count > 0)
        {
            count--;
            tips.text = "Please Hold on till " + count + " Second..";
            ClickSound.Play();
            cr = startCounting();
            StartCoroutine(cr);
        }
        else
        {
            count = 4;
			MoreGameApi.Instance.MoreGameButton.transform.GetChild(0).gameObject.SetActive(false);
            MoreGamePanel.SetActive(true);
        }
        
    }
    public void DownloadData()
    {
       
        

        // The set is built only while the child count differs from the entry count. For example, 5
        // entries and 5 children do nothing, so calls from both the cached and the fetched path do
        // not duplicate the list.
        if (MoreGameApi.Instance.AppDetails.Count != 0 && parent.transform.childCount!= MoreGameApi.Instance.AppDetails.Count)
        {
            for (int i = 0; i < MoreGameApi.Instance.AppDetails.Count; i++)
            {
                GameObject go = GameObject.Instantiate(GamePrefab);
                go.transform.SetParent(parent.transform);
                go.transform.localScale = Vector3.one;
                // StartCoroutine by name passes one argument, so the fields go in one array.
                // DownloadImage reads them by position: image link, No, name, link.
                string[] ARRAY_STRING = { MoreGameApi.Instance.AppDetails[i].imageLink.ToString(), MoreGameApi.Instance.AppDetails[i].No.ToString(), MoreGameApi.Instance.AppDetails[i].Name.ToString(), MoreGameApi.Instance.AppDetails[i].PackageName.ToString() };
                StartCoroutine("DownloadImage", ARRAY_STRING);
            }
        }
    }
	private Sprite imgSprite;

	/// <summary>
	/// Runs once per entry. details[1] is parsed back to the No index to pick which child of parent
	/// to fill. The PNG is written as "&lt;No&gt;.png".
	/// </summary>
	IEnumerator DownloadImage(string[] details)
    {
       
        {
            WWW www = new WWW(details[0]);
            yield return www;
            var mTex = www.texture;
            imgSprite = null;
            // A failed download gives a placeholder texture: it is neither shown nor saved.
            if (string.IsNullOrEmpty(www.error) && mTex != null)
            {

                // Takes the whole texture, pivoted at its centre.
                imgSprite = Sprite.Create(mTex, new Rect(0, 0, mTex.width, mTex.height), new Vector2(0.5f, 0.5f));
                byte[] pngData = mTex.EncodeToPNG();
                string path = Path.Combine(DataPath, int.Parse(details[1]) + ".png");
                File.WriteAllBytes(path, pngData);
            }
            
			www.Dispose();
        }
		
		// Child 0 holds the icon Image and child 1 holds the name Text; the sprite is null when
		// the download failed.
		parent.transform.GetChild(int.Parse(details[1])).GetChild(0).gameObject.GetComponent<Image>().sprite = imgSprite;
		parent.transform.GetChild(int.Parse(details[1])).GetChild(1).gameObject.GetComponent<Text>().text = details[2];
		// "link~name" is the format MoreGameButtonClick splits on '~'.
		parent.transform.GetChild(int.Parse(details[1])).gameObject.GetComponent<MoreGameButtonClick>().PackageName = details[3] +"~" + details[2];
    }

	public void Button_Rate()
	{
        ClickSound.Play();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw");
    }
	public void Button_Native_Share()
	{
        ClickSound.Play();
        // Shares the product name and a store link through UM_ShareUtility.
        UM_ShareUtility.ShareMedia (Application.productName, "Download " + Application.productName + " Free.\nhttps://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw");
	}

	public void Close()
	{
		MoreGamePanel.SetActive (false);
        ClickSound.Play();

    }




}
