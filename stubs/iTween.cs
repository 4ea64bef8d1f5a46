// Stand-in for the iTween tween library: a tween is a component on its target that, after its
// delay, moves, scales or fades it over its time, then sends oncomplete to the target.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { MoveBy, MoveFrom, ScaleFrom, FadeTo, FadeFrom }
	Kind _kind;
	Hashtable _args;
	float _delay, _time, _elapsed;
	bool _begun;
	Vector3 _from, _to;
	Component[] _faded;
	float[] _fromAlpha, _toAlpha;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}
	public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, Kind.MoveBy); }
	public static void MoveFrom(GameObject target, Hashtable args) { launch(target, args, Kind.MoveFrom); }
	public static void ScaleFrom(GameObject target, Hashtable args) { launch(target, args, Kind.ScaleFrom); }
	public static void FadeTo(GameObject target, Hashtable args) { launch(target, args, Kind.FadeTo); }
	public static void FadeFrom(GameObject target, Hashtable args) { launch(target, args, Kind.FadeFrom); }

	static void launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween._kind = kind;
		tween._args = args;
		tween._delay = number(args, "delay", 0);
		tween._time = number(args, "time", 1);
		// "From" tweens show their start values at once.
		if (kind == Kind.MoveFrom || kind == Kind.ScaleFrom || kind == Kind.FadeFrom) tween.begin();
	}
	static float number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : fallback;
	}
	Vector3 with(Vector3 v)
	{
		return new Vector3(number(_args, "x", v.x), number(_args, "y", v.y), number(_args, "z", v.z));
	}

	void begin()
	{
		_begun = true;
		if (_kind == Kind.MoveBy) { _from = transform.localPosition; _to = _from + with(Vector3.zero); }
		else if (_kind == Kind.MoveFrom) { _to = transform.position; _from = with(_to); }
		else if (_kind == Kind.ScaleFrom) { _to = transform.localScale; _from = with(_to); }
		else
		{
			_faded = fadeTargets(transform);
			_fromAlpha = new float[_faded.Length];
			_toAlpha = new float[_faded.Length];
			float alpha = number(_args, "alpha", 0);
			for (int i = 0; i < _faded.Length; i++)
			{
				float own = getAlpha(_faded[i]);
				_fromAlpha[i] = _kind == Kind.FadeTo ? own : alpha;
				_toAlpha[i] = _kind == Kind.FadeTo ? alpha : own;
			}
		}
		apply(0);
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed < _delay) return;
		if (!_begun) begin();
		float t = _time <= 0 ? 1 : Mathf.Clamp01((_elapsed - _delay) / _time);
		apply(ease(t));
		if (t < 1) return;
		Destroy(this);
		if (_args.ContainsKey("oncomplete")) SendMessage((string)_args["oncomplete"]);
	}

	float ease(float t)
	{
		// Only easeOutCubic and easeInOutCubic are told apart. Any other easeType name, linear or
		// spring among them, is eased as easeOutExpo here, whereas iTween eases each of its named
		// types its own way.
		string type = _args.ContainsKey("easeType") ? (string)_args["easeType"] : "easeOutExpo";
		if (type == "easeOutCubic") { t -= 1; return t * t * t + 1; }
		if (type == "easeInOutCubic") return t < .5f ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
		return t >= 1 ? 1 : 1 - (float)System.Math.Pow(2, -10 * t);
	}

	void apply(float e)
	{
		Vector3 v = _from + (_to - _from) * e;
		if (_kind == Kind.MoveBy) transform.localPosition = v;
		else if (_kind == Kind.MoveFrom) transform.position = v;
		else if (_kind == Kind.ScaleFrom) transform.localScale = v;
		else for (int i = 0; i < _faded.Length; i++) setAlpha(_faded[i], _fromAlpha[i] + (_toAlpha[i] - _fromAlpha[i]) * e);
	}

	static Component[] fadeTargets(Transform root)
	{
		ArrayList list = new ArrayList();
		Component c = root.GetComponent<GUIText>() ?? (Component)root.GetComponent<GUITexture>() ?? root.GetComponent<Renderer>();
		if (c != null) list.Add(c);
		for (int i = 0; i < root.childCount; i++) list.AddRange(fadeTargets(root.GetChild(i)));
		return (Component[])list.ToArray(typeof(Component));
	}
	static float getAlpha(Component c)
	{
		if (c is GUIText) return ((GUIText)c).color.a;
		if (c is GUITexture) return ((GUITexture)c).color.a;
		return ((Renderer)c).material.color.a;
	}
	static void setAlpha(Component c, float a)
	{
		Color color;
		if (c is GUIText) { color = ((GUIText)c).color; color.a = a; ((GUIText)c).color = color; }
		else if (c is GUITexture) { color = ((GUITexture)c).color; color.a = a; ((GUITexture)c).color = color; }
		else { color = ((Renderer)c).material.color; color.a = a; ((Renderer)c).material.color = color; }
	}
}
