/*
 * A singleton that persists across scenes and holds global tuning values, sprites and colors, plus
 * helper queries. Awake keeps the first instance through scene loads and destroys later ones.
 * DestroyManager clears Instance so a fresh manager can register. GetRandomObject picks from a
 * weighted list, FindGameObjectsWithLayer scans the scene, and RestartGame launches the game
 * executable and quits.
 */
using CoverShooter;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    [Header("Global Settings")]
    public float useRange = 1.5f;
    public GameObject moneyFXPrefab;
    public float fastNotificationTime = 1f;
    public float slowNotificationTime = 2.5f;

    public Sprite hexGreySprite;
    public Sprite hexRedSprite;
    public Sprite hexYellowSprite;
    public Sprite hexGreenSprite;

    public Color32 partnerHealthColor;
    public Color32 moneyOrderColor;
    public Color32 moneyColor;

    public bool screenshotMode = false;

    [Header("Dynamic Variables")]
    public List<PartnerSO> partners = new List<PartnerSO>();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }else
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DestroyManager()
    {
        Instance = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Rolls an integer from 0 to 99, then walks the list adding each chancePercentage. It returns
    /// the first item whose running total exceeds the roll. With weights 50, 30 and 20, a roll of
    /// 65 passes 50 and stops at 80, returning the second item. An empty list, or weights summing
    /// below the roll, returns null.
    /// </summary>
    public GameObject GetRandomObject(List<RandomObjectWeighted> list)
    {
        var totalChanceAdded = 0;

        var random = Random.Range(0, 100);

        foreach (var item in list)
        {
            totalChanceAdded += item.chancePercentage;

            if (random < totalChanceAdded)
            {
                return item.obj;
            }
        }

        return null; 
    }

    /// <summary>
    /// This checks every GameObject in the scene. When nothing matches it returns null rather than
    /// an empty list, so callers must check for null.
    /// </summary>
    public List<GameObject> FindGameObjectsWithLayer(int layer)
    {
        GameObject[] goArray = FindObjectsOfType<GameObject>();
        List<GameObject> goList = new List<GameObject>();

        for (int i = 0; i < goArray.Length; i++)
        {
            if (goArray[i].layer == layer && goArray[i].active == true)
            {
                goList.Add(goArray[i]);
            }
        }

        if (goList.Count == 0)
        {
            return null;
        }

        return goList;
    }

    /// <summary>
    /// Looks in the folder above the data path for the first file ending in .exe, .x86, .x86_64 or
    /// .app, ignoring case. It starts that file and quits. If no file matches, nothing happens and
    /// the game keeps running.
    /// </summary>
    public static void RestartGame()
    {
        string[] allowedExtensions = new[] { "exe", "x86", "x86_64", "app" };
        string baseDir = Application.dataPath + "/..";

        foreach (string file in Directory.GetFiles(baseDir))
        {
            foreach (string allowed in allowedExtensions)
            {
                if (file.ToLower().EndsWith("." + allowed))
                {
                    Process.Start(file);
                    Application.Quit();
                    return;
                }
            }
        }
    }
}
