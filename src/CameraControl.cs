using UnityEngine;

/// <summary>
/// Sits on the main camera, where GameManager.Start looks it up. The camera does not move during
/// play, so it has nothing to do yet.
/// </summary>
public class CameraControl : MonoBehaviour {
}
