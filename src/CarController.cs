/*
 * Drives a two-wheeled physics car, detects stalls and the finish flag, and sends speed, distance
 * and coin updates to the UI. Each activation runs OnEnable, which starts the motor and gives the
 * car a push to the right. Each frame, LateUpdate checks the body speed: if it falls below the
 * threshold while the car is moving, the motor stops and the failed screen is shown. Trigger
 * contacts are matched by object name to handle flags, coins and tutorial markers.
 */
using UnityEngine;
using DG.Tweening;
public class CarController : MonoBehaviour
{
    public WheelJoint2D frontwheel;
    public WheelJoint2D backwheel;

    JointMotor2D motorfront;
    JointMotor2D motorback;

    public Rigidbody2D rbCarBody;

    public float speed;
    public float CurrentSpeed;

    /// <summary>
    /// Straight-line distance to the map's end point, updated only while the car is moving. It is
    /// static so GameController can derive the distance travelled.
    /// </summary>
    public static float RemaningDistance;

    public AudioSource asCar;

    [System.Serializable]
    public class CarSpec
    {
        public int Price;
        public float Power;
        public float Speed;
        public float Suspension;
        public float FualCapacity;
    }
    public CarSpec carspec;
    public float noMovementThreshold = 1.5f;
    /// <summary>
    /// Makes the stall and flag handling fire once per run. Both clear it, and only SetCarSpeed
    /// sets it again.
    /// </summary>
    bool isMoveing = true;

    void Start()
    {
        // Lowers the center of mass in body-local space, so the car is less likely to flip.
        rbCarBody.centerOfMass = new Vector2(0, -2);
    }
    private void Awake()
    {
        UIController.Onpause += onpausegame;
    }
    private void OnDestroy()
    {
        UIController.Onpause -= onpausegame;
    }
    void OnEnable()
    {
        SetCarSpeed();
    }

    void onpausegame(bool state)
    {
        if (state)
        {
            asCar.Pause();
        }
        else
        {
            asCar.UnPause();
        }
    }

    public void SetCarSpeed()
    {
        isMoveing = true;
        // Both wheels share this one motor setup. The 5-unit push keeps the first speed check
        // above noMovementThreshold (1.5), so a freshly enabled car is not failed at once.
        motorfront.motorSpeed = speed;
        motorfront.maxMotorTorque = 10000;
        frontwheel.motor = motorfront;
        backwheel.motor = motorfront;
        rbCarBody.velocity = Vector2.right * 5;
    }
    public void StopMotor()
    {
        motorfront.motorSpeed = 0;
        motorfront.maxMotorTorque = 10000;
        frontwheel.motor = motorfront;
        backwheel.motor = motorfront;
        rbCarBody.velocity = Vector2.zero;
    }
    void LateUpdate()
    {


        CurrentSpeed = rbCarBody.velocity.magnitude;

        if (CurrentSpeed < noMovementThreshold && isMoveing)
        {
            isMoveing = false;
            StopMotor();
            UIController.Instance.ShowLevleFailedScreen();
            UIController.Instance.txt_distance.text = "0";
            Debug.Log("STOPED !!!");
        }

        // Engine pitch follows speed: a speed of 12 gives a pitch of 1.2, and anything from 30 up
        // is clamped to 3.
        asCar.pitch = Mathf.Clamp(CurrentSpeed / 10.0f, 0.0f, 3f);

        // Scaled for display only, so from here on CurrentSpeed holds the shown value: a speed of
        // 12.34 shows as 123.
        CurrentSpeed *= 10;
        UIController.Instance.txt_carSpeed.text = Mathf.RoundToInt(CurrentSpeed).ToString();
        if (isMoveing)
        {
            RemaningDistance = Vector3.Distance(transform.position, GameController.Instance._map.EndPoint.position);
            UIController.Instance.txt_distance.text = Mathf.RoundToInt(RemaningDistance).ToString();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            SetCarSpeed();
        }
    }
    void OnCollisionEnter2D(Collision2D col)
    {

    }
    void OnTriggerEnter2D(Collider2D col)
    {
        string Name = col.gameObject.name;
        if (Name.Contains("Flag"))
        {
            isMoveing = false;
            StopMotor();
            UIController.Instance.ShowLevleCompletedScreen();
        }
        if (Name.Contains("Coin"))
        {
            SoundController.Instance.PlayCoinCollect();
            // The coin counters rise at once, but the coin object is hidden only after the 0.3 s
            // punch tween ends.
            col.transform.DOPunchScale(Vector3.one * 2.5f, 0.3f, 10).OnComplete(() =>
            {
                col.gameObject.SetActive(false);
            });
            PSCollection.Instance.SpawnPSCoins(col.transform.position);

            UIController.TotalCoins++;
            UIController.coins++;
        }
        if (Name.Contains("TutsStart"))
        {
            TutorialManager.Instance.StartTutorial();
        }
        if (Name.Contains("TutsDone"))
        {
            TutorialManager.Instance.StopTutorial();
        }
    }

}
