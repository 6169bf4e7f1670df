/// <summary>
/// Curve shapes a tween can follow, from linear to bounce.
/// </summary>
public enum Tween {
	LINEAR,
	QUADRATIC,
	CUBIC,
	QUARTIC,
	QUINTIC,
	SINUISOIDAL,
	EXPONENTIAL,
	CIRCULAR,
	ELASTIC,
	BACK,
	BOUNCE
}
