/*
 * Runs a timed round. Start sets a 60-second countdown driven by Tick, gives each runner a colour
 * and possibly a hat, and starts two repeating timers: one queues follower spawn points every 5
 * seconds, the other turns one queued point into a follower every 0.125 seconds. When time runs
 * out, or Q is pressed, TimeUp freezes play, saves score statistics to PlayerPrefs and passes the
 * results to UIManager. The static Paused flag is reset in Start because a static value outlives a
 * scene reload.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static bool Paused = false;
    [SerializeField] GameObject followerPrefab;
    UIManager uiManager;

    public int MaxFollowers = 26;
    public int SecondsLeft;
    /// <summary>
    /// Spreads spawning out over time: SpawnFollowers can queue up to ten positions at once, while
    /// HandleSpawnQueue creates one follower per call.
    /// </summary>
    Queue<Vector3> spawnQueue = new Queue<Vector3>();

    [SerializeField] public Color[] Colours;

    // Start is called before the first frame update
    void Start()
    {
        uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();
        InvokeRepeating("SpawnFollowers", 2.0f, 5.0f);
        InvokeRepeating("HandleSpawnQueue", 2.0f, 0.125f);
        SecondsLeft = 60;
        uiManager.SetTimeLeft(SecondsLeft);
        Invoke("Tick", 1.0f);
        AssignColours();
        AssignHats();
        Paused = false;
    }

    void AssignColours()
    {
        List<Color> colours = new List<Color>(Colours);

        // The player's saved colour index picks from Colours, and is 0 if never saved. That colour
        // is then removed so no other runner gets it; List.Remove drops only the first equal
        // entry.
        Color playerColour = colours[PlayerPrefs.GetInt("Model Colour")];
        GameObject.Find("Player").GetComponent<Runner>().SetColour(playerColour);
        colours.Remove(playerColour);

        foreach (var runner in GameObject.FindGameObjectsWithTag("Runner"))
        {
            if (runner.name == "Player")
            {
                continue;
            } 

            // Each colour goes to only one runner, so there must be more colours than runners.
            Color use = colours[Random.Range(0, colours.Count)];
            runner.GetComponent<Runner>().SetColour(use);
            colours.Remove(use);
        }
    }

    void AssignHats()
    {
        // The saved Hat value is cast straight to the enum and is 0 if never saved.
        Hat playerHat = (Hat)PlayerPrefs.GetInt("Hat");
        GameObject.Find("Player").GetComponent<Runner>().SetHat(playerHat);

        foreach (var runner in GameObject.FindGameObjectsWithTag("Runner"))
        {
            if (runner.name == "Player")
            {
                continue;
            }

            if (Random.Range(0f, 1f) < 0.75f)
            {
                continue; //25% chance to add a hat
            }

            // Gives a random hat from 1 to 14; 0 is Hat.NONE and LAST_HAT is left out.
            Hat hatUse = (Hat)Random.Range(1, (int)Hat.LAST_HAT);
            runner.GetComponent<Runner>().SetHat(hatUse);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Checking SecondsLeft keeps Q from recording a second game once the round is over.
        if (Input.GetKeyDown(KeyCode.Q) && SecondsLeft > 0)
        {
            TimeUp();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ToggleMenu();
        }
    }

    void Tick()
    {
        // Each call schedules the next one only while time remains, so reaching zero ends the
        // round exactly once.
        SecondsLeft--;
        if (SecondsLeft > 0)
        {
            Invoke("Tick", 1.0f);
        }
        else
        {
            TimeUp();
            Debug.Log("GAME OVER");
        }
        uiManager.SetTimeLeft(SecondsLeft);
    }

    public void SpawnFollowers()
    {
        if (SecondsLeft <= 0)
        {
            return;
        }

        int currentWalkers = GameObject.FindGameObjectsWithTag("Walker").Length;
        List<GameObject> spawnPoints = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPointFollower"));

        if (currentWalkers < MaxFollowers)
        {
            // Queues no more than the shortfall and no more than ten per call: with 20 walkers and
            // 26 allowed, 6 positions are queued. Each chosen point is removed from spawnPoints,
            // so a call uses each point once and needs at least as many spawn points as it queues.
            for (int i = 0; i < MaxFollowers - currentWalkers && i < 10; i++)
            {
                GameObject spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Count)];
                Vector3 pos = spawnPoint.transform.position;
                spawnPoints.Remove(spawnPoint);
                spawnQueue.Enqueue(pos);
            }
        }
    }

    void HandleSpawnQueue()
    {
        if (spawnQueue.Count == 0)
        {
            return;
        }

        Vector3 pos = spawnQueue.Dequeue();
        Instantiate(followerPrefab, pos, Quaternion.identity);
    }

    public void TimeUp()
    {
        // Pressing Q also ends the round early: the countdown stops there, so the game is recorded
        // once.
        CancelInvoke("Tick");
        SecondsLeft = 0;
        Paused = true;
        float score = GameObject.Find("Player").GetComponent<Runner>().score;
        float bestScore = PlayerPrefs.GetFloat("BestScore");
        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetFloat("BestScore", score);
        }

        int totalGames = PlayerPrefs.GetInt("TotalGames");
        totalGames++;
        PlayerPrefs.SetInt("TotalGames", totalGames);

        float totalScore = PlayerPrefs.GetFloat("TotalScore");
        totalScore += score;
        PlayerPrefs.SetFloat("TotalScore", totalScore);
        // The average is floored: a total of 250 over 3 games gives 83.
        float averageScore = Mathf.Floor(totalScore / totalGames);

        int place = CalculatePlace();
        // Only first place unlocks a spin; any other place clears it.
        if (place == 1)
        {
            PlayerPrefs.SetInt("CanSpin", 1);
        }
        else
        {
            PlayerPrefs.SetInt("CanSpin", 0);
        }

        uiManager.ShowGameOver(score, bestScore, averageScore, place);
    }

    public int CalculatePlace()
    {
        List<GameObject> runners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Runner"));
        // Sorting by Score in ascending order and then reversing puts the highest score first, so
        // the index plus one is the place. The place stays 999 if the Player object is not among
        // the Runner-tagged objects.
        runners = runners.OrderBy(x => x.GetComponent<Runner>().Score).ToList();
        runners.Reverse();
        int place = 999;

        for (int i = 0; i < runners.Count; i++)
        {
            if (runners[i] == GameObject.Find("Player"))
            {
                place = i+1;
            }
        }

        return place;
    }

    public void ToggleMenu()
    {
        // Ignored once the round has ended.
        if (SecondsLeft <= 0)
        {
            return;
        }

        if (!Paused)
        {
            Paused = true;
            uiManager.ShowMenu();
        }
        else
        {
            Paused = false;
            uiManager.ShowGameUI();
        }
    }
}
