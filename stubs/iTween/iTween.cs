/*
 * Stand-in for the iTween animation plug-in: each tween is a component on the object it moves,
 * advancing with the engine's Time after its delay and removing itself at the end. MoveTo and
 * RotateTo ease from where the object is to the target; ShakePosition jitters it by a shrinking
 * amount and puts it back. A new tween of one kind replaces a running one of that kind.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		/// <summary>
		/// Only five ease types exist here, where iTween defines many more.
		/// </summary>
		linear,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeOutExpo,
	}

	public delegate float EasingFunction(float start, float end, float value);

	private string m_type;
	private Hashtable m_args;
	private float m_time = 1f;
	private float m_delay;
	private bool m_local;
	private EasingFunction m_ease;
	private float m_percent = -1f;
	private Vector3 m_from;
	private Vector3 m_to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// A trailing key with no value is dropped, unlike iTween, which logs an error and returns
		// null for an odd count of arguments.
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, "shake", args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			Destroy(tween);
	}

	public static EasingFunction GetEasingFunctionByMethod(EaseType easeType)
	{
		switch (easeType)
		{
			case EaseType.easeInCubic:
				return (start, end, value) => start + (end - start) * value * value * value;
			case EaseType.easeOutCubic:
				return (start, end, value) => { value--; return start + (end - start) * (value * value * value + 1); };
			case EaseType.easeInOutCubic:
				return (start, end, value) =>
				{
					value *= 2;
					if (value < 1)
						return start + (end - start) / 2 * value * value * value;
					value -= 2;
					return start + (end - start) / 2 * (value * value * value + 2);
				};
			case EaseType.easeOutExpo:
				return (start, end, value) => start + (end - start) * (1 - Mathf.Pow(2, -10 * value));
			default:
				return (start, end, value) => start + (end - start) * value;
		}
	}

	private static void Launch(GameObject target, string type, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.m_type == type)
				Destroy(running);
		iTween tween = target.AddComponent<iTween>();
		tween.m_type = type;
		tween.m_args = args;
		// Only time, delay, islocal and easetype are read, so other iTween keys such as speed,
		// looptype and oncomplete are ignored and no loop or callback happens.
		if (args.ContainsKey("time"))
			tween.m_time = Convert.ToSingle(args["time"]);
		if (args.ContainsKey("delay"))
			tween.m_delay = Convert.ToSingle(args["delay"]);
		if (args.ContainsKey("islocal"))
			tween.m_local = (bool)args["islocal"];
		EaseType ease = EaseType.easeOutExpo;
		if (args["easetype"] is EaseType)
			ease = (EaseType)args["easetype"];
		else if (args["easetype"] is string)
			Enum.TryParse((string)args["easetype"], out ease);
		tween.m_ease = GetEasingFunctionByMethod(ease);
	}

	private Vector3 Position
	{
		get { return m_local ? transform.localPosition : transform.position; }
		set { if (m_local) transform.localPosition = value; else transform.position = value; }
	}

	private Vector3 Rotation
	{
		get { return m_local ? transform.localEulerAngles : transform.eulerAngles; }
		set { if (m_local) transform.localEulerAngles = value; else transform.eulerAngles = value; }
	}

	private void Begin()
	{
		m_percent = 0f;
		if (m_type == "move")
		{
			m_from = Position;
			m_to = (Vector3)m_args["position"];
		}
		else if (m_type == "rotate")
		{
			m_from = Rotation;
			m_to = (Vector3)m_args["rotation"];
			// Turn the short way round on each axis.
			m_to = m_from + new Vector3(Mathf.DeltaAngle(m_from.x, m_to.x), Mathf.DeltaAngle(m_from.y, m_to.y), Mathf.DeltaAngle(m_from.z, m_to.z));
		}
		else
		{
			m_from = Position;
			m_to = (Vector3)m_args["amount"];
		}
	}

	private void Update()
	{
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			return;
		}
		if (m_percent < 0f)
			Begin();
		m_percent = m_time > 0f ? Mathf.Min(1f, m_percent + Time.deltaTime / m_time) : 1f;
		if (m_type == "shake")
		{
			float left = 1f - m_percent;
			Position = m_percent < 1f ? m_from + new Vector3(UnityEngine.Random.Range(-m_to.x, m_to.x), UnityEngine.Random.Range(-m_to.y, m_to.y), UnityEngine.Random.Range(-m_to.z, m_to.z)) * left : m_from;
		}
		else
		{
			Vector3 value = m_percent >= 1f ? m_to : new Vector3(m_ease(m_from.x, m_to.x, m_percent), m_ease(m_from.y, m_to.y, m_percent), m_ease(m_from.z, m_to.z, m_percent));
			if (m_type == "move")
				Position = value;
			else
				Rotation = value;
		}
		if (m_percent >= 1f)
			Destroy(this);
	}
}
