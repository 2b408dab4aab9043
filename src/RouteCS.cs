using UnityEngine;

/// <summary>
/// One seat's path: 0 its start square, 0-50 the shared track, 51 the shared square before its
/// start (walked when it may not go home), 52-57 its home run, 57 home.
/// </summary>
public class RouteCS : MonoBehaviour {
	public Transform[] positions;
}
