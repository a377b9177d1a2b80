/*
 * Runs a two-step first-play tutorial overlay. Step one shows Course1 with a hand sliding 200
 * units right every 1.5 seconds, restarting each loop. The start of the first shot switches to
 * Course2; its end hides both, destroys the overlay and stores that the tutorial is done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayControl : MonoBehaviour
{
    public static NewPlayControl Instance;

    public GameObject Course1;
    public GameObject Course2;

    public Transform hand;

    /// <summary>
    /// Registers the instance before hiding the object, so Open can find it and show it later.
    /// </summary>
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        Course1.SetActive(true);
        Course2.SetActive(false);
        hand.transform.DOLocalMoveX(hand.transform.localPosition.x + 200, 1.5f).SetLoops(-1);
    }

    public static void Open()
    {
        Instance.gameObject.SetActive(true);
    }

    public static void Close()
    {
        Destroy(Instance.gameObject);
    }

    public static void OnOneShotStart()
    {
        if (Instance != null)
        {
            Instance.Course1.SetActive(false);
            Instance.Course2.SetActive(true);
        }
    }
    public static void OnOneShotEnd()
    {
        if (Instance != null)
        {
            Instance.Course1.SetActive(false);
            Instance.Course2.SetActive(false);
            Destroy(Instance.gameObject);
            NewPlayer = false;
        }
    }


    /// <summary>
    /// A stored value below 1, including an unset key, means the tutorial has not been finished.
    /// </summary>
    public static bool NewPlayer
    {
        get
        {
            if (PlayerPrefs.GetInt("NewPlayer") < 1)
                return true;
            return false;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("NewPlayer", 0);
            }
            else
            {
                PlayerPrefs.SetInt("NewPlayer", 1);
            }
        }
    }
}
