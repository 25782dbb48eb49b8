/*
 * In LateUpdate, while the game is not paused, eases the camera's rotation toward the ball after
 * SetCameraToLookBall, and toward focusPoint otherwise. ResetCameraView snaps the camera to
 * camPosB, clears the ball target and resets the batsman. Two seconds later it tweens the camera
 * to camPosA over four seconds with iTween. Unscaled time is used, so the turn is unaffected by
 * timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraScript : MonoBehaviour {

    public float smoothValue;
    public Transform focusPoint, camPosA, camPosB;

    public GameManager gameManager;

    private bool lookBool;
    private Transform target;
    private iTween tween;
    // Use this for initialization
    void Start () {
        lookBool = false;
	}

    /// <summary>
    /// update camera rotation smoothly
    /// </summary>
    void LateUpdate()
    {
        if (!gameManager.IsPaused)
        {
            // If the ball has been destroyed, target compares equal to null while lookBool is
            // still true, so neither branch runs and the rotation freezes until ResetCameraView.
            if (lookBool && target != null)
            {
                // The slerp factor is per frame; for example, smoothValue 2 at 60 fps gives about
                // 0.033, closing a small share of the remaining angle each frame.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), smoothValue * Time.unscaledDeltaTime);
            }
            else if (!lookBool)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(focusPoint.position - transform.position), smoothValue * Time.unscaledDeltaTime);
            }
        }
    }

    /// <summary>
    /// Focus on the ball
    /// </summary>
    /// <param name="_target"></param>
    public void SetCameraToLookBall(Transform _target)
    {
        target = _target;
        lookBool = true;
    }

    /// <summary>
    /// Reset the camera view and the batsman
    /// after a ball is played
    /// </summary>
    public void ResetCameraView()
    {
        // Running tweens are stopped before the position is snapped, so an earlier camera move
        // cannot keep pulling it.
        if (iTween.Count(gameObject) > 0)
        {
            iTween.Stop();
        }
        transform.position = camPosB.position;
        target = null;
        lookBool = false;
        BatManager.ResetBatManager();
        StartCoroutine(MoveCameraToFP());

    }
    IEnumerator MoveCameraToFP()
    {
        yield return new WaitForSeconds(2f);
        iTween.MoveTo(this.gameObject, iTween.Hash("position", camPosA.position, "time", 4.0f, "name", "camera"));
        StopAllCoroutines();
    }

}
