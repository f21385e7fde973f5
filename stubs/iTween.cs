// Stand-in for the iTween plug-in, not the plug-in itself: a small working replacement written from
// the game's calls. A tween is a component on its object that runs in the stand-in's frames: after
// "delay" it sends "onstart", then moves its value over "time" seconds (sending "onupdate" with the
// value for ValueTo) and ends with "oncomplete". Messages go through SendMessage to their "...target"
// (the tweened object by default) with their "...params". A new MoveTo, ShakePosition or AudioTo
// replaces one of the same kind still running on that object.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad
	}

	private string kind;
	private Hashtable args;
	private float delay;
	private float duration;
	private float elapsed;
	private bool running;
	private Vector3 fromPosition;
	private Vector3 toPosition;
	private float fromValue;
	private float toValue;
	private AudioSource audioSource;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "move");
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake");
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value");
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "audio");
	}

	private static void Launch(GameObject target, Hashtable args, string kind)
	{
		if (kind != "value")
		{
			foreach (var old in target.components.OfType<iTween>().Where(t => t.kind == kind).ToList())
			{
				Destroy(old);
			}
		}
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = Number(args, "delay", 0f);
		tween.duration = Number(args, "time", 1f);
	}

	private static float Number(Hashtable args, string key, float defaultValue)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
	}

	private void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!running)
		{
			running = true;
			Begin();
			Send("onstart", args["onstartparams"]);
		}
		float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
		Apply(t, "easeInQuad".Equals(args["easetype"]?.ToString()) ? t * t : t);
		if (t >= 1f)
		{
			Destroy(this);
			Send("oncomplete", args["oncompleteparams"]);
		}
	}

	// Values are taken when the tween starts, after its delay.
	private void Begin()
	{
		fromPosition = transform.localPosition;
		toPosition = new Vector3(Number(args, "x", fromPosition.x), Number(args, "y", fromPosition.y), fromPosition.z);
		if (kind == "audio")
		{
			audioSource = args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
			fromValue = audioSource.volume;
			toValue = Number(args, "volume", 1f);
		}
		else
		{
			fromValue = Number(args, "from", 0f);
			toValue = Number(args, "to", 0f);
		}
	}

	private void Apply(float t, float eased)
	{
		switch (kind)
		{
		case "move":
			transform.localPosition = new Vector3(fromPosition.x + (toPosition.x - fromPosition.x) * eased,
				fromPosition.y + (toPosition.y - fromPosition.y) * eased, fromPosition.z);
			break;
		case "shake":
			// Shakes by up to x and y, less as it ends, and comes back to where it started.
			float left = 1f - t;
			transform.localPosition = new Vector3(fromPosition.x + Number(args, "x", 0f) * UnityEngine.Random.Range(-1f, 1f) * left,
				fromPosition.y + Number(args, "y", 0f) * UnityEngine.Random.Range(-1f, 1f) * left, fromPosition.z);
			break;
		case "value":
			Send("onupdate", fromValue + (toValue - fromValue) * eased);
			break;
		case "audio":
			audioSource.volume = fromValue + (toValue - fromValue) * eased;
			break;
		}
	}

	private void Send(string key, object value)
	{
		var method = args[key] as string;
		if (method != null)
		{
			(args[key + "target"] as GameObject ?? gameObject).SendMessage(method, value);
		}
	}
}
