/*
 * Scene-wide pool of coin particle systems, reached through the static Instance set in Awake. Each
 * spawn reuses the next system in round-robin order.
 */
using UnityEngine;
using System.Collections.Generic;

public class PSCollection : MonoBehaviour
{

    public static PSCollection Instance;

    public List<ParticleSystem> PS_Coins = new List<ParticleSystem>();

    int pscoincounter;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        pscoincounter = 0;
    }

    public void SpawnPSCoins(Vector3 SpawnPos)
    {
        PS_Coins[pscoincounter].transform.position = SpawnPos;
        PS_Coins[pscoincounter].Play();
        pscoincounter++;
        // Wraps back to 0 after the last entry, so three systems are used in the order 0, 1, 2, 0.
        // The list needs at least one entry.
        if (pscoincounter > PS_Coins.Count - 1)
        {
            pscoincounter = 0;
        }
    }

}
