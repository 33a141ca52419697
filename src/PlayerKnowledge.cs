using UnityEngine;

/// <summary>
/// These flags are static, so they are shared by all instances and persist across scene loads. All
/// start false.
/// </summary>
public class PlayerKnowledge : MonoBehaviour {
	
	public static bool knowsWSAD = false;
	public static bool knowsTAKEDOWN = false;
	public static bool knowsSHOOTING = false;
	public static bool knowsTHROWINGGUN = false;
	public static bool knowsPICKINGGUN = false;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
