using UnityEngine;

public class Destroyer : MonoBehaviour {

    private bool enableDestroyer;

    // Use this for initialization
    void Start()
    {
        EnableDestroyer = true;
    }

    /// <summary>
    /// enable ball detroyer script
    /// when player misses the shot ball will hit behind the hit window
    /// this window will destroy the ball
    /// disabled from BatManager when batsman hits the ball, in this case ball might be behind the hit window
    /// </summary>
    public bool EnableDestroyer
    {
        get { return enableDestroyer; }
        set { enableDestroyer = value; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Ball") && EnableDestroyer)
        {
            Destroy(other.gameObject);
        }

    }
    void OnCollisionEnter(Collision other)
    {
        if (other.collider.CompareTag("Ball"))
        {
            Destroy(other.gameObject);
        }
    }

}
