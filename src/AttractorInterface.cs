using UnityEngine;

/// <summary>
/// Pulls balls toward itself; the ball manager sums the pull of all attractors.
/// </summary>
public interface AttractorInterface {
	Vector3 calcAttracting(BallPawn ball);
}
