using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fixed list of games (set in the scene) that the static more-games panel shows.
/// </summary>
public class StaticPanelGameAPI : MonoBehaviour
{
    public static StaticPanelGameAPI Instance;
    public List<Details> AppDetails;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StaticMoreGameController.instance.DownloadData();
    }
}
