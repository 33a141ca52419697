/*
 * Counts kills reported by the static MobManager.EnemyKilled event into a combo and shows it
 * through TextOverlay. Each kill raises ComboLevel and restarts the timer; once ComboTimeThreshold
 * seconds pass with no kill, Update closes the combo, and if it reached ComboCutThreshold it fires
 * ComboEnd and shows a random phrase from ComboCuts. Start subscribes the handler and publishes
 * Instance, and OnDestroy unsubscribes so the static event stops calling into a destroyed object.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour
{
    public static ComboManager Instance;

    private float lastKillTime;
    public int ComboLevel;
    private bool inCombo;
    public int ComboCutThreshold = 1;
    public float ComboTimeThreshold = 3;
    public Font ComboCutFont;
    public Font ComboCountFont;

    public event System.Action ComboStart;
    public event System.Action ComboEnd;
    public event System.Action ComboLevelUp;

    string[][] ComboCuts = new string[][] {
        new string[]{"WATCH","THE","SHOOTING","STARS"},
        new string[]{"DING","DONG","THE WITCH","IS DEAD"},
        new string[]{"SHARE","IT","WITH","FRIENDS"},
        new string[]{"SO","MUCH","WIN"},
        new string[]{"TWIST","AND","SHOUT"},
        new string[]{"THEY","SAID","I WAS","CUTE"},
        new string[]{"I","LOVE","BEING","AN ADULT"},
        new string[]{"IS IT","WRONG","WHEN IT’S","FUN?"},
        new string[]{"BLOOD","ON","MY","HANDS"},
        new string[]{"DID","THEY","DESERVE","IT"},
        new string[]{"WHAT","AM","I","DOING"},
        new string[]{"WHAT","HAVE","I","DONE"},
        new string[]{"THEY","ARE","ALL","DEAD"},
        new string[]{"PUT","IT","ON","KILLSTAGRAM"},
        new string[]{"JUST","DOING","MY","JOB"},
        new string[]{"THEY", "COULDN'T", "HANDLE", "ME"},     
        new string[]{"I", "MADE", "SOME", "ORPHANS"},     
        new string[]{"ALL", "OUT", "OF", "GUM"},     
        new string[]{"THAT'S", "WHAT", "SHE", "SAID"},     
        new string[]{"LUCK", "IS", "A", "SKILL"},     
        new string[]{"THEY", "SHOULDN'T", "BE", "HERE"},     
        new string[]{"BAD", "PLACE", "TO", "BE"},     
        new string[]{"I'M", "GOING", "TO", "HELL"}    
    };

    int ComboCutNumber;
    
	// Use this for initialization
	void Start () {
        Debug.Log("Combo start");
        // Instance stays null until this component's first frame, and another instance's Start
        // would overwrite it.
        Instance = this;
        MobManager.EnemyKilled += IShotTheSheriff;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // With the default 3 seconds, a last kill at 10.0 ends the combo on the first frame past
	    // 13.0.
	    if (inCombo && Time.time - lastKillTime > ComboTimeThreshold)
	    {
            Debug.Log("Combo ended");
	        // inCombo is only set by a kill, so with the default threshold of 1 every combo ends
	        // with a cut; shorter combos under a higher threshold end silently.
	        if (ComboLevel >= ComboCutThreshold) {
                if (ComboEnd != null) ComboEnd();
                DisplayComboCut();
            }
            ComboLevel = 0;
	        inCombo = false;
	    }
	}

    void OnDestroy()
    {
        MobManager.EnemyKilled -= IShotTheSheriff;
    }

    public void IShotTheSheriff(Enemy enemy)
    {
        ComboLevel++;
        counter.AddKill();
        lastKillTime = Time.time;
        if (!inCombo)
        {
            if (ComboStart != null) ComboStart();
            inCombo = true;
            Debug.Log("Combo started");
        }
        // ComboLevelUp fires on every kill, including the first, after ComboStart has fired for
        // that first one.
        if (ComboLevelUp != null) ComboLevelUp();
        if (ComboLevel >= ComboCutThreshold) DisplayComboMeter();
    }

    public void DisplayComboMeter()
    {
        TextOverlay.Display(ComboLevel.ToString());
        TextOverlay.txt.font = ComboCountFont;
    }

    public void DisplayComboCut()
    {
        // Random.Range with int arguments excludes the upper bound, so the index stays within
        // ComboCuts.
        string[] Cut = ComboCuts[Random.Range(0, ComboCuts.Length)];
        TextOverlay.Display(Cut);
        TextOverlay.txt.font = ComboCutFont;
        ComboCutNumber = (ComboCutNumber+1)%ComboCuts.Length;
    }
}
