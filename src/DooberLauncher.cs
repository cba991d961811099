/*
 * Spawns doobers from the shell configured for a type. For each of count shots it picks one random
 * arc angle, then spawns one instance of every prefab in the shell at a jittered position. Each
 * instance is fired along the rotated muzzle direction and registered with the scene's
 * DooberManager. All spawned objects are returned; the list is empty when the magazine has no
 * shell for the type.
 */
using System.Collections.Generic;
using UnityEngine;

public class DooberLauncher : MonoBehaviour 
{
    public DooberMagazineMapping magazine;
    public Vector3 spawnOffset = Vector3.zero;
    
	public List<GameObject> LaunchDoobers(DooberMagazineMapping.DooberType type, int count, DooberReceiver receiver)
    {
        DooberShellData data = this.magazine.getDooberShellData(type);
        var doobers = new List<GameObject>();
        if (data != null)
        {
            for (int i = 0; i < count; i++)
            {
                // The angle is uniform in [-arcLength, arcLength] degrees. For example, an
                // arcLength of 30 and a random value of 0.25 give -15°.
                var arcOffset = Random.value * (2 * data.arcLength) - data.arcLength;
                // All prefabs in one shot share the angle, but each gets its own position jitter.
                foreach (var prefab in data.doobers)
                {
                    Vector3 positionOffset = new Vector3(Random.Range(-1f, 1f) * data.positionVariance.x,
                                                         Random.Range(-1f, 1f) * data.positionVariance.y, 
                                                         Random.Range(-1f, 1f) * data.positionVariance.z);
                    GameObject dooberInstance = (GameObject) Instantiate(prefab, this.transform.position + this.spawnOffset + positionOffset, Quaternion.identity);
                    Quaternion rotation = Quaternion.AngleAxis(arcOffset, Vector3.back);
                    Vector2 muzzleVelocity = rotation * data.muzzleDirection;
                    // The scaled vector is passed to Fire, which in the base behaviour applies it
                    // as a 2D force.
                    muzzleVelocity *= data.initialVeclocity;
                    DooberBehaviour behaviour = dooberInstance.GetComponent<DooberBehaviour>();
                    if (behaviour != null)
                    {
                        // Receiver is set before Fire so the doober knows its target from the
                        // start.
                        behaviour.Receiver = receiver;
                        behaviour.Fire(muzzleVelocity);
                    }
                    doobers.Add(dooberInstance);
                    // This needs an enabled DooberManagerSingleton whose object also carries a
                    // DooberManager.
                    DooberManagerSingleton.Instance.GetComponent<DooberManager>().AddDoober(dooberInstance);
                }
            }
        }
        return doobers;
    }
}
