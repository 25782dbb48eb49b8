/*
 * Stores shot directions for the off side and the leg side, and hands out one at random for a hit.
 * Awake fills both dictionaries and copies their values into arrays so the static getters can pick
 * one by random index. The static getters work through the instance captured in Awake. Positive x
 * values lead to the off side, negative x values to the on side, and the straight drive appears in
 * both sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotClass : MonoBehaviour {

    #region private fields
    private Dictionary<string, Vector3> offSideShotDict;
    private Dictionary<string,Vector3> onSideShotDict;
    private Vector3[] onSideShotVector;
    private Vector3[] offSideShotVector;
    private static ShotClass _instance;
    #endregion

    #region Unity

    void Awake()
    {
        _instance = this;
        CreateShotDictionary();
    }

    #region coustom functions
    private void CreateShotDictionary()
    {
        offSideShotDict = new Dictionary<string, Vector3>();
        onSideShotDict = new Dictionary<string, Vector3>();

        offSideShotDict.Add("LateCut", new Vector3(1, 0, 0));
        // These vectors are not normalized; a square cut at (1, 0, 1) is about 1.41 long, while a
        // late cut at (1, 0, 0) is 1.
        offSideShotDict.Add("SquareCut", new Vector3(1, 0, 1));
        offSideShotDict.Add("CoverDrive", new Vector3(0.5f, 0, 1));
        offSideShotDict.Add("OffDrive", new Vector3(0.2f, 0, 1));
        offSideShotDict.Add("StraightDrive", new Vector3(0, 0, 1));

        offSideShotVector = new Vector3[offSideShotDict.Count];
        offSideShotDict.Values.CopyTo(offSideShotVector, 0);

        onSideShotDict.Add("OnDrive", new Vector3(-0.2f, 0, 1));
        onSideShotDict.Add("Pull", new Vector3(-0.5f, 0, 1));
        onSideShotDict.Add("Hook", new Vector3(-1, 0, 1));
        onSideShotDict.Add("LegGlance", new Vector3(-1, 0, 0));
        onSideShotDict.Add("StraightDrive", new Vector3(0, 0, 1));

        onSideShotVector = new Vector3[onSideShotDict.Count];
        onSideShotDict.Values.CopyTo(onSideShotVector, 0);
    }
    #endregion
    #endregion 

    #region Public Methods
    public static Vector3 GetOnSideShot()
    {
        // Random.Range with integers excludes its upper bound, so every index from 0 to Length - 1
        // can be chosen.
        int index = UnityEngine.Random.Range(0, _instance.onSideShotVector.Length);
        return _instance.onSideShotVector[index];
    }
    public static Vector3 GetOffSideShot()
    {
        int index = UnityEngine.Random.Range(0, _instance.offSideShotVector.Length);
        return _instance.offSideShotVector[index];
    }
    #endregion
}
