/*
 * Fills a second panel with the same layout as MoreGameDataController, but from
 * StaticPanelGameAPI.Instance.AppDetails, and saves icons under the MoreKidsGame folder.
 * DownloadData adds one staticPrefab per entry under parentPanel and starts DownloadImage for
 * each. Each coroutine fetches the icon and writes it as "<No>.png". It then sets the image, label
 * and the "link~name" value that MoreGameButtonClick reads. Start creates the folder, so it must
 * run before any icon is written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class StaticMoreGameController : MonoBehaviour {

    public GameObject staticMoreGamePanel;
	public GameObject staticPrefab;
	public GameObject parentPanel;
	public string DataPath;

    public static StaticMoreGameController instance;

    private void Awake()
    {
        instance = this;
    }


    IEnumerator cr;

    private void Start()
    {
        DataPath = Application.persistentDataPath + "/MoreKidsGame/";
        Directory.CreateDirectory(DataPath);
    }
    public void DownloadData()
    {



		// Builds only while the child count differs from the entry count, so repeated calls add
		// nothing once the panel is full.
		if (StaticPanelGameAPI.Instance.AppDetails.Count != 0 && parentPanel.transform.childCount != StaticPanelGameAPI.Instance.AppDetails.Count)
        {
			for (int i = 0; i < StaticPanelGameAPI.Instance.AppDetails.Count; i++)
            {
				GameObject go = GameObject.Instantiate(staticPrefab);
				go.transform.SetParent(parentPanel.transform);
                go.transform.localScale = Vector3.one;
				// Passed as one array because StartCoroutine by name takes a single argument:
				// image link, No, name, link.
				string[] ARRAY_STRING = { StaticPanelGameAPI.Instance.AppDetails[i].imageLink.ToString(), StaticPanelGameAPI.Instance.AppDetails[i].No.ToString(), StaticPanelGameAPI.Instance.AppDetails[i].Name.ToString(), StaticPanelGameAPI.Instance.AppDetails[i].PackageName.ToString() };
                StartCoroutine("DownloadImage", ARRAY_STRING);
            }
        }
    }
	private Sprite imgSprite;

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

                // Uses the whole texture with its pivot at the centre.
                imgSprite = Sprite.Create(mTex, new Rect(0, 0, mTex.width, mTex.height), new Vector2(0.5f, 0.5f));
                byte[] pngData = mTex.EncodeToPNG();
                string path = Path.Combine(DataPath, int.Parse(details[1]) + ".png");
                File.WriteAllBytes(path, pngData);
            }

            www.Dispose();
        }

		// Entries' No must run 0..n-1 in the same order the children were added, since it is used
		// as the child index.
		parentPanel.transform.GetChild(int.Parse(details[1])).GetChild(0).gameObject.GetComponent<Image>().sprite = imgSprite;
		parentPanel.transform.GetChild(int.Parse(details[1])).GetChild(1).gameObject.GetComponent<Text>().text = details[2];
		// MoreGameButtonClick opens the part before '~'.
		parentPanel.transform.GetChild(int.Parse(details[1])).gameObject.GetComponent<MoreGameButtonClick>().PackageName = details[3] + "~" + details[2];
    }

}
