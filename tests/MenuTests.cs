/*
 * Drives the menus through UIController's button handlers and checks which screen objects are
 * active, what the texts say and what is saved to PlayerPrefs. ToCarSelection is the shared entry:
 * start, press Play, then run half a second of frames. Press runs two frames after a key before
 * anything is checked. Each test has its own data folder, so every test starts as a first run with
 * 100 coins.
 */
using UnityEngine;
using Xunit;
using static UIController.GAMESCREENS;

public class MenuTests : GameTest
{
    static void Press(KeyCode key)
    {
        Input.Key(key);
        Engine.Frame();
        Engine.Frame();
    }

    static void ToCarSelection()
    {
        StartGame();
        UI.Btn_Play();
        Engine.Run(0.5f);
    }

    [Fact]
    public void StartShowsTheMainScreenWithFirstRunCoinsAndConnectsBilling()
    {
        // A first run shows 100 coins and creates the locked-item record, and the log shows both
        // billing and ads ready.
        StartGame();
        Assert.True(Shown(MAINSCREEN));
        Assert.False(Shown(CARSELECTION));
        Assert.Equal("100", UI.txt_total_coins[0].text);
        Assert.True(PlayerPrefs.HasKey("LockedItem"));
        Assert.Contains("Status: Billing Connected!!", output.ToString());
        Assert.Contains("Ads: initialised", output.ToString());
    }

    [Fact]
    public void ASecondStartKeepsCoinsUnlockedCarsAndTheSelectedCar()
    {
        // Car 1 costs 50, so unlocking it from 100 leaves 50. The second StartGame loads the scene
        // again over the same prefs, so the coin total, car 1 unlocked (its lock child hidden and
        // its tint white) and the selected car must all come from saved data.
        ToCarSelection();
        UI.Btn_NextCar();
        UI.Btn_SelectCar();
        Assert.Equal("Unlock Car", UI.txt_ConformationTitle.text);
        UI.Btn_Conformation_Yes();
        UI.Btn_SelectCar();
        Assert.True(Shown(MAPSELECTION));

        StartGame();
        Assert.Equal(50, UIController.TotalCoins);
        Assert.False(UI._LockedItem.LCars[1]);
        Assert.False(UI.CarSelectionParent.GetChild(1).GetChild(2).gameObject.activeSelf);
        Assert.Equal(Color.white, UI.CarSelectionParent.GetChild(1).GetComponent<SpriteRenderer>().color);
        UI.Btn_Play();
        Assert.Equal(1, UIController.SelectedCar);
    }

