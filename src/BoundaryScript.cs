/*
 * Destroys any object tagged Ball as it leaves this trigger volume.
 */
using UnityEngine;

public class BoundaryScript : MonoBehaviour {

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Ball"))
        {
            Destroy(other.gameObject);
        }
    }
}
