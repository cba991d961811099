/*
 * Launch settings for one shell, which DooberLauncher reads to spawn, place and fire the prefabs.
 */
using UnityEngine;

public class DooberShellData : MonoBehaviour
{
    public Vector3 positionVariance;
    public float initialVeclocity = 1.0f;
    public float arcLength;
	public GameObject[] doobers;
    public Vector2 muzzleDirection;
	public int variance;
}
