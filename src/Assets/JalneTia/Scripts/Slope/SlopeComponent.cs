/*
 * Scene-side part of a slope that owns its entry and exit components, its signs and the
 * intervention audio emitter. Slope's constructor calls Initialise, which hands over the slope and
 * initialises Entry and Exit. Build must come later, once the slope's NavigationPath exists: it
 * places entry, exit, signs and emitter along that path's curve, and it creates the intervention
 * sign holder that SetInterventionSign needs.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using DORBEDEX.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SlopeComponent : SerializedMonoBehaviour
{
    [HeaderAttribute("Signs - Generals")]
    [SerializeField]
    private SignsController m_SignsController;
    public SlopeEntryComponent Entry;
    public SlopeExitComponent Exit;

    /// <summary>
    /// One prefab per rating, read by Slope when it spawns its two difficulty signs; a rating with
    /// no entry or a null prefab gets no signs.
    /// </summary>
    public Dictionary<SlopeRating, GameObject> SignDifficulty;


    [HeaderAttribute("Signs - Intervention")]
    [OdinSerialize]
    Dictionary<ESlopeInterventionState, SignWidget> m_InterventionSign = new Dictionary<ESlopeInterventionState, SignWidget>();

    public StudioEventEmitterExtended InterventionFmodEmitter;

    private SignHolder m_InterventionSignHolder;

    [NonSerialized, ShowInInspector]
    private Slope m_slope;
    public Slope Slope
    {
        get { return m_slope; }
        set { m_slope = value; }
    }

    // Unity

    private void OnDestroy()
    {
        // Removes the Entry and Exit components along with this object, and drops the selection if
        // the slope being destroyed is selected.
        Destroy(Entry);
        Destroy(Exit);

        if(this.m_slope.BuildingController.Selectable.IsSelected)
        {
            Interface.SelectionService.Deselect();
        }
    }

    public void Initialise(Slope slope)
    {
        this.Slope = slope;

        this.Entry.Initialise();
        this.Exit.Initialise();
    }

    public void Build()
    {
        // Entry faces along the curve at its start and Exit at its end; the signs sit at the
        // midpoint raised 8 units, and the audio emitter follows them.
        this.Exit.transform.rotation = Quaternion.LookRotation(GetRotationForRatio(1.0f));
        this.Exit.transform.position = GetPositionForRatio(1.0f);

        this.m_SignsController.transform.position = GetPositionForRatio(0.5f);
        this.m_SignsController.transform.position = new Vector3(this.m_SignsController.transform.position.x, this.m_SignsController.transform.position.y + 8, this.m_SignsController.transform.position.z);

        this.Entry.transform.rotation = Quaternion.LookRotation(GetRotationForRatio(0.0f));
        this.Entry.transform.position = GetPositionForRatio(0.0f);

        this.m_InterventionSignHolder = new SignHolder(m_SignsController);

        // Starts with the fence in its closed setting and both not-connected signs off.
        this.SetOpenState(false);
        this.SetEntryNoConnectedStatus(false);
        this.SetExitNoConnectedStatus(false);

        this.InterventionFmodEmitter.transform.position = this.m_SignsController.transform.position;
    }

    public Vector3 GetRotationForRatio(float a_ratio)
    {
        DORBEDEX.Unity.Geometry.Curves.ICurve curve = this.m_slope.NavigationPath.Geometry.Curve;
        return curve.GetPointAtTime(a_ratio).Direction.FromHorizontal();
    }

    public Vector3 GetPositionForRatio(float a_ratio)
    {
        DORBEDEX.Unity.Geometry.Curves.ICurve curve = this.m_slope.NavigationPath.Geometry.Curve;
        // Offsets half a unit forward along the curve direction before snapping to the terrain
        // height. Build passes 0, 0.5 and 1 for start, middle and end.
        Vector2 position = curve.GetAtTime(a_ratio) + curve.GetPointAtTime(a_ratio).Direction * 0.5f;

        return World.Terrain.GetExactPositionAt(position);
    }

    /// <summary>
    /// Starts at the enum's default value, so a first call with that state is ignored unless
    /// forced.
    /// </summary>
    private ESlopeInterventionState m_previousState;

    public void SetInterventionSign(ESlopeInterventionState a_state, bool a_force = false)
    {
        if (this.m_previousState == a_state && a_force == false)
            return;
    
        this.m_previousState = a_state;
        // States without a configured sign clear the holder.
        if (m_InterventionSign.ContainsKey(a_state))
        {
            this.m_InterventionSignHolder.SetSign(m_InterventionSign[a_state]);
        }
        else
        {
            this.m_InterventionSignHolder.SetSign(null);
        }
    }

    public void SetOpenState(bool a_isOpen)
    {
        // Passes 0 to ShowFence when open and -1 when closed.
        this.Entry.ShowFence(a_isOpen ? 0 : -1);
    }

    public void SetEntryNoConnectedStatus(bool a_isNotConnected)
    {
        this.Entry.SetNotConnectedSign(a_isNotConnected);
    }

    public void SetExitNoConnectedStatus(bool a_isNotConnected)
    {
        this.Exit.SetNotConnectedSign(a_isNotConnected);
    }

    public void CreateSignDifficulty(SlopeRating a_rating)
    {
    }

    public void SetBuildingSign(bool a_state)
    {
        this.Entry.SetBuildingSign(a_state);
        this.Exit.SetBuildingSign(a_state);
    }
}
