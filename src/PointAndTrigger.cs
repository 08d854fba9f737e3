using UnityEngine;

/// <summary>
/// An AllPrefab key and the point where it is spawned.
/// </summary>
[System.Serializable]
public class PointAndTrigger
{
    public string ObjctName;
    public Transform point;
}
