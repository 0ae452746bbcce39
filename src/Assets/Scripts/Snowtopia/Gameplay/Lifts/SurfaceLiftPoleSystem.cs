/*
 * Each frame, places a ground anchor under a lift pole's pivot and stretches the pole vertically
 * toward a target anchor. While seat 0 is empty, the anchor sits BaseHeight below the pivot; once
 * that seat is taken, it drops onto the terrain under the pivot.
 */
using DORBEDEX.Unity;
using UnityEngine;

[ExecuteInEditMode]
public class SurfaceLiftPoleSystem : MonoBehaviour
{
    public GameObject ScalablePoleObject;
    public Transform ScalablePolePivot;
    public Transform ScalablePoleBaseBottomAnchor;
    public Transform ScalablePoleTargetAnchor;
    public Transform GroundAnchor;
    public Transform Seat;

    public float BaseHeight = 1;

    private LiftChairComponent m_chairCmp;

    void Start()
    {
        m_chairCmp = GetComponent<LiftChairComponent>();
    }

    public void Update()
    {
        // A missing chair component counts as an empty seat.
        if (m_chairCmp == null || m_chairCmp.SeatTaken[0] == false)
        {
            var groundPos = World.Terrain.Project(ScalablePolePivot.position.ToHorizontal());

            GroundAnchor.position = ScalablePolePivot.position - BaseHeight * Vector3.up;
        }
        else
        {
            var anchorPos = World.Terrain.Project(ScalablePolePivot.position.ToHorizontal());

            GroundAnchor.position = anchorPos;
        }

        var scaleHeight = ScalablePolePivot.position.y - ScalablePoleTargetAnchor.position.y;
        var baseHeight = ScalablePolePivot.position.y - ScalablePoleBaseBottomAnchor.position.y;

        // Y scale is the ratio of the two drops: pivot y 10, target y 7 and base bottom y 8 give 3
        // / 2 = 1.5.
        ScalablePoleObject.transform.localScale = new Vector3(1, scaleHeight/baseHeight , 1);
    }
}
