/*
 * Eases a value from a start to an end over a duration, for plain floats, Unity Colors, Vector3s
 * and Quaternions. Each of TweenFloat, TweenColor, TweenVector and TweenQuaternion turns its start
 * and end into a per-component change (end minus start). It then picks one of the static curve
 * functions by the Tween and Ease pair and runs that curve on each component with the same elapsed
 * time and duration. The curve functions all take (t, b, c, d): elapsed time, start value, total
 * change and duration. They return b at t = 0 and b + c at t = d. No state is kept between calls,
 * so callers supply the elapsed time on every frame.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so the curves are called through the type name and need no instance or
/// scene object.
/// </summary>
public class Tweening : MonoBehaviour {

	/// <summary>
	/// Takes the end value e and turns it into a change c = e - b before dispatching, because every
	/// curve below works on a change rather than a target. Example: b = 2, e = 10, so c = 8, and a
	/// finished tween returns 2 + 8 = 10. t is not clamped, so values outside 0..d extrapolate the
	/// chosen curve.
	/// </summary>
	public static float TweenFloat(float t, float b, float e, float d, Tween tween, Ease ease) {
		float c = e - b;
		
		// LINEAR is checked before the ease switch, so for a linear tween the Ease argument is
		// ignored entirely.
		if(tween == Tween.LINEAR) {
			return LinearTween(t, b, c, d);
		}
		
		// The outer switch picks the ease direction and the inner switch picks the curve family.
		// Each matched pair returns at once.
		switch(ease) {
		case Ease.IN:
			
			switch (tween) {
			case Tween.QUADRATIC:
				return EaseInQuadTween(t, b, c, d);
			case Tween.CUBIC:
				return EaseInCubicTween(t, b, c, d);
			case Tween.QUARTIC:
				return EaseInQuartTween(t, b, c, d);
			case Tween.QUINTIC:
				return EaseInQuintTween(t, b, c, d);
			case Tween.SINUISOIDAL:
				return EaseInSineTween(t, b, c, d);
			case Tween.EXPONENTIAL:
				return EaseInExpoTween(t, b, c, d);
			case Tween.CIRCULAR:
				return EaseInCircTween(t, b, c, d);
			case Tween.ELASTIC:
				return EaseInElasticTween(t, b, c, d);
			case Tween.BACK:
				return EaseInBackTween(t, b, c, d);
			case Tween.BOUNCE:
				return EaseInBounceTween(t, b, c, d);
			}
			
			// Reached only when the inner switch has no case for the tween value; control then
			// falls to the final return.
			break;
		case Ease.OUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				return EaseOutQuadTween(t, b, c, d);
			case Tween.CUBIC:
				return EaseOutCubicTween(t, b, c, d);
			case Tween.QUARTIC:
				return EaseOutQuartTween(t, b, c, d);
			case Tween.QUINTIC:
				return EaseOutQuintTween(t, b, c, d);
			case Tween.SINUISOIDAL:
				return EaseOutSineTween(t, b, c, d);
			case Tween.EXPONENTIAL:
				return EaseOutExpoTween(t, b, c, d);
			case Tween.CIRCULAR:
				return EaseOutCircTween(t, b, c, d);
			case Tween.ELASTIC:
				return EaseOutElasticTween(t, b, c, d);
			case Tween.BACK:
				return EaseOutBackTween(t, b, c, d);
			case Tween.BOUNCE:
				return EaseOutBounceTween(t, b, c, d);
			}
			
			break;
		case Ease.INOUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				return EaseInOutQuadTween(t, b, c, d);
			case Tween.CUBIC:
				return EaseInOutCubicTween(t, b, c, d);
			case Tween.QUARTIC:
				return EaseInOutQuartTween(t, b, c, d);
			case Tween.QUINTIC:
				return EaseInOutQuintTween(t, b, c, d);
			case Tween.SINUISOIDAL:
				return EaseInOutSineTween(t, b, c, d);
			case Tween.EXPONENTIAL:
				return EaseInOutExpoTween(t, b, c, d);
			case Tween.CIRCULAR:
				return EaseInOutCircTween(t, b, c, d);
			case Tween.ELASTIC:
				return EaseInOutElasticTween(t, b, c, d);
			case Tween.BACK:
				return EaseInOutBackTween(t, b, c, d);
			case Tween.BOUNCE:
				return EaseInOutBounceTween(t, b, c, d);
			}
			
			break;
		}
		
		// Any Tween and Ease combination not matched above yields 0f, not b.
		return 0f;
	}
	
	/// <summary>
	/// Eases all four channels of a Color at once, with the same curve and timing, by calling the
	/// float curves once per channel. Overshooting curves such as BACK and ELASTIC can push a
	/// channel past the range between b and e.
	/// </summary>
	public static Color TweenColor(float t, Color b, Color e, float d, Tween tween, Ease ease) {
		float valueR = 0f;
		float valueG = 0f;
		float valueB = 0f;
		float valueA = 0f;
		
		// The per-channel change is built as a Color only to carry four floats. For example b.a =
		// 1 and e.a = 0 give c.a = -1, which fades alpha out.
		Color c = new Color(e.r - b.r, e.g - b.g, e.b - b.b, e.a - b.a);
		
		// As in TweenFloat, a linear tween skips the ease switch, so any Ease value gives the same
		// result.
		if(tween == Tween.LINEAR) {
			valueR = LinearTween(t, b.r, c.r, d);
			valueG = LinearTween(t, b.g, c.g, d);
			valueB = LinearTween(t, b.b, c.b, d);
			valueA = LinearTween(t, b.a, c.a, d);
			return new Color(valueR, valueG, valueB, valueA);
		}
		
		// Each case computes R, G, B and A with the same curve before building the result, so the
		// channels always stay on the same curve.
		switch(ease) {
		case Ease.IN:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueR = EaseInQuadTween(t, b.r, c.r, d);
				valueG = EaseInQuadTween(t, b.g, c.g, d);
				valueB = EaseInQuadTween(t, b.b, c.b, d);
				valueA = EaseInQuadTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CUBIC:
				valueR = EaseInCubicTween(t, b.r, c.r, d);
				valueG = EaseInCubicTween(t, b.g, c.g, d);
				valueB = EaseInCubicTween(t, b.b, c.b, d);
				valueA = EaseInCubicTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUARTIC:
				valueR = EaseInQuartTween(t, b.r, c.r, d);
				valueG = EaseInQuartTween(t, b.g, c.g, d);
				valueB = EaseInQuartTween(t, b.b, c.b, d);
				valueA = EaseInQuartTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUINTIC:
				valueR = EaseInQuintTween(t, b.r, c.r, d);
				valueG = EaseInQuintTween(t, b.g, c.g, d);
				valueB = EaseInQuintTween(t, b.b, c.b, d);
				valueA = EaseInQuintTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.SINUISOIDAL:
				valueR = EaseInSineTween(t, b.r, c.r, d);
				valueG = EaseInSineTween(t, b.g, c.g, d);
				valueB = EaseInSineTween(t, b.b, c.b, d);
				valueA = EaseInSineTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.EXPONENTIAL:
				valueR = EaseInExpoTween(t, b.r, c.r, d);
				valueG = EaseInExpoTween(t, b.g, c.g, d);
				valueB = EaseInExpoTween(t, b.b, c.b, d);
				valueA = EaseInExpoTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CIRCULAR:
				valueR = EaseInCircTween(t, b.r, c.r, d);
				valueG = EaseInCircTween(t, b.g, c.g, d);
				valueB = EaseInCircTween(t, b.b, c.b, d);
				valueA = EaseInCircTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.ELASTIC:
				valueR = EaseInElasticTween(t, b.r, c.r, d);
				valueG = EaseInElasticTween(t, b.g, c.g, d);
				valueB = EaseInElasticTween(t, b.b, c.b, d);
				valueA = EaseInElasticTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BACK:
				valueR = EaseInBackTween(t, b.r, c.r, d);
				valueG = EaseInBackTween(t, b.g, c.g, d);
				valueB = EaseInBackTween(t, b.b, c.b, d);
				valueA = EaseInBackTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BOUNCE:
				valueR = EaseInBounceTween(t, b.r, c.r, d);
				valueG = EaseInBounceTween(t, b.g, c.g, d);
				valueB = EaseInBounceTween(t, b.b, c.b, d);
				valueA = EaseInBounceTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			}
			
			break;
		case Ease.OUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueR = EaseOutQuadTween(t, b.r, c.r, d);
				valueG = EaseOutQuadTween(t, b.g, c.g, d);
				valueB = EaseOutQuadTween(t, b.b, c.b, d);
				valueA = EaseOutQuadTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CUBIC:
				valueR = EaseOutCubicTween(t, b.r, c.r, d);
				valueG = EaseOutCubicTween(t, b.g, c.g, d);
				valueB = EaseOutCubicTween(t, b.b, c.b, d);
				valueA = EaseOutCubicTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUARTIC:
				valueR = EaseOutQuartTween(t, b.r, c.r, d);
				valueG = EaseOutQuartTween(t, b.g, c.g, d);
				valueB = EaseOutQuartTween(t, b.b, c.b, d);
				valueA = EaseOutQuartTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUINTIC:
				valueR = EaseOutQuintTween(t, b.r, c.r, d);
				valueG = EaseOutQuintTween(t, b.g, c.g, d);
				valueB = EaseOutQuintTween(t, b.b, c.b, d);
				valueA = EaseOutQuintTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.SINUISOIDAL:
				valueR = EaseOutSineTween(t, b.r, c.r, d);
				valueG = EaseOutSineTween(t, b.g, c.g, d);
				valueB = EaseOutSineTween(t, b.b, c.b, d);
				valueA = EaseOutSineTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.EXPONENTIAL:
				valueR = EaseOutExpoTween(t, b.r, c.r, d);
				valueG = EaseOutExpoTween(t, b.g, c.g, d);
				valueB = EaseOutExpoTween(t, b.b, c.b, d);
				valueA = EaseOutExpoTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CIRCULAR:
				valueR = EaseOutCircTween(t, b.r, c.r, d);
				valueG = EaseOutCircTween(t, b.g, c.g, d);
				valueB = EaseOutCircTween(t, b.b, c.b, d);
				valueA = EaseOutCircTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.ELASTIC:
				valueR = EaseOutElasticTween(t, b.r, c.r, d);
				valueG = EaseOutElasticTween(t, b.g, c.g, d);
				valueB = EaseOutElasticTween(t, b.b, c.b, d);
				valueA = EaseOutElasticTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BACK:
				valueR = EaseOutBackTween(t, b.r, c.r, d);
				valueG = EaseOutBackTween(t, b.g, c.g, d);
				valueB = EaseOutBackTween(t, b.b, c.b, d);
				valueA = EaseOutBackTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BOUNCE:
				valueR = EaseOutBounceTween(t, b.r, c.r, d);
				valueG = EaseOutBounceTween(t, b.g, c.g, d);
				valueB = EaseOutBounceTween(t, b.b, c.b, d);
				valueA = EaseOutBounceTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			}
			
			break;
		case Ease.INOUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueR = EaseInOutQuadTween(t, b.r, c.r, d);
				valueG = EaseInOutQuadTween(t, b.g, c.g, d);
				valueB = EaseInOutQuadTween(t, b.b, c.b, d);
				valueA = EaseInOutQuadTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CUBIC:
				valueR = EaseInOutCubicTween(t, b.r, c.r, d);
				valueG = EaseInOutCubicTween(t, b.g, c.g, d);
				valueB = EaseInOutCubicTween(t, b.b, c.b, d);
				valueA = EaseInOutCubicTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUARTIC:
				valueR = EaseInOutQuartTween(t, b.r, c.r, d);
				valueG = EaseInOutQuartTween(t, b.g, c.g, d);
				valueB = EaseInOutQuartTween(t, b.b, c.b, d);
				valueA = EaseInOutQuartTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.QUINTIC:
				valueR = EaseInOutQuintTween(t, b.r, c.r, d);
				valueG = EaseInOutQuintTween(t, b.g, c.g, d);
				valueB = EaseInOutQuintTween(t, b.b, c.b, d);
				valueA = EaseInOutQuintTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.SINUISOIDAL:
				valueR = EaseInOutSineTween(t, b.r, c.r, d);
				valueG = EaseInOutSineTween(t, b.g, c.g, d);
				valueB = EaseInOutSineTween(t, b.b, c.b, d);
				valueA = EaseInOutSineTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.EXPONENTIAL:
				valueR = EaseInOutExpoTween(t, b.r, c.r, d);
				valueG = EaseInOutExpoTween(t, b.g, c.g, d);
				valueB = EaseInOutExpoTween(t, b.b, c.b, d);
				valueA = EaseInOutExpoTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.CIRCULAR:
				valueR = EaseInOutCircTween(t, b.r, c.r, d);
				valueG = EaseInOutCircTween(t, b.g, c.g, d);
				valueB = EaseInOutCircTween(t, b.b, c.b, d);
				valueA = EaseInOutCircTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.ELASTIC:
				valueR = EaseInOutElasticTween(t, b.r, c.r, d);
				valueG = EaseInOutElasticTween(t, b.g, c.g, d);
				valueB = EaseInOutElasticTween(t, b.b, c.b, d);
				valueA = EaseInOutElasticTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BACK:
				valueR = EaseInOutBackTween(t, b.r, c.r, d);
				valueG = EaseInOutBackTween(t, b.g, c.g, d);
				valueB = EaseInOutBackTween(t, b.b, c.b, d);
				valueA = EaseInOutBackTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			case Tween.BOUNCE:
				valueR = EaseInOutBounceTween(t, b.r, c.r, d);
				valueG = EaseInOutBounceTween(t, b.g, c.g, d);
				valueB = EaseInOutBounceTween(t, b.b, c.b, d);
				valueA = EaseInOutBounceTween(t, b.a, c.a, d);
				return new Color(valueR, valueG, valueB, valueA);
			}
			
			break;
		}
		
		// Reached only for unmatched combinations, where all four locals still hold their initial
		// 0f, giving a Color with every channel zero.
		return new Color(valueR, valueG, valueB, valueA);
	}
	
	/// <summary>
	/// Eases a Vector3 by running the chosen float curve on x, y and z separately. Each axis moves
	/// along the same curve shape, scaled by its own change.
	/// </summary>
	public static Vector3 TweenVector(float t, Vector3 b, Vector3 e, float d, Tween tween, Ease ease) {
		float valueX = 0f;
		float valueY = 0f;
		float valueZ = 0f;
		
		// Example: b = (0, 0, 0) and e = (4, -2, 0) give c = (4, -2, 0). At the midpoint of an
		// INOUT curve the result is (2, -1, 0), because every INOUT curve gives b + c/2 at t =
		// d/2.
		Vector3 c = new Vector3(e.x - b.x, e.y - b.y, e.z - b.z);
		
		// A linear tween here is a plain component-wise lerp from b toward e.
		if(tween == Tween.LINEAR) {
			valueX = LinearTween(t, b.x, c.x, d);
			valueY = LinearTween(t, b.y, c.y, d);
			valueZ = LinearTween(t, b.z, c.z, d);
			return new Vector3(valueX, valueY, valueZ);
		}
		
		switch(ease) {
		case Ease.IN:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseInQuadTween(t, b.x, c.x, d);
				valueY = EaseInQuadTween(t, b.y, c.y, d);
				valueZ = EaseInQuadTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CUBIC:
				valueX = EaseInCubicTween(t, b.x, c.x, d);
				valueY = EaseInCubicTween(t, b.y, c.y, d);
				valueZ = EaseInCubicTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUARTIC:
				valueX = EaseInQuartTween(t, b.x, c.x, d);
				valueY = EaseInQuartTween(t, b.y, c.y, d);
				valueZ = EaseInQuartTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUINTIC:
				valueX = EaseInQuintTween(t, b.x, c.x, d);
				valueY = EaseInQuintTween(t, b.y, c.y, d);
				valueZ = EaseInQuintTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.SINUISOIDAL:
				valueX = EaseInSineTween(t, b.x, c.x, d);
				valueY = EaseInSineTween(t, b.y, c.y, d);
				valueZ = EaseInSineTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.EXPONENTIAL:
				valueX = EaseInExpoTween(t, b.x, c.x, d);
				valueY = EaseInExpoTween(t, b.y, c.y, d);
				valueZ = EaseInExpoTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CIRCULAR:
				valueX = EaseInCircTween(t, b.x, c.x, d);
				valueY = EaseInCircTween(t, b.y, c.y, d);
				valueZ = EaseInCircTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.ELASTIC:
				valueX = EaseInElasticTween(t, b.x, c.x, d);
				valueY = EaseInElasticTween(t, b.y, c.y, d);
				valueZ = EaseInElasticTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BACK:
				valueX = EaseInBackTween(t, b.x, c.x, d);
				valueY = EaseInBackTween(t, b.y, c.y, d);
				valueZ = EaseInBackTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BOUNCE:
				valueX = EaseInBounceTween(t, b.x, c.x, d);
				valueY = EaseInBounceTween(t, b.y, c.y, d);
				valueZ = EaseInBounceTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			}
			
			break;
		case Ease.OUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseOutQuadTween(t, b.x, c.x, d);
				valueY = EaseOutQuadTween(t, b.y, c.y, d);
				valueZ = EaseOutQuadTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CUBIC:
				valueX = EaseOutCubicTween(t, b.x, c.x, d);
				valueY = EaseOutCubicTween(t, b.y, c.y, d);
				valueZ = EaseOutCubicTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUARTIC:
				valueX = EaseOutQuartTween(t, b.x, c.x, d);
				valueY = EaseOutQuartTween(t, b.y, c.y, d);
				valueZ = EaseOutQuartTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUINTIC:
				valueX = EaseOutQuintTween(t, b.x, c.x, d);
				valueY = EaseOutQuintTween(t, b.y, c.y, d);
				valueZ = EaseOutQuintTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.SINUISOIDAL:
				valueX = EaseOutSineTween(t, b.x, c.x, d);
				valueY = EaseOutSineTween(t, b.y, c.y, d);
				valueZ = EaseOutSineTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.EXPONENTIAL:
				valueX = EaseOutExpoTween(t, b.x, c.x, d);
				valueY = EaseOutExpoTween(t, b.y, c.y, d);
				valueZ = EaseOutExpoTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CIRCULAR:
				valueX = EaseOutCircTween(t, b.x, c.x, d);
				valueY = EaseOutCircTween(t, b.y, c.y, d);
				valueZ = EaseOutCircTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.ELASTIC:
				valueX = EaseOutElasticTween(t, b.x, c.x, d);
				valueY = EaseOutElasticTween(t, b.y, c.y, d);
				valueZ = EaseOutElasticTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BACK:
				valueX = EaseOutBackTween(t, b.x, c.x, d);
				valueY = EaseOutBackTween(t, b.y, c.y, d);
				valueZ = EaseOutBackTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BOUNCE:
				valueX = EaseOutBounceTween(t, b.x, c.x, d);
				valueY = EaseOutBounceTween(t, b.y, c.y, d);
				valueZ = EaseOutBounceTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			}
			
			break;
		case Ease.INOUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseInOutQuadTween(t, b.x, c.x, d);
				valueY = EaseInOutQuadTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuadTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CUBIC:
				valueX = EaseInOutCubicTween(t, b.x, c.x, d);
				valueY = EaseInOutCubicTween(t, b.y, c.y, d);
				valueZ = EaseInOutCubicTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUARTIC:
				valueX = EaseInOutQuartTween(t, b.x, c.x, d);
				valueY = EaseInOutQuartTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuartTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.QUINTIC:
				valueX = EaseInOutQuintTween(t, b.x, c.x, d);
				valueY = EaseInOutQuintTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuintTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.SINUISOIDAL:
				valueX = EaseInOutSineTween(t, b.x, c.x, d);
				valueY = EaseInOutSineTween(t, b.y, c.y, d);
				valueZ = EaseInOutSineTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.EXPONENTIAL:
				valueX = EaseInOutExpoTween(t, b.x, c.x, d);
				valueY = EaseInOutExpoTween(t, b.y, c.y, d);
				valueZ = EaseInOutExpoTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.CIRCULAR:
				valueX = EaseInOutCircTween(t, b.x, c.x, d);
				valueY = EaseInOutCircTween(t, b.y, c.y, d);
				valueZ = EaseInOutCircTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.ELASTIC:
				valueX = EaseInOutElasticTween(t, b.x, c.x, d);
				valueY = EaseInOutElasticTween(t, b.y, c.y, d);
				valueZ = EaseInOutElasticTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BACK:
				valueX = EaseInOutBackTween(t, b.x, c.x, d);
				valueY = EaseInOutBackTween(t, b.y, c.y, d);
				valueZ = EaseInOutBackTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			case Tween.BOUNCE:
				valueX = EaseInOutBounceTween(t, b.x, c.x, d);
				valueY = EaseInOutBounceTween(t, b.y, c.y, d);
				valueZ = EaseInOutBounceTween(t, b.z, c.z, d);
				return new Vector3(valueX, valueY, valueZ);
			}
			
			break;
		}
		
		// Unmatched combinations leave the locals at 0f and return the zero vector.
		return new Vector3(valueX, valueY, valueZ);
	}
	
	/// <summary>
	/// Eases the four raw components x, y, z and w of a Quaternion independently with the float
	/// curves. The result is a component-wise blend of b and e, built directly from the four eased
	/// numbers.
	/// </summary>
	public static Quaternion TweenQuaternion(float t, Quaternion b, Quaternion e, float d, Tween tween, Ease ease) {
		float valueX = 0f;
		float valueY = 0f;
		float valueZ = 0f;
		float valueW = 0f;
		
		// The change is held in a Quaternion only as a container for four component differences;
		// it is not used as a rotation.
		Quaternion c = new Quaternion(e.x - b.x, e.y - b.y, e.z - b.z, e.w - b.w);
		
		// The linear path interpolates the four components straight from b to e.
		if(tween == Tween.LINEAR) {
			valueX = LinearTween(t, b.x, c.x, d);
			valueY = LinearTween(t, b.y, c.y, d);
			valueZ = LinearTween(t, b.z, c.z, d);
			valueW = LinearTween(t, b.w, c.w, d);
			return new Quaternion(valueX, valueY, valueZ, valueW);
		}
		
		switch(ease) {
		case Ease.IN:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseInQuadTween(t, b.x, c.x, d);
				valueY = EaseInQuadTween(t, b.y, c.y, d);
				valueZ = EaseInQuadTween(t, b.z, c.z, d);
				valueW = EaseInQuadTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CUBIC:
				valueX = EaseInCubicTween(t, b.x, c.x, d);
				valueY = EaseInCubicTween(t, b.y, c.y, d);
				valueZ = EaseInCubicTween(t, b.z, c.z, d);
				valueW = EaseInCubicTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUARTIC:
				valueX = EaseInQuartTween(t, b.x, c.x, d);
				valueY = EaseInQuartTween(t, b.y, c.y, d);
				valueZ = EaseInQuartTween(t, b.z, c.z, d);
				valueW = EaseInQuartTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUINTIC:
				valueX = EaseInQuintTween(t, b.x, c.x, d);
				valueY = EaseInQuintTween(t, b.y, c.y, d);
				valueZ = EaseInQuintTween(t, b.z, c.z, d);
				valueW = EaseInQuintTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.SINUISOIDAL:
				valueX = EaseInSineTween(t, b.x, c.x, d);
				valueY = EaseInSineTween(t, b.y, c.y, d);
				valueZ = EaseInSineTween(t, b.z, c.z, d);
				valueW = EaseInSineTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.EXPONENTIAL:
				valueX = EaseInExpoTween(t, b.x, c.x, d);
				valueY = EaseInExpoTween(t, b.y, c.y, d);
				valueZ = EaseInExpoTween(t, b.z, c.z, d);
				valueW = EaseInExpoTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CIRCULAR:
				valueX = EaseInCircTween(t, b.x, c.x, d);
				valueY = EaseInCircTween(t, b.y, c.y, d);
				valueZ = EaseInCircTween(t, b.z, c.z, d);
				valueW = EaseInCircTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.ELASTIC:
				valueX = EaseInElasticTween(t, b.x, c.x, d);
				valueY = EaseInElasticTween(t, b.y, c.y, d);
				valueZ = EaseInElasticTween(t, b.z, c.z, d);
				valueW = EaseInElasticTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BACK:
				valueX = EaseInBackTween(t, b.x, c.x, d);
				valueY = EaseInBackTween(t, b.y, c.y, d);
				valueZ = EaseInBackTween(t, b.z, c.z, d);
				valueW = EaseInBackTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BOUNCE:
				valueX = EaseInBounceTween(t, b.x, c.x, d);
				valueY = EaseInBounceTween(t, b.y, c.y, d);
				valueZ = EaseInBounceTween(t, b.z, c.z, d);
				valueW = EaseInBounceTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			}
			
			break;
		case Ease.OUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseOutQuadTween(t, b.x, c.x, d);
				valueY = EaseOutQuadTween(t, b.y, c.y, d);
				valueZ = EaseOutQuadTween(t, b.z, c.z, d);
				valueW = EaseOutQuadTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CUBIC:
				valueX = EaseOutCubicTween(t, b.x, c.x, d);
				valueY = EaseOutCubicTween(t, b.y, c.y, d);
				valueZ = EaseOutCubicTween(t, b.z, c.z, d);
				valueW = EaseOutCubicTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUARTIC:
				valueX = EaseOutQuartTween(t, b.x, c.x, d);
				valueY = EaseOutQuartTween(t, b.y, c.y, d);
				valueZ = EaseOutQuartTween(t, b.z, c.z, d);
				valueW = EaseOutQuartTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUINTIC:
				valueX = EaseOutQuintTween(t, b.x, c.x, d);
				valueY = EaseOutQuintTween(t, b.y, c.y, d);
				valueZ = EaseOutQuintTween(t, b.z, c.z, d);
				valueW = EaseOutQuintTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.SINUISOIDAL:
				valueX = EaseOutSineTween(t, b.x, c.x, d);
				valueY = EaseOutSineTween(t, b.y, c.y, d);
				valueZ = EaseOutSineTween(t, b.z, c.z, d);
				valueW = EaseOutSineTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.EXPONENTIAL:
				valueX = EaseOutExpoTween(t, b.x, c.x, d);
				valueY = EaseOutExpoTween(t, b.y, c.y, d);
				valueZ = EaseOutExpoTween(t, b.z, c.z, d);
				valueW = EaseOutExpoTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CIRCULAR:
				valueX = EaseOutCircTween(t, b.x, c.x, d);
				valueY = EaseOutCircTween(t, b.y, c.y, d);
				valueZ = EaseOutCircTween(t, b.z, c.z, d);
				valueW = EaseOutCircTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.ELASTIC:
				valueX = EaseOutElasticTween(t, b.x, c.x, d);
				valueY = EaseOutElasticTween(t, b.y, c.y, d);
				valueZ = EaseOutElasticTween(t, b.z, c.z, d);
				valueW = EaseOutElasticTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BACK:
				valueX = EaseOutBackTween(t, b.x, c.x, d);
				valueY = EaseOutBackTween(t, b.y, c.y, d);
				valueZ = EaseOutBackTween(t, b.z, c.z, d);
				valueW = EaseOutBackTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BOUNCE:
				valueX = EaseOutBounceTween(t, b.x, c.x, d);
				valueY = EaseOutBounceTween(t, b.y, c.y, d);
				valueZ = EaseOutBounceTween(t, b.z, c.z, d);
				valueW = EaseOutBounceTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			}
			
			break;
		case Ease.INOUT:
			
			switch (tween) {
			case Tween.QUADRATIC:
				valueX = EaseInOutQuadTween(t, b.x, c.x, d);
				valueY = EaseInOutQuadTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuadTween(t, b.z, c.z, d);
				valueW = EaseInOutQuadTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CUBIC:
				valueX = EaseInOutCubicTween(t, b.x, c.x, d);
				valueY = EaseInOutCubicTween(t, b.y, c.y, d);
				valueZ = EaseInOutCubicTween(t, b.z, c.z, d);
				valueW = EaseInOutCubicTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUARTIC:
				valueX = EaseInOutQuartTween(t, b.x, c.x, d);
				valueY = EaseInOutQuartTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuartTween(t, b.z, c.z, d);
				valueW = EaseInOutQuartTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.QUINTIC:
				valueX = EaseInOutQuintTween(t, b.x, c.x, d);
				valueY = EaseInOutQuintTween(t, b.y, c.y, d);
				valueZ = EaseInOutQuintTween(t, b.z, c.z, d);
				valueW = EaseInOutQuintTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.SINUISOIDAL:
				valueX = EaseInOutSineTween(t, b.x, c.x, d);
				valueY = EaseInOutSineTween(t, b.y, c.y, d);
				valueZ = EaseInOutSineTween(t, b.z, c.z, d);
				valueW = EaseInOutSineTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.EXPONENTIAL:
				valueX = EaseInOutExpoTween(t, b.x, c.x, d);
				valueY = EaseInOutExpoTween(t, b.y, c.y, d);
				valueZ = EaseInOutExpoTween(t, b.z, c.z, d);
				valueW = EaseInOutExpoTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.CIRCULAR:
				valueX = EaseInOutCircTween(t, b.x, c.x, d);
				valueY = EaseInOutCircTween(t, b.y, c.y, d);
				valueZ = EaseInOutCircTween(t, b.z, c.z, d);
				valueW = EaseInOutCircTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.ELASTIC:
				valueX = EaseInOutElasticTween(t, b.x, c.x, d);
				valueY = EaseInOutElasticTween(t, b.y, c.y, d);
				valueZ = EaseInOutElasticTween(t, b.z, c.z, d);
				valueW = EaseInOutElasticTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BACK:
				valueX = EaseInOutBackTween(t, b.x, c.x, d);
				valueY = EaseInOutBackTween(t, b.y, c.y, d);
				valueZ = EaseInOutBackTween(t, b.z, c.z, d);
				valueW = EaseInOutBackTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			case Tween.BOUNCE:
				valueX = EaseInOutBounceTween(t, b.x, c.x, d);
				valueY = EaseInOutBounceTween(t, b.y, c.y, d);
				valueZ = EaseInOutBounceTween(t, b.z, c.z, d);
				valueW = EaseInOutBounceTween(t, b.w, c.w, d);
				return new Quaternion(valueX, valueY, valueZ, valueW);
			}
			
			break;
		}
		
		// Unmatched combinations return a Quaternion whose four components are all zero.
		return new Quaternion(valueX, valueY, valueZ, valueW);
	}
	
	/// <summary>
	/// Straight-line interpolation. Example: t = 1, b = 0, c = 10, d = 4 gives 10 * 1 / 4 + 0 =
	/// 2.5. d must be nonzero; with d = 0 the float division gives infinity or NaN. This holds for
	/// every curve below.
	/// </summary>
	public static float LinearTween(float t, float b, float c, float d) {
		return c * t / d + b;
	}

	/// <summary>
	/// Quadratic ease-in: t is first normalised to t/d, so the result is c * (t/d)^2 + b. Example:
	/// t = 2, d = 4, c = 10, b = 0 gives 10 * 0.25 = 2.5, slower than linear early on.
	/// </summary>
	public static float EaseInQuadTween (float t, float b, float c, float d) {
		t /= d;
		return c * t * t + b;
	}

	/// <summary>
	/// Quadratic ease-out: with t normalised, -c * t * (t - 2) equals c * (2t - t^2). Example at
	/// t/d = 0.5: -10 * 0.5 * (-1.5) = 7.5, ahead of linear.
	/// </summary>
	public static float EaseOutQuadTween (float t, float b, float c, float d) {
		t /= d;
		return -c * t * (t - 2) + b;
	}

	/// <summary>
	/// Time is scaled by d/2, so t runs 0..2. Values below 1 cover the first half, which is an
	/// ease-in reaching c/2.
	/// </summary>
	public static float EaseInOutQuadTween (float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1)
			return c/2*t*t + b;
		// Shifting t back by one makes the second half an ease-out from b + c/2 to b + c. Example
		// with d = 4, c = 10: t = 1 gives 1.25 and t = 3 gives 8.75, mirror images that add up to
		// 10.
		t--;
		return -c/2 * (t*(t-2) - 1) + b;
	}
	
	/// <summary>
	/// Cubic ease-in: c * (t/d)^3 + b. At t/d = 0.5 this is 0.125 of the change.
	/// </summary>
	public static float EaseInCubicTween (float t, float b, float c, float d) {
		t /= d;
		return c*t*t*t + b;
	}
	
	public static float EaseOutCubicTween (float t, float b, float c, float d) {
		t /= d;
		// Shifting normalised t to run -1..0 turns the cubic into an ease-out. At t/d = 0.5, t =
		// -0.5 gives c * (-0.125 + 1) = 0.875c.
		t--;
		return c*(t*t*t + 1) + b;
	}
	
	/// <summary>
	/// Same half-split as the quadratic version, on t scaled to 0..2. The first branch is c/2 *
	/// t^3.
	/// </summary>
	public static float EaseInOutCubicTween (float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1)
			return c/2*t*t*t + b;
		// Subtracting 2 maps the second half onto -1..0. At scaled t = 1 this gives c/2 * (-1 + 2)
		// = c/2, matching the end of the first branch.
		t -= 2;
		return c/2*(t*t*t + 2) + b;
	}
	
	/// <summary>
	/// Quartic ease-in: c * (t/d)^4 + b, giving 0.0625c at the midpoint.
	/// </summary>
	public static float EaseInQuartTween (float t, float b, float c, float d) {
		t /= d;
		return c*t*t*t*t + b;
	}
	
	/// <summary>
	/// Quartic ease-out: with t shifted to -1..0, -c * (t^4 - 1) rises to c. At t/d = 0.5 it gives
	/// 0.9375c.
	/// </summary>
	public static float EaseOutQuartTween (float t, float b, float c, float d) {
		t /= d;
		t--;
		return -c * (t*t*t*t - 1) + b;
	}
	
	/// <summary>
	/// Quartic in-out. The second half shifts t by 2, and -c/2 * (t^4 - 2) runs from c/2 at scaled
	/// t = 1 to c at scaled t = 2.
	/// </summary>
	public static float EaseInOutQuartTween (float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1)
			return c/2*t*t*t*t + b;
		t -= 2;
		return -c/2 * (t*t*t*t - 2) + b;
	}
	
	/// <summary>
	/// Quintic ease-in: c * (t/d)^5 + b, giving 0.03125c at the midpoint, the slowest start of the
	/// polynomial curves.
	/// </summary>
	public static float EaseInQuintTween (float t, float b, float c, float d) {
		t /= d;
		return c*t*t*t*t*t + b;
	}
	
	/// <summary>
	/// Quintic ease-out: t is shifted to -1..0, and because the fifth power keeps its sign, c *
	/// (t^5 + 1) rises from 0 to c. At t/d = 0.5 it gives 0.96875c.
	/// </summary>
	public static float EaseOutQuintTween (float t, float b, float c, float d) {
		t /= d;
		t--;
		return c*(t*t*t*t*t + 1) + b;
	}
	
	/// <summary>
	/// Quintic in-out. The second half uses t - 2 in -1..0, so c/2 * (t^5 + 2) runs from c/2 up to
	/// c.
	/// </summary>
	public static float EaseInOutQuintTween (float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1)
			return c/2*t*t*t*t*t + b;
		t -= 2;
		return c/2*(t*t*t*t*t + 2) + b;
	}
	
	/// <summary>
	/// Sine ease-in: t/d maps to a quarter turn of 0..PI/2, and c * (1 - cos) rises from 0 to c. At
	/// t/d = 0.5 it gives about 0.293c.
	/// </summary>
	public static float EaseInSineTween (float t, float b, float c, float d) {
		return -c * Mathf.Cos(t/d * (Mathf.PI/2)) + c + b;
	}
	
	/// <summary>
	/// Sine ease-out over the same quarter turn. At t/d = 0.5 it gives sin(PI/4), about 0.707c.
	/// </summary>
	public static float EaseOutSineTween (float t, float b, float c, float d) {
		return c * Mathf.Sin(t/d * (Mathf.PI/2)) + b;
	}
	
	/// <summary>
	/// Half a cosine period over 0..PI, so the result is b at t = 0, b + c/2 at t = d/2 and b + c
	/// at t = d.
	/// </summary>
	public static float EaseInOutSineTween (float t, float b, float c, float d) {
		return -c/2 * (Mathf.Cos(Mathf.PI*t/d) - 1) + b;
	}
	
	/// <summary>
	/// Exponential ease-in: 2^(10 * (t/d - 1)) is exactly 1 at t = d. At t = 0 it is 2^-10, so the
	/// curve starts at b + c/1024 rather than exactly b.
	/// </summary>
	public static float EaseInExpoTween (float t, float b, float c, float d) {
		return c * Mathf.Pow( 2, 10 * (t/d - 1) ) + b;
	}	
	
	/// <summary>
	/// Exponential ease-out: 1 - 2^(-10 t/d) would only reach 1023/1024 of c at t = d.
	/// </summary>
	public static float EaseOutExpoTween (float t, float b, float c, float d) {
		// The exact-end check returns b + c precisely when the duration is reached. It is an exact
		// float comparison, so it applies only when t equals d exactly.
		if (t == d) return b + c;
		return c * ( -Mathf.Pow( 2, -10 * t/d ) + 1 ) + b;
	}

	/// <summary>
	/// Exponential in-out made of an exponential ease-in and ease-out, each covering half the
	/// change.
	/// </summary>
	public static float EaseInOutExpoTween (float t, float b, float c, float d) {
		// As in the ease-out, this check makes t = d land exactly on b + c.
		if (t == d) return b + c;
		// t is scaled to 0..2. The first branch runs 2^(10(t-1)) up to 1 at t = 1, giving c/2.
		// After the shift, the second branch starts at c/2 * (-1 + 2) = c/2 too.
		t /= d/2;
		if (t < 1) return c/2 * Mathf.Pow( 2, 10 * (t - 1) ) + b;
		t--;
		return c/2 * ( -Mathf.Pow( 2, -10 * t ) + 2 ) + b;
	}
	
	/// <summary>
	/// Circular ease-in: 1 - sqrt(1 - t^2) on normalised t traces a quarter circle. At t/d = 0.5 it
	/// gives about 0.134c. For t outside -d..d, 1 - t*t is negative and Mathf.Sqrt returns NaN.
	/// </summary>
	public static float EaseInCircTween (float t, float b, float c, float d) {
		t/=d;
		return -c * (Mathf.Sqrt(1 - t*t) - 1) + b;
	}
	
	/// <summary>
	/// Shifting normalised t to -1..0 gives the mirrored quarter circle. At t = 0 it becomes sqrt(1
	/// - 1) = 0, so the result is b; at t = d it gives sqrt(1) = 1, so the result is b + c.
	/// </summary>
	public static float EaseOutCircTween (float t, float b, float c, float d) {
		t/=d;
		t--;
		return c * Mathf.Sqrt(1 - t*t) + b;
	}
	
	/// <summary>
	/// Circular in-out on t scaled to 0..2. The first branch is the ease-in scaled to c/2, and it
	/// reaches c/2 at t = 1.
	/// </summary>
	public static float EaseInOutCircTween (float t, float b, float c, float d) {
		t /= d/2;
		if (t < 1) return -c/2 * (Mathf.Sqrt(1 - t*t) - 1) + b;
		// Shifting by 2 puts the second half on -1..0, so c/2 * (sqrt(1 - t^2) + 1) runs from c/2
		// to c. Scaled t beyond 0..2 gives NaN here as well.
		t -= 2;
		return c/2 * (Mathf.Sqrt(1 - t*t) + 1) + b;
	}
	
	/// <summary>
	/// Elastic ease-in: a sine oscillation whose amplitude grows as 2^(10(t-1)), so it wobbles
	/// around b before snapping to e.
	/// </summary>
	public static float EaseInElasticTween (float t, float b, float c, float d) {
		// The two early returns give exact endpoints. The second condition also divides t by d in
		// place, so every later use of t is normalised. p = 0.3 d is the oscillation period in
		// time units.
		if (t==0) return b;  if ((t/=d)==1) return b+c;  float p=d*.3f;
		// The amplitude is the full change c. s = p/4 is a quarter-period phase shift, which makes
		// sin((0 - s) * 2PI / p) = sin(-PI/2) = -1 at the end; -(c * 1 * -1) + b then equals b +
		// c, continuous with the early return.
		float a = c;  float s=p/4;
		// The decrement happens inside the power, so the sine term sees t - 1 in -1..0, and t * d
		// converts it back to time units for the period.
		return -(a*Mathf.Pow(2,10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )) + b;
	}
	
	/// <summary>
	/// Elastic ease-out: the mirror of the ease-in. The decaying term 2^(-10 t) damps the
	/// oscillation, so the value overshoots e and settles on it.
	/// </summary>
	public static float EaseOutElasticTween (float t, float b, float c, float d) {
		if (t==0) return b;  if ((t/=d)==1) return b+c;  float p=d*.3f;
		float a = c;  float s=p/4;
		// At normalised t = 0 the phase shift gives sin(-PI/2) = -1, so c * 1 * -1 + c + b = b,
		// matching the early return at the start.
		return (a*Mathf.Pow(2,-10*t) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p ) + c + b);
	}
	
	/// <summary>
	/// Elastic in-out: growing oscillation for the first half, decaying oscillation for the second,
	/// each weighted by 0.5.
	/// </summary>
	public static float EaseInOutElasticTween (float t, float b, float c, float d) {
		// t is scaled by d/2 inside the check, so the end of the tween is t == 2 rather than 1.
		// The period is stretched to 0.45 d, which is 0.3 * 1.5.
		if (t==0) return b;  if ((t/=d/2)==2) return b+c;  float p=d*(.3f*1.5f);
		float a = c;  float s=p/4;
		if (t < 1)
			return -.5f * (a*Mathf.Pow(2,10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )) + b;
		// For the second half, t - 1 runs 0..1. The decaying envelope times 0.5 plus c moves the
		// value toward b + c with damped overshoot.
		return a*Mathf.Pow(2,-10*(t-=1)) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p )*.5f + c + b;
	}

	/// <summary>
	/// Back ease-in: the cubic-like term t^2 * ((s+1)t - s) goes negative early on, so the value
	/// first pulls back below b before heading to e.
	/// </summary>
	public static float EaseInBackTween (float t, float b, float c, float d) {
		// s sets how far the pullback goes. With this value, t^2 * (2.70158 t - 1.70158) bottoms
		// out near t/d = 0.42 at about -0.1, so the value dips roughly 10% of c below b.
		float s = 1.70158f;
		float a = c;
		// The in-place division is evaluated first, so the later uses of t in this expression
		// already see t/d. At t/d = 1 the factor is 2.70158 - 1.70158 = 1, giving b + c.
		return a*(t/=d)*t*((s+1)*t - s) + b;
	}

	/// <summary>
	/// Back ease-out: the mirror of the ease-in, so the value overshoots past e by about 10% of c
	/// and then settles back.
	/// </summary>
	public static float EaseOutBackTween (float t, float b, float c, float d) {
		var s = 1.70158f;
		var a = c;
		// t is rewritten to t/d - 1 (range -1..0) inside the expression. At t = d this gives a *
		// (0 + 1) + b = b + c, and at t = 0 it gives a * (-1 * 1 * (-2.70158 + 1.70158) + 1) = 0,
		// so the result is b.
		return a*((t=t/d - 1)*t*((s+1)*t + s) + 1) + b;
	}

	/// <summary>
	/// Back in-out: a pullback before b in the first half and an overshoot past e in the second,
	/// with t scaled to 0..2.
	/// </summary>
	public static float EaseInOutBackTween (float t, float b, float c, float d) {
		var s = 1.70158f;
		// s is multiplied by 1.525 inside the expression, giving about 2.595. C# evaluates left to
		// right, so the trailing - s already reads the enlarged value. Only one branch runs per
		// call, so the multiplication happens exactly once.
		if ((t/=d/2) < 1) return c/2*(t*t*(((s*=(1.525f))+1)*t - s)) + b;
		// The second half shifts t by 2 onto -1..0 and uses the same enlarged s. At scaled t = 1
		// the value is c/2 * (-1 * (-3.595 + 2.595) + ... ) + b, which works out to b + c/2,
		// continuous with the first branch.
		return c/2*((t-=2)*t*(((s*=(1.525f))+1)*t + s) + 2) + b;
	}

	/// <summary>
	/// Bounce ease-in is built from the ease-out by reversing time and flipping the value. The
	/// bounces therefore happen near b, and the value then accelerates into e.
	/// </summary>
	public static float EaseInBounceTween(float t, float b, float c, float d) {
		// Running the ease-out on d - t with start 0 and subtracting from c mirrors it. At t = 0
		// the ease-out of d is c, giving c - c + b = b; at t = d the ease-out of 0 is 0, giving b
		// + c.
		return c - EaseOutBounceTween(d-t, 0, c, d) + b;
	}

	/// <summary>
	/// Bounce ease-out: four parabola segments on normalised t. The first is a fall, and the next
	/// three are shrinking rebounds whose peaks sit at 0.75, 0.9375 and 0.984375 below the end
	/// value.
	/// </summary>
	public static float EaseOutBounceTween(float t, float b, float c, float d) {
		// 7.5625 is 2.75 squared, so the first parabola reaches exactly 1 at t = 1/2.75. Each
		// later segment is shifted to be centred on its midpoint, for example 1.5/2.75, and also
		// equals 1 at its edges. Example: at t = 1/2.75 the second segment gives 7.5625 *
		// (0.5/2.75)^2 + 0.75 = 0.25 + 0.75 = 1, so the curve is continuous across the segments.
		if ((t/=d) < (1/2.75f))
			return c*(7.5625f*t*t) + b;
		else if (t < (2/2.75f))
			return c*(7.5625f*(t-=(1.5f/2.75f))*t + .75f) + b;
		else if (t < (2.5/2.75))
			return c*(7.5625f*(t-=(2.25f/2.75f))*t + .9375f) + b;
		else 
			return c*(7.5625f*(t-=(2.625f/2.75f))*t + .984375f) + b;
	}

	/// <summary>
	/// Bounce in-out: the first half of the time plays the bounce ease-in at double speed and half
	/// height, and the second half plays the ease-out the same way, lifted by c/2.
	/// </summary>
	public static float EaseInOutBounceTween(float t, float b, float c, float d) {
		// The split compares raw t with d/2, before any normalising. At t = d/2 the second branch
		// gives the ease-out of 0, which is 0, times 0.5, plus c/2 + b, so the midpoint value is b
		// + c/2.
		if (t < d/2)
			return EaseInBounceTween(t*2, 0, c, d) * 0.5f + b;
		else
			return EaseOutBounceTween (t*2-d, 0, c, d) * 0.5f + c * 0.5f + b;
	}
}
