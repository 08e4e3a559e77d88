/*
 * Holds a level's start and end points, and reactivates every coin child under CoinsParent.
 */
using UnityEngine;

public class Map : MonoBehaviour {

    public Transform StartPoint;
    public Transform EndPoint;

    public Transform CoinsParent;

    public void ResetCoins()
    {
        for (int i=0;i<CoinsParent.childCount;i++)
        {
            CoinsParent.GetChild(i).gameObject.SetActive(true);
        }
    }

}
