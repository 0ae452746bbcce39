using UnityEngine;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using DORBEDEX;

/// <summary>
/// Context given to each tool, when it is updated
/// </summary>
public class InterfaceToolContext
{
    /// <summary>
    /// Does the cursor pointing to a position in the world ?
    /// </summary>
    public bool HasCursorPosition = false;
    
    /// <summary>
    /// Position of the cursor in horizontal surface
    /// </summary>
    public Vector2 CursorPosition2D = new Vector2();
    
    /// <summary>
    /// Position of the cursor in the world
    /// </summary>
    public Vector3 CursorPosition3D = new Vector3();

    /// <summary>
    /// Whether the mouse cursor is over the GUI (so that it can prevent the tool from interacting with the world
    /// while the player is clicking the GUI for instance)
    /// </summary>
    public bool MouseIsOverGUI = false;
}

/// <summary>
/// Manages all interface tools that can be used by the player
/// </summary>
[System.Serializable]
public class InterfaceToolSystem
{
    /// <summary>
    /// The default tool that will be returned to once the current tool finishes
    /// </summary>
    public IInterfaceTool DefaultTool { get; set; }

    /// <summary>
    /// Which terrain will tools be able to affect
    /// </summary>
    public TargetType Target { get; set; }

    /// <summary>
    /// When using a target collider, this collider will be used
    /// </summary>
    public Collider TargetCollider { get; set; }

    /// <summary>
    /// Current tool being used
    /// </summary>
    [ShowInInspector]
    private IInterfaceTool m_currentTool;

    /// <summary>
    /// Instance of the terrain component
    /// </summary>
    private HeightmapTerrainComponent m_terrainCmp;

    /// <summary>
    /// Debug mode in which we can use tools on certain situations that are not realizable
    /// but are good for debug
    /// </summary>
    private InputKeyCombiner m_toggleDebugInterface;

    /// <summary>
    /// Whether the world is raycast to refresh the tool context
    /// </summary>
    private bool m_state = true;

    /// <summary>
    /// Last context computed for the tools
    /// </summary>
    private InterfaceToolContext m_lastToolContext = new InterfaceToolContext();

    /// <summary>
    /// Default constructor
    /// </summary>
    public InterfaceToolSystem()
    {
        // Tools target the terrain unless told otherwise.
        Target = TargetType.Terrain;
    }

    public void Update()
    {
        // With no tool set, there is no raycast and no input handling.
        if (m_currentTool == null)
            return;

        InterfaceToolContext context = null;

        // When m_state is false, the last context is reused, so the cursor position freezes.
        if (m_state)
        {
            // Raycast against world to know what the player is pointing at

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Target == TargetType.Terrain)
            {
                context = RaycastTerrain(ray);
            }
            else if (Target == TargetType.HorizontalPlane)
            {
                context = RaycastGround(ray);
            }
            else if (Target == TargetType.Collider && TargetCollider != null)
            {
                context = RaycastCollider(ray, TargetCollider);
            }
            else
            {
                // A Collider target with no TargetCollider gives an empty context with
                // HasCursorPosition false.
                context = new InterfaceToolContext();
            }

            m_lastToolContext = context;
        }

        // This is the cached object, so writing MouseIsOverGUI below also changes
        // m_lastToolContext.
        context = m_lastToolContext;

        // Having mouse above the gui
        bool mouseIsOverGUI = false;
        if (UnityEngine.EventSystems.EventSystem.current != null)
        {
            mouseIsOverGUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }
        // Refreshed every frame, even when the raycast is skipped.
        context.MouseIsOverGUI = mouseIsOverGUI;

        // Updates the tool
        m_currentTool.OnUpdate(context);

        // Clicks over the GUI never reach the tool.
        if (!mouseIsOverGUI)
        {
            // Clicks the tool
            if (Input.GetMouseButtonDown(0))
            {
                // Button 0 is the left mouse button; button 1 below is the right.
                m_currentTool.OnClick(context);
            }
            
            // Cancels the tool
            if (Input.GetMouseButtonDown(1))
            {
                m_currentTool.OnCancel(context);
            }
        }

        // Resets the tool to default if it is finished
        if (m_currentTool.Finished)
        {
            // SetTool ends the finished tool before starting the default one.
            this.SetTool(DefaultTool);
        }
    }

    public InterfaceToolContext RaycastTerrain(Ray ray)
    {
        InterfaceToolContext context = new InterfaceToolContext();

        // The terrain is cached once found; the lookup repeats each call while it is missing.
        if (m_terrainCmp == null)
        {
            m_terrainCmp = GameObject.FindObjectOfType<HeightmapTerrainComponent>();
        }

        if (m_terrainCmp == null)
        {
            // Terrain is not available, can happen in transitions
            return context;
        }

        // Raycast the terrain
        int ignoreLayerSand = (1 << LayerMask.NameToLayer("Terrain"))|(1<<LayerMask.NameToLayer("Terrain - Obstacle"));
        RaycastHit hit2D;
        // Only hits on the "Terrain" and "Terrain - Obstacle" layers count.
        bool hasCursorPosition = Physics.Raycast(ray, out hit2D, float.MaxValue, ignoreLayerSand);
        if (hasCursorPosition)
        {
            context.HasCursorPosition = true;
            context.CursorPosition3D = hit2D.point;
            context.CursorPosition2D = VectorHelper.ToHorizontal(hit2D.point);
        }

        return context;
    }

    public InterfaceToolContext RaycastGround(Ray ray)
    {
        // Intersects the ray with the plane y = 0. For example, origin y 10 and direction y -0.5
        // give distance 20, and 10 - 0.5 × 20 = 0.
        var point = ray.origin + ray.direction * ray.origin.y / Mathf.Abs(ray.direction.y);

        // HasCursorPosition is always true for the ground plane.
        return new InterfaceToolContext() { HasCursorPosition = true, CursorPosition3D = point, CursorPosition2D = VectorHelper.ToHorizontal(point) };
    }

    public InterfaceToolContext RaycastCollider(Ray ray, Collider collider)
    {
        InterfaceToolContext context = new InterfaceToolContext();

        // Raycast the collider
        RaycastHit hit2D;
        // Collider.Raycast tests only this collider and ignores layer masks.
        bool hasCursorPosition = collider.Raycast(ray, out hit2D, float.MaxValue);
        if (hasCursorPosition)
        {
            context.HasCursorPosition = true;
            context.CursorPosition3D = hit2D.point;
            context.CursorPosition2D = VectorHelper.ToHorizontal(hit2D.point);
        }

        return context;
    }

    /// <summary>
    /// Sets the active tool
    /// </summary>
    public void SetTool(IInterfaceTool tool)
    {
        // The current tool is ended before the new one starts, even when the same tool is passed
        // again.
        if (m_currentTool != null)
        {
            m_currentTool.End();

            m_currentTool = null;
        }

        if (tool != null)
        {
            m_currentTool = tool;
            m_currentTool.Start();
        }
        else
        {
            // Default tool
            if (this.DefaultTool != null)
                this.SetTool(DefaultTool);
        }
    }

}
