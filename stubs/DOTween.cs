// Stand-in for DOTween (DG.Tweening): tweens that move a value from where it stands when they
// start to their end over their duration, advanced each frame by a kept updater object, and
// sequences of them. Only the members that the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {

	public enum Ease { Linear, OutCubic }

	public enum RotateMode { Fast }

	public class Tween {
		internal float duration, elapsed;
		internal bool playing = true, autoKill = true, killed;
		internal Ease ease;

		internal bool complete => elapsed >= duration;

		/// <summary>
		/// Moves the tween to the given time from its start and applies its value there.
		/// </summary>
		internal virtual void Goto(float t) {
			elapsed = Math.Min(t, duration);
		}

		public void Play() {
			playing = true;
		}

		public void Pause() {
			playing = false;
		}
	}

	public class Tweener : Tween {
		internal Func<Action<float>> begin;
		Action<float> apply;

		internal override void Goto(float t) {
			base.Goto(t);
			apply = apply ?? begin();
			float p = duration > 0 ? elapsed / duration : 1;
			apply(ease == Ease.OutCubic ? 1 - (1 - p) * (1 - p) * (1 - p) : p);
		}

		internal void Rewind() {
			if (apply != null) Goto(0);
		}
	}

	public class Sequence : Tween {
		List<(float at, Tweener tween)> tweens = new List<(float, Tweener)>();

		public Sequence Append(Tween tween) {
			DOTween.tweens.Remove(tween);
			if (tween is Tweener tweener) tweens.Add((duration, tweener));
			duration += tween.duration;
			return this;
		}

		public Sequence AppendInterval(float interval) {
			duration += interval;
			return this;
		}

		internal override void Goto(float t) {
			base.Goto(t);
			foreach (var (at, tween) in tweens.Where(s => s.at <= elapsed)) {
				tween.Goto(elapsed - at);
			}
		}

		/// <summary>
		/// Puts every tween that has run back to its start, then plays again; a killed sequence
		/// stays where it ended.
		/// </summary>
		public void Restart(bool includeDelay = true, float changeDelayTo = -1) {
			if (killed) return;
			foreach (var (at, tween) in Enumerable.Reverse(tweens)) {
				tween.Rewind();
			}
			elapsed = 0;
			playing = true;
		}
	}

	public static class DOTween {
		internal static List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		internal static T Add<T>(T tween) where T : Tween {
			if (updater == null) {
				updater = new GameObject("[DOTween]");
				updater.AddComponent<DOTweenComponent>();
				UnityEngine.Object.DontDestroyOnLoad(updater);
			}
			tweens.Add(tween);
			return tween;
		}

		internal static Tweener Tween(float duration, Func<Action<float>> begin) {
			return Add(new Tweener { duration = duration, begin = begin });
		}

		public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration) {
			return Tween(duration, () => {
				Color s = getter();
				return p => setter(new Color(s.r + (endValue.r - s.r) * p, s.g + (endValue.g - s.g) * p, s.b + (endValue.b - s.b) * p, s.a + (endValue.a - s.a) * p));
			});
		}

		public static Sequence Sequence() {
			return Add(new Sequence());
		}

		internal static void Update() {
			foreach (Tween tween in tweens.Where(t => t.playing && !t.killed).ToArray()) {
				tween.Goto(tween.elapsed + Time.deltaTime);
				if (!tween.complete) continue;
				tween.playing = false;
				tween.killed = tween.autoKill;
			}
		}
	}

	class DOTweenComponent : MonoBehaviour {
		void Update() {
			DOTween.Update();
		}
	}

	public static class ShortcutExtensions {
		static Vector3 Lerp(Vector3 a, Vector3 b, float p) {
			return a + (b - a) * p;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
			return DOTween.Tween(duration, () => {
				Vector3 s = target.localScale;
				return p => target.localScale = Lerp(s, endValue, p);
			});
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) {
			return DOTween.Tween(duration, () => {
				Vector3 s = target.rotation.eulerAngles;
				return p => target.rotation = new Quaternion { eulerAngles = Lerp(s, endValue, p) };
			});
		}

		/// <summary>
		/// Swings the rotation about where it began, fading out, and ends where it began.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) {
			return DOTween.Tween(duration, () => {
				Vector3 s = target.rotation.eulerAngles;
				return p => target.rotation = new Quaternion { eulerAngles = s + strength * ((float) Math.Sin(p * vibrato * Math.PI) * (fadeOut ? 1 - p : 1)) };
			});
		}

		public static T SetEase<T>(this T tween, Ease ease) where T : Tween {
			tween.ease = ease;
			return tween;
		}

		public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion) where T : Tween {
			tween.autoKill = autoKillOnCompletion;
			return tween;
		}
	}
}
