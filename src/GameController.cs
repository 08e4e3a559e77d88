/*
 * Sets up and tears down a run. StartGame spawns the selected map prefab and places the selected
 * car at the map's start point, then activates it. It also sets the parallax textures, enables
 * line drawing and points the camera at the car. RestartGame keeps the current map and resets the
 * car, camera and coins, while ResetGame destroys the map. UIController.SelectedMap indexes both
 * MapsPrefebs and parallexBgs, so the two arrays must line up.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public Transform MapParent;
    public GameObject[] MapsPrefebs;
    public GameObject[] Cars;
    [System.Serializable]
    public class ParallexBG
    {
        public Texture2D layer1;
        public Texture2D layer2;
    }
    public ParallexBG[] parallexBgs;
    public Material BG_Layer1;
    public Material BG_Layer2;
    [HideInInspector]
    public GameObject CurrentMap;
    [HideInInspector]
    public Map _map;
    [HideInInspector]
    public CarController _currentcarcontroller;
    public static float TotalDistance;
    /// <summary>
    /// The straight-line distance from start to end, minus the car's current straight-line distance
    /// to the end. It can therefore differ from the path actually driven.
    /// </summary>
    public static float TravelledDistance
    {
        get
        {
            return TotalDistance - CarController.RemaningDistance;
        }
    }
    void Awake()
    {
        Instance = this;
    }

    public void StartGame()
    {
        CurrentMap = Instantiate(MapsPrefebs[UIController.SelectedMap], MapParent);
        CurrentMap.transform.localPosition = Vector3.zero;
        _map = CurrentMap.GetComponent<Map>();

        TotalDistance = Vector3.Distance(_map.StartPoint.position, _map.EndPoint.position);

        //car start position
        Cars[UIController.SelectedCar].transform.position = _map.StartPoint.position;
        Cars[UIController.SelectedCar].transform.localEulerAngles = Vector3.zero;
        // Activating the car runs its OnEnable, which starts the motor, so the position and
        // rotation are set first.
        Cars[UIController.SelectedCar].SetActive(true);
        _currentcarcontroller = Cars[UIController.SelectedCar].GetComponent<CarController>();

        BG_Layer1.mainTexture = parallexBgs[UIController.SelectedMap].layer1;
        BG_Layer2.mainTexture = parallexBgs[UIController.SelectedMap].layer2;
        //start draw
        DrawLine2D.EnableDrawing = true;
        // Assing Camera to the Car to follow
        Follow2DRigidbody.Instance.AssignCamera();
        //resetcoin for start
        UIController.coins = 0;
    }
    public void ResetGame()
    {
        Cars[UIController.SelectedCar].SetActive(false);
        Cars[UIController.SelectedCar].transform.localEulerAngles = Vector3.zero;
        //reset Car positon
        Cars[UIController.SelectedCar].transform.position = _map.StartPoint.position;
        if (CurrentMap != null)
            Destroy(CurrentMap);
        DrawLine2D.Instance.ResetAllLines();

    }
    public void RestartGame()
    {
        //reset all lines
        DrawLine2D.Instance.ResetAllLines();

        //reset Car
        Cars[UIController.SelectedCar].SetActive(false);
        Cars[UIController.SelectedCar].transform.localEulerAngles = Vector3.zero;
        Cars[UIController.SelectedCar].transform.position = _map.StartPoint.position;
        //reset camera position
        Camera.main.transform.position = new Vector3(_map.StartPoint.position.x, _map.StartPoint.position.y, Camera.main.transform.position.z);

        //reset coin
        _map.ResetCoins();
        UIController.coins = 0;

        // Deactivating and then reactivating the car makes OnEnable restart its motor and its
        // initial push.
        Cars[UIController.SelectedCar].SetActive(true);
    }

    public void OnChangeCar()
    {
        CarController.CarSpec spec = Cars[UIController.SelectedCar].GetComponent<CarController>().carspec;
        CarSpecification.Instance.SetCarSpecification(spec);
    }
}
