/*
 * Drives the menu flow. It switches panels, keeps a short list of recent screens for back
 * navigation, and handles car and map selection, coin unlocks, pausing, result screens, a yes/no
 * popup and store purchases. Lock state lives in LockedItem, which is saved to PlayerPrefs as JSON
 * and mirrored onto the car and map visuals by the synk methods after a load or purchase. The coin
 * total is a static property whose setter refreshes every coin label and persists the value. Awake
 * sets Instance before assigning TotalCoins, because that setter reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class UIController : MonoBehaviour
{

    public static UIController Instance = null;

    public Sprite gameicon;



    /// <summary>
    /// Each value's number is the index of its panel in GameScreens, so that array must be ordered
    /// to match.
    /// </summary>
    public enum GAMESCREENS : int { MAINSCREEN = 0, CARSELECTION = 1, MAPSELECTION = 2, PLAYSCREEN = 3, PAUSE = 4, LEVELFAILED = 5, LEVELCOMPLETED = 6, STORESCREEN = 7, CONFORMATION = 8 }


    /// <summary>
    /// Indexed by casting a GAMESCREENS value. Each entry needs a CPanel component.
    /// </summary>
    public GameObject[] GameScreens;

    [System.Serializable]
    public class LockedItem
    {
        /// <summary>
        /// Parallel lists in which true means locked. Entry i of LCars and LCarPrice describes
        /// child i of CarSelectionParent, and entry i of LMaps and LMapPrice describes child i of
        /// levelmapscrollparent.
        /// </summary>
        public List<bool> LCars;
        public List<int> LCarPrice;
        public List<bool> LMaps;
        public List<int> LMapPrice;
        public LockedItem()
        {
        }
    }

    public LockedItem _LockedItem;


    public static GAMESCREENS CurrentScreen;

    /// <summary>
    /// Most recent screen first, capped at five entries by ChangeScreen. Awake seeds it with
    /// MAINSCREEN.
    /// </summary>
    public List<GAMESCREENS> lastScreens;

    public Text txt_carSpeed;

    public Text txt_distance;


    public Text[] txt_total_coins;

    /// <summary>
    /// Coins gathered in the current run, shown on the result screens.
    /// </summary>
    public static int coins;
    /// <summary>
    /// Backing value for TotalCoins. Write through the property so the labels and PlayerPrefs stay
    /// in step.
    /// </summary>
    static int _TotalCoins;

    /// <summary>
    /// Indexes both the children of CarSelectionParent and WhiteDots. It is stored in PlayerPrefs
    /// only when Btn_SelectCar confirms an unlocked car.
    /// </summary>
    public static int SelectedCar;

    /// <summary>
    /// Indexes the map lock lists and the children of levelmapscrollparent.
    /// </summary>
    public static int SelectedMap;

    public Image img_btnsound;

    public Sprite[] sp_sound;
    public Transform CarSelectionParent;


    public static Event Oncarchange;

    public Image[] WhiteDots;


    public Transform levelmapscrollparent;


    public Text[] txt_travelledDistance;
    public Text[] txt_CollectedCoins;

    public Text txt_ConformationTitle;
    public Text txt_ConformationMsg;


    public Button Button_RemoveAds;
    public Text ButtonRemoveAdsText;


    public void SaveGameData()
    {
        // The whole lock table is stored under one key as a single JSON string.
        string jsonData = JsonUtility.ToJson(_LockedItem);
        PlayerPrefs.SetString("LockedItem", jsonData);
    }

    public void LoadGamedata()
    {
        string strLoad = PlayerPrefs.GetString("LockedItem");
        // Replaces _LockedItem wholesale, so list lengths and prices come from the save rather
        // than from the inspector values.
        _LockedItem = JsonUtility.FromJson<LockedItem>(strLoad);
    }


    public void ChangeScreen(GAMESCREENS screen, bool DisablePreviousScreen = true)
    {
        // Shows the new panel first, then hides the one at the head of lastScreens, then pushes
        // the new screen. From [MAINSCREEN], ChangeScreen(CARSELECTION) shows the car panel, hides
        // the main panel and leaves [CARSELECTION, MAINSCREEN]. With DisablePreviousScreen false
        // the old panel stays visible underneath, as the pause, popup, store and result screens
        // use it.
        int curScreen = (int)screen;
        CurrentScreen = screen;
        GameScreens[curScreen].GetComponent<CPanel>().SetVisible(true);

        if (DisablePreviousScreen && lastScreens.Count > 0)
            GameScreens[(int)lastScreens.FirstOrDefault()].GetComponent<CPanel>().SetVisible(false);

        // Drops the oldest entry once five are stored, so the list never grows past five.
        if (lastScreens.Count >= 5)
            lastScreens.RemoveAt(lastScreens.Count - 1);

        lastScreens.Insert(0,CurrentScreen);
    }

    public void DisableLastScreen()
    {
        // Hides the head panel, removes it and makes the next entry current without re-showing it.
        // This relies on that panel still being visible because the overlay was opened without
        // hiding it. The list needs at least two entries here.
        GameScreens[(int)lastScreens.FirstOrDefault()].GetComponent<CPanel>().SetVisible(false);
        lastScreens.RemoveAt(0);
        CurrentScreen = lastScreens.ElementAt(0);
    }

    public void EnableScreen(GameObject screen, bool isenable = true)
    {
        if (isenable)
            screen.GetComponent<CPanel>().SetVisible(true);
        else
            screen.GetComponent<CPanel>().SetVisible(false);
    }

    /// <summary>
    /// Setting this writes every coin label and the TotalCoins PlayerPrefs key. It dereferences
    /// Instance, so it works only after Awake has assigned it.
    /// </summary>
    public static int TotalCoins
    {
        get { return _TotalCoins; }
        set
        {
            _TotalCoins = value;
            foreach (Text txt in Instance.txt_total_coins)
            {
                txt.text = _TotalCoins.ToString();
            }
            PlayerPrefs.SetInt("TotalCoins", _TotalCoins);
        }
    }

    public delegate void OngamePause(bool status);

    /// <summary>
    /// Raised with true by Btn_Pause and with false by Btn_Resume. It is invoked without a null
    /// check, so a subscriber must be attached before either runs.
    /// </summary>
    public static event OngamePause Onpause;

    // Use this for initialization
    void Awake()
    {
        // Seeds the back list so the first ChangeScreen has a panel to hide.
        lastScreens.Add(GAMESCREENS.MAINSCREEN);

        Instance = this;
        // A first launch starts at 100 coins. The setter also fills the labels and writes the key.
        TotalCoins = PlayerPrefs.GetInt("TotalCoins", 100);
        if (PlayerPrefs.HasKey("LockedItem"))
        {
            LoadGamedata();
        }
        else
        {
            // On first launch the inspector lock table is saved, so later launches load it.
            SaveGameData();
        }
        // Runs after loading so the car and map visuals match the saved locks.
        synkcarlocks();
        synkLevellocks();
    }

    void Start()
    {

        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnected;
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinished;
        UM_InAppPurchaseManager.Client.Connect();

        //ADS initilization
        UM_AdManager.Init();
        UM_AdManager.LoadInterstitialAd();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape, which Unity also reports for the Android back key, acts as back for the current
        // screen. LEVELFAILED and LEVELCOMPLETED have no case, so back does nothing there.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            switch (CurrentScreen)
            {

                case GAMESCREENS.MAINSCREEN:
                    SA_Singleton<VT_Rate>.Instance.ShowRatePopup(gameicon, false);
                    break;
                case GAMESCREENS.CARSELECTION:
                    Btn_CarselectionBack();
                    break;
                case GAMESCREENS.MAPSELECTION:
                    Btn_MapselectionBack();
                    break;
                case GAMESCREENS.PLAYSCREEN:
                    Btn_Pause();
                    break;
                case GAMESCREENS.PAUSE:
                    Btn_Resume();
                    break;
                case GAMESCREENS.STORESCREEN:
                    Btn_CloseShop();
                    break;
                case GAMESCREENS.CONFORMATION:
                    Btn_Conformation_No();
                    break;
            }
        }
    }

    public void Btn_SoundToggle()
    {
        SoundController.Instance.PlayButtonClick();
        // Flips the global volume between 0 and 1, since |1 - 1| = 0 and |1 - 0| = 1. The result
        // indexes sp_sound, so sprite 0 is the muted icon and sprite 1 the audible one.
        AudioListener.volume = Mathf.Abs(1 - AudioListener.volume);

        img_btnsound.sprite = sp_sound[(int)AudioListener.volume];
    }

    public void Btn_Rate()
    {
        SoundController.Instance.PlayButtonClick();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw");
    }

    public void Btn_Share()
    {
        SoundController.Instance.PlayButtonClick();
        UM_ShareUtility.ShareMedia("Mountain Hill Racing : Road Draw Rider", "Play the most addictive and entertaining physics based driving games ever! \nhttps://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw");
    }
    IEnumerator PostScreenshot()
    {
        // ReadPixels must run after the frame has finished rendering to capture the full screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        UM_ShareUtility.ShareMedia("Mountain Hill Racing : Road Draw Rider", "Play the most addictive and entertaining physics based driving games ever! \nhttps://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw", tex);
        // The texture is destroyed right after the share call returns.
        Destroy(tex);
    }

    public void Btn_Play()
    {
        SoundController.Instance.PlayButtonClick();

        // The car row stays hidden until ChangeCar runs through Dispatcher with a 0.3 delay.
        CarSelectionParent.gameObject.SetActive(false);

        ChangeScreen(GAMESCREENS.CARSELECTION);

        // Restores the last car confirmed in Btn_SelectCar, or car 0 if none was saved.
        SelectedCar = PlayerPrefs.GetInt("SelectedCar", 0);

        Dispatcher.InvokeExtended(this, () =>
        {
            ChangeCar();
        }, 0.3f);
    }

    #region Carselection
    public void Btn_CarselectionBack()
    {
        SoundController.Instance.PlayButtonClick();
        CarSelectionParent.gameObject.SetActive(false);

        ChangeScreen(GAMESCREENS.MAINSCREEN);
    }


    void synkcarlocks()
    {
        // Child i must be the car for lock entry i. Entries beyond the child count would fail at
        // GetChild.
        for (int i = 0; i < _LockedItem.LCars.Count; i++)
        {
            CarSelectionParent.GetChild(i).GetComponent<JumpCar>().SetAsLocked(_LockedItem.LCars[i]);
        }

    }

    //to mar camera accross cars
    void ChangeCar()
    {
        SetSelectedCar(SelectedCar);

        CarSelectionParent.gameObject.SetActive(true);

        // Hides every car and resets it to the parent origin with no rotation, so a previously
        // shown car starts fresh. Only the selected car is then queued to reappear.
        for (int i = 0; i < CarSelectionParent.childCount; i++)
        {
            GameObject car = CarSelectionParent.GetChild(i).gameObject;
            car.SetActive(false);
            car.transform.localPosition = Vector3.zero;
            car.transform.localEulerAngles = Vector3.zero;

            if (i == SelectedCar)
            {
                Dispatcher.InvokeExtended(this, () =>
                {
                    // A later tap chose another car before this one came up.
                    if (CarSelectionParent.GetChild(SelectedCar).gameObject != car) return;
                    car.gameObject.SetActive(true);
                    // Called after activation, so the new car is already active when
                    // GameController handles the change.
                    GameController.Instance.OnChangeCar();
                }, 0.1f);
            }

        }
    }

    public void Btn_PreviousCar()
    {
        SoundController.Instance.PlayButtonClick();
        // Steps back with wrap-around. With 4 cars, car 0 goes to car 3.
        if (SelectedCar > 0)
        {
            SelectedCar--;
        }
        else
        {
            SelectedCar = CarSelectionParent.childCount - 1;
        }

        ChangeCar();
    }

    public void Btn_NextCar()
    {
        SoundController.Instance.PlayButtonClick();
        // Steps forward with wrap-around. With 4 cars, car 3 goes to car 0.
        if (SelectedCar < CarSelectionParent.childCount - 1)
        {
            SelectedCar++;
        }
        else
        {
            SelectedCar = 0;
        }

        ChangeCar();
    }

    public void Btn_SelectCar()
    {
        SoundController.Instance.PlayButtonClick();
        // A locked car opens the popup. If the coin total covers the price, it offers the unlock;
        // otherwise it offers the store. With 250 coins and a price of 300, the store prompt
        // appears. An unlocked car is saved and the map screen opens.
        if (_LockedItem.LCars[SelectedCar])
        {
            if (TotalCoins >= _LockedItem.LCarPrice[SelectedCar])
            {
                ShowConformationPopup("Unlock Car", "Do You want to unlock this car for " + _LockedItem.LCarPrice[SelectedCar] + " Coins?", PurchaseSelectedCar);
            }
            else
            {
                ShowConformationPopup("Insufficient Coins", "Do You want to Purchase More Coins?", ShowShopScreen);
            }
        }
        else
        {
            CarSelectionParent.gameObject.SetActive(false);

            ChangeScreen(GAMESCREENS.MAPSELECTION);
            PlayerPrefs.SetInt("SelectedCar", SelectedCar);
        }
    }

    /// <summary>
    /// Runs as the popup's yes action, so SelectedCar is still the car that was on show. The price
    /// was checked when the popup opened, not here.
    /// </summary>
    public void PurchaseSelectedCar()
    {
        TotalCoins -= _LockedItem.LCarPrice[SelectedCar];
        _LockedItem.LCars[SelectedCar] = false;
        synkcarlocks();
        SaveGameData();
    }

    /// <summary>
    /// WhiteDots needs one entry per car, because carID indexes it directly.
    /// </summary>
    void SetSelectedCar(int carID)
    {
        foreach (Image w in WhiteDots)
        {
            w.enabled = false;
        }
        WhiteDots[carID].enabled = true;
    }
    #endregion


    #region Levelselection
    public void Btn_MapselectionBack()
    {
        SoundController.Instance.PlayButtonClick();
        CarSelectionParent.gameObject.SetActive(false);

        ChangeScreen(GAMESCREENS.CARSELECTION);


        // Same deferred rebuild as Btn_Play, with a 0.2 delay.
        Dispatcher.InvokeExtended(this, () =>
        {
            ChangeCar();
        }, 0.2f);
    }

    /// <summary>
    /// Locked map buttons turn grey with child 0 shown. Unlocked ones turn white with child 0
    /// hidden.
    /// </summary>
    void synkLevellocks()
    {
        for (int i = 0; i < _LockedItem.LMaps.Count; i++)
        {
            if (_LockedItem.LMaps[i])
            {
                levelmapscrollparent.GetChild(i).GetComponent<Image>().color = Color.gray;
                levelmapscrollparent.GetChild(i).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                levelmapscrollparent.GetChild(i).GetComponent<Image>().color = Color.white;
                levelmapscrollparent.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
        }
    }
    public void Btn_SelectMap(int mapid)
    {
        SoundController.Instance.PlayButtonClick();
        SelectedMap = mapid;

        // The line texture follows the tapped map even when that map is locked and no game starts.
        DrawLine2D.Instance.SelectLineTexture(SelectedMap);

        // Same unlock-or-store choice as cars, using the map price. An unlocked map starts the
        // game at once.
        if (_LockedItem.LMaps[SelectedMap])
        {
            if (TotalCoins >= _LockedItem.LMapPrice[SelectedMap])
            {
                ShowConformationPopup("Unlock Level", "Do You want to unlock this level for " + _LockedItem.LMapPrice[SelectedMap] + " Coins?", PurchaseSelectedLevel);
            }
            else
            {
                ShowConformationPopup("Insufficient Coins", "Do You want to Purchase More Coins?", ShowShopScreen);
            }
        }
        else
        {
            GameController.Instance.StartGame();
            ChangeScreen(GAMESCREENS.PLAYSCREEN);
        }


    }

    public void PurchaseSelectedLevel()
    {
        // Same flow as PurchaseSelectedCar, using the SelectedMap set by the last Btn_SelectMap
        // call.
        TotalCoins -= _LockedItem.LMapPrice[SelectedMap];
        _LockedItem.LMaps[SelectedMap] = false;
        synkLevellocks();
        SaveGameData();
    }
    #endregion

    #region PauseScreen
    public void Btn_Pause()
    {
        SoundController.Instance.PlayButtonClick();
        // A time scale of 0 freezes physics and scaled time. The pause panel opens over the play
        // panel, which stays visible.
        Time.timeScale = 0;

        ChangeScreen(GAMESCREENS.PAUSE, false);
        Onpause(true);
    }
    public void Btn_Resume()
    {
        SoundController.Instance.PlayButtonClick();
        // Pops the pause overlay, making PLAYSCREEN current again.
        DisableLastScreen();
        Time.timeScale = 1;
        Onpause(false);
    }

    public void Button_PauseRestart()
    {
        SoundController.Instance.PlayButtonClick();
        // Restarts while time is still frozen. Btn_Resume then closes the overlay and restores
        // time.
        GameController.Instance.RestartGame();
        Btn_Resume();

    }

    public void Button_PauseHome()
    {
        SoundController.Instance.PlayButtonClick();
        // Resuming first restores time and pops the pause overlay. ChangeScreen then hides
        // PLAYSCREEN, which is the head again.
        Btn_Resume();
        GameController.Instance.ResetGame();
        CarSelectionParent.gameObject.SetActive(false);

        ChangeScreen(GAMESCREENS.CARSELECTION);
        Dispatcher.InvokeExtended(this, () =>
        {
            ChangeCar();
        }, 0.4f);
    }
    #endregion

    public void ShowLevleFailedScreen()
    {
        SoundController.Instance.PlayLevelFailed();
        Dispatcher.InvokeExtended(this, () =>
        {
            // The interstitial is requested with a 0.5 delay, after the fail sound has started.
            UM_AdManager.ShowInterstitialAd();
        }, 0.5f);
        // Index 0 of the result label arrays belongs to the failed screen and index 1 to the
        // completed screen.
        txt_travelledDistance[0].text = Mathf.RoundToInt(GameController.TravelledDistance).ToString();
        txt_CollectedCoins[0].text = coins.ToString();

        // Opened without hiding the play panel beneath it.
        ChangeScreen(GAMESCREENS.LEVELFAILED, false);
    }


    public void ShowLevleCompletedScreen()
    {
        SoundController.Instance.PlayLevelComplete();
        Dispatcher.InvokeExtended(this, () =>
        {
            UM_AdManager.ShowInterstitialAd();
        }, 0.5f);
        txt_travelledDistance[1].text = Mathf.RoundToInt(GameController.TravelledDistance).ToString();
        txt_CollectedCoins[1].text = coins.ToString();

        // Like the failed screen, it opens over the play panel and uses index 1 of the result
        // labels.
        ChangeScreen(GAMESCREENS.LEVELCOMPLETED, false);
    }

    #region Conformation Popup
    /// <summary>
    /// Only one pending action is kept, so opening a new popup replaces the previous one.
    /// </summary>
    public void ShowConformationPopup(string _title, string _msg, System.Action _action)
    {
        txt_ConformationTitle.text = _title;
        txt_ConformationMsg.text = _msg;
        ChangeScreen(GAMESCREENS.CONFORMATION, false);
        OnActionYes = _action;
    }

    public System.Action OnActionYes { get; set; }

    public void Btn_Conformation_Yes()
    {
        SoundController.Instance.PlayButtonClick();
        // The popup closes before the action runs. ShowShopScreen therefore stacks the store on
        // the screen that lay under the popup, for example car selection.
        DisableLastScreen();
        if (OnActionYes != null)
        {
            OnActionYes();
            OnActionYes = null;
        }
    }

    public void Btn_Conformation_No()
    {
        SoundController.Instance.PlayButtonClick();
        // Clears the pending action so a later yes cannot run it.
        OnActionYes = null;
        DisableLastScreen();
    }
    #endregion

    #region Shop screen
    public void ShowShopScreen()
    {
        ChangeScreen(GAMESCREENS.STORESCREEN, false);
    }

    public void Btn_CloseShop()
    {
        SoundController.Instance.PlayButtonClick();
        // Pops the store overlay back to the screen beneath it.
        DisableLastScreen();
    }

    public void Btn_PurchaseProduct(int productid)
    {
        SoundController.Instance.PlayButtonClick();
        // Button index maps to a store product id. Indexes outside 0 to 5 do nothing.
        switch (productid)
        {
            case 0:
                UM_InAppPurchaseManager.Client.Purchase("buy1000coins");
                break;
            case 1:
                UM_InAppPurchaseManager.Client.Purchase("buy3000coins");
                break;
            case 2:
                UM_InAppPurchaseManager.Client.Purchase("buy5000coins");
                break;
            case 3:
                UM_InAppPurchaseManager.Client.Purchase("buy7000coins");
                break;
            case 4:
                UM_InAppPurchaseManager.Client.Purchase("buy10000coins");
                break;
            case 5:
                UM_InAppPurchaseManager.Client.Purchase("removeads");
                break;
        }
    }

    void OnBillingConnected(UM_BillingConnectionResult result)
    {
        if (result.isSuccess)
        {
            UM_ExampleStatusBar.text = "Billing Connected!!";

            // A past ad-removal purchase is honoured on each connect by disabling ads and the
            // remove-ads button.
            if (UM_InAppPurchaseManager.Client.IsProductPurchased("removeads"))
            {
                UM_AdManager.isAdRemoved = true;
                Button_RemoveAds.interactable = false;
                ButtonRemoveAdsText.text = "Purchased";
            }

        }
        else
        {
            UM_ExampleStatusBar.text = "Billing Init Failed!!";
        }
    }


    void OnPurchaseFinished(UM_PurchaseResult result)
    {
        if (result.isSuccess)
        {
            // Coin products add their fixed amount through TotalCoins, which also saves it. The
            // ad-removal product disables ads and its button, the same as on connect.
            switch (result.product.id)
            {
                case "buy1000coins":
                    TotalCoins += 1000;
                    break;
                case "buy3000coins":
                    TotalCoins += 3000;
                    break;
                case "buy5000coins":
                    TotalCoins += 5000;
                    break;
                case "buy7000coins":
                    TotalCoins += 7000;
                    break;
                case "buy10000coins":
                    TotalCoins += 10000;
                    break;
                case "removeads":
                    UM_AdManager.isAdRemoved = true;
                    Button_RemoveAds.interactable = false;
                    ButtonRemoveAdsText.text = "Purchased";
                    break;
            }
        }
        else
        {
            // A failed purchase only updates the status text, and no coins change.
            UM_ExampleStatusBar.text = "Product " + result.product.id + "Purchase Failed....!";
        }
    }
    #endregion

}
