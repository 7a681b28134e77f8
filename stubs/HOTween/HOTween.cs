// A small working replacement of the HOTween tween library (see README.md), written from its
// callers in the game's scripts: it tweens a Vector3 property with an ease, plays sequences of
// tweens and pauses, and calls back on completion, ticked each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		EaseOutElastic,
		EaseInCubic,
		EaseInOutCubic,
		EaseInSine,
		EaseOutSine
	}

	public delegate void TweenCallback();

	public delegate void TweenCallbackWParms(TweenEvent e);

	/// <summary>Handed to a callback with parameters; parms holds the values given with it.</summary>
	public class TweenEvent
	{
		public object parms;
	}

	public class TweenParms
	{
		internal string property;
		internal Vector3 endValue;
		internal EaseType? ease;
		internal TweenCallback onComplete;

		public TweenParms Prop(string propertyName, Vector3 endValue)
		{
			property = propertyName;
			this.endValue = endValue;
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms OnComplete(TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public class SequenceParms
	{
		internal TweenCallback onComplete;
		internal TweenCallbackWParms onCompleteWParms;
		internal object[] parms;

		public SequenceParms OnComplete(TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public SequenceParms OnComplete(TweenCallbackWParms callback, params object[] callbackParms)
		{
			onCompleteWParms = callback;
			parms = callbackParms;
			return this;
		}
	}

	/// <summary>Something that the ticker advances: a tween or a sequence.</summary>
	public abstract class Playable
	{
		internal bool killed;

		/// <summary>Advances by dt; returns the time left over once it has ended, or -1 before.</summary>
		internal abstract float Advance(float dt);
	}

	public class Tweener : Playable
	{
		private readonly object _target;
		private readonly PropertyInfo _property;
		private readonly float _duration;
		private readonly TweenParms _parms;
		private Vector3 _start;
		private float _elapsed;
		private bool _started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			_target = target;
			_duration = duration;
			_parms = parms;
			_property = target.GetType().GetProperty(parms.property);
		}

		internal override float Advance(float dt)
		{
			UnityEngine.Object unityTarget = _target as UnityEngine.Object;
			if ((object)unityTarget != null && !unityTarget)
			{
				// Its target was destroyed: it stops with no callback.
				killed = true;
				return -1;
			}
			if (!_started)
			{
				_start = (Vector3)_property.GetValue(_target);
				_started = true;
			}
			_elapsed += dt;
			float t = _duration > 0 ? Math.Min(_elapsed / _duration, 1) : 1;
			_property.SetValue(_target, _start + (_parms.endValue - _start) * Ease(_parms.ease, t));
			if (t < 1)
			{
				return -1;
			}
			_parms.onComplete?.Invoke();
			return _elapsed - _duration;
		}

		private static float Ease(EaseType? ease, float t)
		{
			switch (ease)
			{
				case EaseType.EaseOutElastic:
					return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3) + 1);
				case EaseType.EaseInCubic:
					return t * t * t;
				case EaseType.EaseInOutCubic:
					return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
				case EaseType.EaseInSine:
					return 1 - (float)Math.Cos(t * Math.PI / 2);
				case EaseType.EaseOutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				default:
					// The default ease, where none is set: quadratic out.
					return 1 - (1 - t) * (1 - t);
			}
		}
	}

	/// <summary>Plays its tweens and pauses one after another once Play is called.</summary>
	public class Sequence : Playable
	{
		private readonly SequenceParms _parms;
		private readonly List<Playable> _steps = new List<Playable>();
		private int _current;

		private class Interval : Playable
		{
			private float _left;

			public Interval(float seconds)
			{
				_left = seconds;
			}

			internal override float Advance(float dt)
			{
				_left -= dt;
				return _left > 0 ? -1 : -_left;
			}
		}

		public Sequence(SequenceParms parms)
		{
			_parms = parms;
		}

		/// <summary>The tween leaves the ticker and waits for its turn here.</summary>
		public void Append(Tweener tween)
		{
			HOTween.running.Remove(tween);
			_steps.Add(tween);
		}

		public void AppendInterval(float seconds) => _steps.Add(new Interval(seconds));

		public void Play() => HOTween.Add(this);

		/// <summary>Stops it with no callback.</summary>
		public void Kill()
		{
			killed = true;
			HOTween.running.Remove(this);
		}

		internal override float Advance(float dt)
		{
			while (_current < _steps.Count && !killed)
			{
				Playable step = _steps[_current];
				dt = step.Advance(dt);
				if (step.killed)
				{
					killed = true;
				}
				if (dt < 0 || killed)
				{
					return -1;
				}
				_current++;
			}
			if (killed)
			{
				return -1;
			}
			_parms.onComplete?.Invoke();
			_parms.onCompleteWParms?.Invoke(new TweenEvent { parms = _parms.parms });
			return dt;
		}
	}

	public static class HOTween
	{
		internal static readonly List<Playable> running = new List<Playable>();
		private static GameObject _ticker;

		/// <summary>Tweens the property of the target from its value when the tween starts.</summary>
		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tween = new Tweener(target, duration, parms);
			Add(tween);
			return tween;
		}

		internal static void Add(Playable playable)
		{
			if (_ticker == null)
			{
				// The engine was reset or this is the first tween: a fresh ticker, no old tweens.
				running.Clear();
				_ticker = new GameObject("HOTween");
				_ticker.AddComponent<Ticker>();
				UnityEngine.Object.DontDestroyOnLoad(_ticker);
			}
			running.Add(playable);
		}

		internal static void Tick(float dt)
		{
			// Callbacks may start or kill tweens while this runs: new ones wait for the next frame.
			foreach (Playable p in running.ToArray())
			{
				if (p.killed)
				{
					continue;
				}
				if (p.Advance(dt) >= 0 || p.killed)
				{
					running.Remove(p);
				}
			}
		}
	}

	/// <summary>The component on the kept "HOTween" object that ticks every tween each frame.</summary>
	public class Ticker : MonoBehaviour
	{
		private void Update() => HOTween.Tick(Time.deltaTime);
	}
}