    [Fact]
    public void SoundToggleRateAndShare()
    {
        StartGame();
        // Toggling sets the listener volume to 0 and swaps the button sprite, and toggling again
        // restores the "on" sprite. Rating opens this app's store page, and sharing is logged.
        UI.Btn_SoundToggle();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", UI.img_btnsound.sprite.name);
        UI.Btn_SoundToggle();
        Assert.Equal("SoundOn", UI.img_btnsound.sprite.name);
        UI.Btn_Rate();
        UI.Btn_Share();
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, output.ToString());
        Assert.Contains("Share: ", output.ToString());
    }

    [Fact]
    public void PlayShowsTheSavedCarItsDotAndItsStats()
    {
        StartGame();
        // SelectedCar is set to 2 before Play, so the car screen shows car 2's dot and object,
        // power 95/100 and price 500. The power bar fills over time: after 0.5 s it is partway up,
        // and after another second it reaches 0.95.
        PlayerPrefs.SetInt("SelectedCar", 2);
        UI.Btn_Play();
        Assert.True(Shown(CARSELECTION));
        Engine.Run(0.5f);
        Assert.True(UI.WhiteDots[2].enabled);
        Assert.False(UI.WhiteDots[0].enabled);
        Assert.True(UI.CarSelectionParent.GetChild(2).gameObject.activeSelf);
        Assert.Equal("95/100", CarSpecification.Instance.txt_power.text);
        Assert.Equal("500", CarSpecification.Instance.txt_price.text);
        Assert.InRange(CarSpecification.Instance.img_power.fillAmount, 0.1f, 0.94f);
        Engine.Run(1);
        Assert.Equal(0.95f, CarSpecification.Instance.img_power.fillAmount, 3);
    }

    [Fact]
    public void PreviousAndNextCarWrap()
    {
        ToCarSelection();
        // Car indices wrap: going back from 0 gives 2, the last of the three cars, and going
        // forward from 2 gives 0.
        UI.Btn_PreviousCar();
        Assert.Equal(2, UIController.SelectedCar);
        UI.Btn_NextCar();
        Assert.Equal(0, UIController.SelectedCar);
    }

    [Fact]
    public void SelectCarAsksForCoinsOrGoesToTheMaps()
    {
        ToCarSelection();
        // Car 2 costs more than the 100 coins held, so selecting it asks for coins. No closes the
        // popup and leaves car selection showing; Yes opens the store and spends nothing. After
        // the shop closes, the next car wraps to 0, which goes straight to map selection and saves
        // the choice.
        UI.Btn_PreviousCar();
        UI.Btn_SelectCar();
        Assert.Equal("Insufficient Coins", UI.txt_ConformationTitle.text);
        UI.Btn_Conformation_No();
        Assert.False(Shown(CONFORMATION));
        Assert.True(Shown(CARSELECTION));
        UI.Btn_SelectCar();
        UI.Btn_Conformation_Yes();
        Assert.True(Shown(STORESCREEN));
        Assert.Equal(100, UIController.TotalCoins);

        UI.Btn_CloseShop();
        UI.Btn_NextCar();
        UI.Btn_SelectCar();
        Assert.True(Shown(MAPSELECTION));
        Assert.True(PlayerPrefs.HasKey("SelectedCar"));
    }

    [Fact]
    public void SelectMapUnlocksItThenStartsTheGame()
    {
        ToCarSelection();
        // Map 1 costs 80, so unlocking it from 100 leaves 20 and hides its lock child. A second
        // press starts the level with one map instance, that map's background and line textures,
        // drawing enabled, and the camera x equal to the car's x.
        UI.Btn_SelectCar();
        UI.Btn_SelectMap(1);
        Assert.Equal("Unlock Level", UI.txt_ConformationTitle.text);
        UI.Btn_Conformation_Yes();
        Assert.Equal(20, UIController.TotalCoins);
        Assert.False(UI.levelmapscrollparent.GetChild(1).GetChild(0).gameObject.activeSelf);

        UI.Btn_SelectMap(1);
        Assert.True(Shown(PLAYSCREEN));
        Assert.False(Shown(MAPSELECTION));
        GameController game = GameController.Instance;
        Assert.Equal(1, game.MapParent.childCount);
        Assert.Same(game.parallexBgs[1].layer1, game.BG_Layer1.mainTexture);
        Assert.Same(DrawLine2D.Instance.LineTextures[1], DrawLine2D.Instance.LineMaterial.mainTexture);
        Assert.True(DrawLine2D.EnableDrawing);
        Engine.Run(0.5f);
        Vector3 car = game._currentcarcontroller.transform.position;
        Assert.InRange(car.x, 2, 6);
        Assert.Equal(car.x, Camera.main.transform.position.x);
    }

    [Fact]
    public void PauseResumeAndHome()
    {
        ToCarSelection();
        UI.Btn_SelectCar();
        UI.Btn_SelectMap(0);
        Engine.Run(0.3f);
        CarController car = GameController.Instance._currentcarcontroller;
        // Pause stops the engine sound and holds the car still through a second of frames, and
        // resume starts the sound again. Home sets timeScale back to 1, returns to car selection,
        // removes the map and hides the car.
        UI.Btn_Pause();
        UI.Btn_Resume();
        Assert.True(car.asCar.isPlaying);
        UI.Btn_Pause();
        Assert.True(Shown(PAUSE));
        Assert.False(car.asCar.isPlaying);
        float x = car.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, car.transform.position.x);

        UI.Button_PauseHome();
        Engine.Run(0.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown(CARSELECTION));
        Assert.False(Shown(PLAYSCREEN) || Shown(PAUSE));
        Assert.Equal(0, GameController.Instance.MapParent.childCount);
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeGoesBackOnEachScreenAndOpensTheRatePopupOnTheMainOne()
    {
        StartGame();
        // On the main screen, Escape opens the rate popup instead of going back, and Quit in that
        // popup sets Engine.quit. Elsewhere Escape goes back one step: car selection to main, maps
        // to car selection, play to pause and pause back to play. It also closes the shop and the
        // confirmation popup, which leaves play showing.
        Press(KeyCode.Escape);
        GameObject popup = VT_Rate.Instance.RatePopup;
        Assert.True(popup.activeSelf);
        VT_Rate.Instance.Btn_Close();
        Assert.False(popup.activeSelf);
        VT_Rate.Instance.Btn_RateNow();
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.zalberen.mountain.hillclimbracing.roaddraw", output.ToString());
        VT_Rate.Instance.Btn_Quit();
        Assert.True(Engine.quit);

        UI.Btn_Play();
        Press(KeyCode.Escape);
        Assert.True(Shown(MAINSCREEN));
        UI.Btn_Play();
        UI.Btn_SelectCar();
        Press(KeyCode.Escape);
        Assert.True(Shown(CARSELECTION));
        UI.Btn_SelectCar();
        UI.Btn_SelectMap(0);
        Press(KeyCode.Escape);
        Assert.True(Shown(PAUSE));
        Press(KeyCode.Escape);
        Assert.False(Shown(PAUSE));
        UI.ShowShopScreen();
        Press(KeyCode.Escape);
        Assert.False(Shown(STORESCREEN));
        UI.ShowConformationPopup("t", "m", null);
        Press(KeyCode.Escape);
        Assert.False(Shown(CONFORMATION));
        Assert.True(Shown(PLAYSCREEN));
    }

    [Fact]
    public void ShopAsksBillingForEachProduct()
    {
        StartGame();
        UI.ShowShopScreen();
        Assert.True(Shown(STORESCREEN));
        // Product indices 0 to 5 map to these ids in order. Unpaid, each purchase logs a failure
        // and the coins stay at 100.
        string[] ids = { "buy1000coins", "buy3000coins", "buy5000coins", "buy7000coins", "buy10000coins", "removeads" };
        for (int i = 0; i < ids.Length; i++) UI.Btn_PurchaseProduct(i);
        foreach (string id in ids) Assert.Contains("Status: Product " + id + "Purchase Failed....!", output.ToString());
        Assert.Equal(100, UIController.TotalCoins);

        // Once marked paid, index 1 adds 3000 coins and saves them, and index 5 disables the
        // remove-ads button and stops the interstitial after a completed level.
        UM_InAppPurchaseManager.Client.MarkPaidForTest("buy3000coins");
        UM_InAppPurchaseManager.Client.MarkPaidForTest("removeads");
        UI.Btn_PurchaseProduct(1);
        UI.Btn_PurchaseProduct(5);
        Assert.Equal(3100, UIController.TotalCoins);
        Assert.Equal(3100, PlayerPrefs.GetInt("TotalCoins"));
        Assert.False(UI.Button_RemoveAds.interactable);
        Assert.Equal("Purchased", UI.ButtonRemoveAdsText.text);
        UI.Btn_CloseShop();
        Assert.False(Shown(STORESCREEN));
        UI.ShowLevleCompletedScreen();
        Engine.Run(1);
        Assert.DoesNotContain("interstitial shows", output.ToString());
    }
}
