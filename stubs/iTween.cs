// Replacement for the iTween tweening plug-in: a tween component added to the target and driven
// by the frame. MoveBy, RotateBy (degrees), LookTo and ValueTo, with the eases the game passes.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind, onUpdate, onComplete, ease;
	float duration, elapsed, lastReal, done, from, to;
	bool realTime;
	Vector3 amount;
	Quaternion startRotation, endRotation;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
	public static void RotateBy(GameObject target, Vector3 amount, float time) { Launch(target, "rotate", Hash("rotation", amount, "time", time)); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, "look", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	// Keys are read without regard to case.
	static object Arg(Hashtable args, string key)
	{
		foreach (DictionaryEntry e in args)
			if (string.Equals((string)e.Key, key, System.StringComparison.OrdinalIgnoreCase)) return e.Value;
		return null;
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.duration = Arg(args, "time") != null ? System.Convert.ToSingle(Arg(args, "time")) : 1;
		// With no easetype the tween runs linear here, unlike iTween, whose default is
		// easeOutExpo; any name Ease does not list also runs linear.
		t.ease = (string)Arg(args, "easetype") ?? "linear";
		t.realTime = Arg(args, "ignoretimescale") is bool && (bool)Arg(args, "ignoretimescale");
		t.onUpdate = (string)Arg(args, "onupdate");
		t.onComplete = (string)Arg(args, "oncomplete");
		t.amount = (Vector3)(Arg(args, "amount") ?? Arg(args, "rotation") ?? Vector3.zero);
		t.startRotation = target.transform.rotation;
		if (kind == "look") t.endRotation = Quaternion.LookRotation((Vector3)Arg(args, "looktarget") - target.transform.position, Vector3.up);
		if (kind == "value")
		{
			t.from = System.Convert.ToSingle(Arg(args, "from"));
			t.to = System.Convert.ToSingle(Arg(args, "to"));
		}
		t.lastReal = Time.realtimeSinceStartup;
	}

	void Update()
	{
		elapsed += realTime ? Time.realtimeSinceStartup - lastReal : Time.deltaTime;
		lastReal = Time.realtimeSinceStartup;
		float p = duration > 0 ? Mathf.Min(elapsed / duration, 1) : 1;
		float e = Ease(ease, p);
		if (kind == "move") transform.position += amount * (e - done);
		// The amount is applied as degrees here, unlike iTween's RotateBy, which reads it as
		// fractions of a full turn and multiplies by 360.
		if (kind == "rotate") transform.rotation = transform.rotation * Quaternion.Euler(amount * (e - done));
		if (kind == "look")
		{
			Quaternion a = startRotation, b = endRotation;
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * e, a.y + (sign * b.y - a.y) * e, a.z + (sign * b.z - a.z) * e, a.w + (sign * b.w - a.w) * e);
			float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			transform.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		if (kind == "value" && onUpdate != null) gameObject.SendMessage(onUpdate, from + (to - from) * e);
		done = e;
		if (p >= 1)
		{
			if (onComplete != null) gameObject.SendMessage(onComplete);
			Destroy(this);
		}
	}

	static float Ease(string name, float p)
	{
		switch (name.ToLowerInvariant())
		{
			case "easeoutcubic":
				return 1 - (1 - p) * (1 - p) * (1 - p);
			case "easeinoutcubic":
				return p < 0.5f ? 4 * p * p * p : 1 - (2 - 2 * p) * (2 - 2 * p) * (2 - 2 * p) / 2;
			case "easeinoutback":
				float s = 1.70158f * 1.525f, q = 2 * p;
				return q < 1 ? q * q * ((s + 1) * q - s) / 2 : ((q - 2) * (q - 2) * ((s + 1) * (q - 2) + s) + 2) / 2;
			default:
				return p;
		}
	}
}
