/*
 * Starts and stops the hand animation by toggling the Animator bool startHand on Hand, reached
 * through the static Instance set in Awake.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{

    public static TutorialManager Instance;
    public GameObject Hand;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public void StartTutorial()
    {
        Hand.GetComponent<Animator>().SetBool("startHand", true);
    }

    public void StopTutorial()
    {
        Hand.GetComponent<Animator>().SetBool("startHand", false);
    }
}
