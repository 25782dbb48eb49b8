/*
 * Rebuilds the stumps by destroying the current stump object and creating a fresh copy of the
 * prefab under the stump parent. Start creates the first set only when the parent has no children.
 */
using UnityEngine;
using System.Collections;

public class StumpManager : MonoBehaviour {

    public GameObject stumpPrefab;
    public Transform stumpParent;

    public GameObject _stumpGO;
	// Use this for initialization
	void Start () 
    {
	    if(stumpParent.childCount<1)
        {
            ResetStamps(false);
        }
	}
	
    //reset the stamp
    public void ResetStamps(bool waitFlag)
    {
        StartCoroutine(StumpCoroutine(waitFlag));
    }
    // upadate the stamp after 1 second or end of this frame
    private IEnumerator StumpCoroutine(bool _flag)
    {
        // After a wicket the one-second wait leaves the broken stumps in view; the first setup
        // waits only until the end of the frame.
        if(_flag)
            yield return new WaitForSeconds(1f);
        else
            yield return new WaitForEndOfFrame();
        if (_stumpGO != null)
        {
            DestroyObject(_stumpGO);
        }
        _stumpGO = Object.Instantiate(stumpPrefab);
        _stumpGO.transform.SetParent(stumpParent);
        _stumpGO.transform.localPosition = Vector3.zero;
    }
}
