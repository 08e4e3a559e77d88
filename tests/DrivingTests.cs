/*
 * Plays the driving part of the game from end to end. Each test starts the game scene, walks the
 * menus to the first car on the first map, then steps the engine frame by frame while feeding
 * pointer and key input. It then checks UI text, physics state, sounds and which screens are
 * active. Drive, Draw and RunUntil are the shared path, and Draw converts world points to screen
 * pixels through the main camera so that strokes land where the road should go. Input and button
 * presses take effect only when a frame runs, so the order of frames and checks matters
 * throughout.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UIController.GAMESCREENS;

public class DrivingTests : GameTest
{
    /// <summary>
    /// Read fresh on every use rather than cached, so it returns whatever controller the game
    /// controller holds at that moment.
    /// </summary>
    static CarController Car => GameController.Instance._currentcarcontroller;

    /// <summary>The first car on the first map, driving.</summary>
    static void Drive()
    {
        StartGame();
        UI.Btn_Play();
        // Half a second of frames passes between the Play press and choosing a car, the same wait
        // the menu tests use.
        Engine.Run(0.5f);
        UI.Btn_SelectCar();
        UI.Btn_SelectMap(0);
        // One frame runs after the map is chosen, before any test begins driving or drawing.
        Engine.Frame();
    }

    static void RunUntil(Func<bool> done, float seconds = 10)
    {
        // Each pass counts 0.02 s and runs one frame, so the default 10 s allows at most 500
        // frames. The final assert makes a test fail, rather than loop forever, when the condition
        // never comes.
        for (float t = 0; t < seconds && !done(); t += 0.02f) Engine.Frame();
        Assert.True(done());
    }

    static Vector2 ToScreen(Vector2 world)
    {
        Camera cam = Camera.main;
        // An orthographic view is 2 * orthographicSize world units tall, so unit is world units
        // per pixel. For example, size 5 on a 720-pixel screen gives 10/720 ≈ 0.0139, and a point
        // 1 unit right of the camera lands 72 pixels right of the screen centre.
        float unit = 2 * cam.orthographicSize / Screen.height;
        return new Vector2((world.x - cam.transform.position.x) / unit + Screen.width / 2f, (world.y - cam.transform.position.y) / unit + Screen.height / 2f);
    }

    /// <summary>Press, drag and release through the given world points, a frame each.</summary>
    static void Draw(params Vector2[] world)
    {
        // The first point becomes a press, each later point a move, and a release comes last, each
        // followed by a frame so the drawing code sees separate input events. A single point gives
        // a press and release with no move, and an empty array throws at world[0].
        Input.Press(ToScreen(world[0]));
        Engine.Frame();
        foreach (Vector2 p in world.Skip(1))
        {
            Input.Move(ToScreen(p));
            Engine.Frame();
        }
        Input.Release();
        Engine.Frame();
    }

    /// <summary>
    /// A stroke from world x 9 to 15 at height 0. The tests that draw it reach the flag, while the
    /// test that draws nothing fails at the pit.
    /// </summary>
    static readonly Vector2[] Bridge = { new Vector2(9, 0), new Vector2(15, 0) };

    [Fact]
    public void DrawingMakesALineWithAnEdgeColliderOnItsWorldPoints()
    {
        Drive();
        // Three points must give three collider points and three renderer positions. The middle
        // one is compared with its world coordinates (12, 1), which shows the collider holds world
        // positions, not screen pixels.
        Draw(new Vector2(9, 0), new Vector2(12, 1), new Vector2(15, 0));
        GameObject line = Engine.Find("Line").Single();
        Vector2[] points = line.GetComponent<EdgeCollider2D>().points;
        Assert.Equal(3, points.Length);
        Assert.Equal(12, points[1].x, 3);
        Assert.Equal(1, points[1].y, 3);
        Assert.Equal(3, line.GetComponent<LineRenderer>().positionCount);
        Assert.Equal(1, line.GetComponent<EdgeCollider2D>().sharedMaterial.friction);

        // The frame lets the removal take effect before Find runs, as destroyed objects stay in
        // the scene until a frame ends.
        DrawLine2D.Instance.ResetAllLines();
        Engine.Frame();
        Assert.Empty(Engine.Find("Line"));
    }

    [Fact]
    public void DrivingShowsSpeedDistanceAndPitchAndRRestartsTheMotor()
    {
        Drive();
        Engine.Run(0.5f);
        float speed = Car.rbCarBody.velocity.magnitude;
        // "87" is the fixed reading for this car after half a second of driving. The next checks
        // give the rule: the shown speed is velocity × 10 rounded, the distance is 50 minus the
        // car's x, and the engine pitch is speed / 10, so 8.7 gives "87" and a pitch of 0.87.
        Assert.Equal("87", UI.txt_carSpeed.text);
        Assert.Equal(Mathf.RoundToInt(speed * 10).ToString(), UI.txt_carSpeed.text);
        Assert.Equal(Mathf.RoundToInt(50 - Car.transform.position.x).ToString(), UI.txt_distance.text);
        Assert.Equal(speed / 10, Car.asCar.pitch, 3);

        // StopMotor zeroes the wheel motor. Pressing R and running one frame must restore the back
        // wheel to the car's speed, and the car must then cover more than one unit in 0.2 s.
        Car.StopMotor();
        Assert.Equal(0, Car.frontwheel.motor.motorSpeed);
        Input.Key(KeyCode.R);
        Engine.Frame();
        Assert.Equal(Car.speed, Car.backwheel.motor.motorSpeed);
        float x = Car.transform.position.x;
        Engine.Run(0.2f);
        Assert.True(Car.transform.position.x > x + 1);
    }

    [Fact]
    public void ACoinPunchesVanishesAndCounts()
    {
        Drive();
        // coins counts pickups in this run, while the saved TotalCoins starts at 100 on a first
        // run, so one pickup makes 101.
        RunUntil(() => UIController.coins == 1);
        Transform coin = GameController.Instance._map.CoinsParent.GetChild(0);
        // One frame after the pickup the coin's scale is no longer one. After another 0.4 s the
        // coin is hidden and its scale is back to one.
        Engine.Frame();
        Assert.NotEqual(Vector3.one, coin.localScale);
        Assert.Equal(101, PlayerPrefs.GetInt("TotalCoins"));
        // The first coin particle system is moved to the coin and played, and the collect clip is
        // the last one-shot on the effects source.
        Assert.True(PSCollection.Instance.PS_Coins[0].isPlaying);
        Assert.Equal(coin.position, PSCollection.Instance.PS_Coins[0].transform.position);
        Assert.Same(SoundController.Instance.Clip_Coincollect, SoundController.Instance.as_SFX.lastOneShot);
        Engine.Run(0.4f);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(Vector3.one, coin.localScale);
    }

    [Fact]
    public void TheFlagShowsTheCompletedScreenThenAnAd()
    {
        Drive();
        Draw(Bridge);
        // With the bridge drawn, the completed screen shows 4 coins and a travelled distance in a
        // range that allows for where the car stops. The car's velocity is zeroed on completion.
        RunUntil(() => Shown(LEVELCOMPLETED));
        Assert.False(Shown(LEVELFAILED));
        Assert.Equal("4", UI.txt_CollectedCoins[1].text);
        Assert.InRange(int.Parse(UI.txt_travelledDistance[1].text), 48, 50);
        Assert.Equal(Vector2.zero, Car.rbCarBody.velocity);
        // The interstitial is logged within 0.6 s, and the failed screen must not follow the
        // completed one.
        Engine.Run(0.6f);
        Assert.Contains("Ads: interstitial shows", output.ToString());
        Assert.False(Shown(LEVELFAILED));
    }

    [Fact]
    public void WithNoRoadOverThePitTheCarStallsAndFails()
    {
        Drive();
        // With no road drawn, the car stops at the pit. This map then gives a distance readout of
        // "0", 14 travelled and 2 coins, and the stall message is printed.
        RunUntil(() => Shown(LEVELFAILED));
        Assert.Equal("0", UI.txt_distance.text);
        Assert.Equal("14", UI.txt_travelledDistance[0].text);
        Assert.Equal("2", UI.txt_CollectedCoins[0].text);
        Assert.Contains("STOPED !!!", output.ToString());
    }

    [Fact]
    public void TheTutorialHandShowsBetweenItsTriggers()
    {
        Drive();
        Animator hand = TutorialManager.Instance.Hand.GetComponent<Animator>();
        // The hand's startHand flag is on once the car passes x 3.6 and off again past 8.6. So one
        // trigger lies before 3.6 and the other lies between 3.6 and 8.6.
        RunUntil(() => Car.transform.position.x > 3.6f);
        Assert.True(hand.GetBool("startHand"));
        RunUntil(() => Car.transform.position.x > 8.6f);
        Assert.False(hand.GetBool("startHand"));
    }

    [Fact]
    public void RestartPutsLinesCarCameraAndCoinsBack()
    {
        Drive();
        Draw(Bridge);
        // After a line is drawn and two coins are taken, restarting from the pause screen must
        // remove the lines, zero the count, reactivate every coin, put the camera back near x 0
        // and hide the pause screen. The car must then be driving again within 0.3 s.
        RunUntil(() => UIController.coins == 2);
        UI.Btn_Pause();
        UI.Button_PauseRestart();
        Engine.Frame();
        Assert.Empty(Engine.Find("Line"));
        Assert.Equal(0, UIController.coins);
        Assert.All(GameController.Instance._map.CoinsParent.GetallChilds(), c => Assert.True(c.gameObject.activeSelf));
        Assert.InRange(Camera.main.transform.position.x, 0, 0.5f);
        Assert.False(Shown(PAUSE));
        Engine.Run(0.3f);
        Assert.InRange(Car.transform.position.x, 1, 4);

        RunUntil(() => Shown(LEVELFAILED));
        // The same restart handler must also work from the failed screen and hide it.
        UI.Button_PauseRestart();
        Engine.Run(0.3f);
        Assert.False(Shown(LEVELFAILED));
        Assert.InRange(Car.transform.position.x, 1, 4);
    }

    [Fact]
    public void TappingTheShowcaseCarPushesItUpOnceASecond()
    {
        StartGame();
        UI.Btn_Play();
        Engine.Run(1);
        Rigidbody2D car = UI.CarSelectionParent.GetChild(0).GetComponent<Rigidbody2D>();
        void Tap()
        {
            // Screen point (640, 270) is where the first showcase car sits after Play. A tap
            // raises it above 0, a second tap straight after adds no push, so vertical speed only
            // falls, and after 2 s a tap pushes it up faster than 4.
            Input.Press(new Vector2(640, 270));
            Engine.Frame();
            Input.Release();
            Engine.Frame();
        }
        Tap();
        Assert.True(car.transform.position.y > 0);
        float rising = car.velocity.y;
        Tap();
        Assert.True(car.velocity.y < rising);
        Engine.Run(2);
        Tap();
        Assert.True(car.velocity.y > 4);
    }
}
