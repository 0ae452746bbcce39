/*
 * Gives interface tools empty virtual handlers for start, end, update, click and cancel, plus a
 * Finished flag that only subclasses can set.
 */
using UnityEngine;
using DORBEDEX.Unity.Geometry.Polygon;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity;

public class BaseInterfaceTool : IInterfaceTool
{
    public bool Finished { get; protected set; }

    public virtual void Start() { }

    public virtual void End() { }

    public virtual void OnUpdate(InterfaceToolContext context) { }

    public virtual void OnClick(InterfaceToolContext context) { }

    public virtual void OnCancel(InterfaceToolContext context) { }
}
