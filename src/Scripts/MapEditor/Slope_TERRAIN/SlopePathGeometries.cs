/*
 * Records the control points placed while drawing a slope, together with the snapped start and
 * end. SlopeCreationPoints keeps Points and Virtual as parallel lists of equal length, flagging
 * which points were added as virtual. The builder mutates a shared instance: each Start method
 * resets the lists before adding the first point, and each End method appends the final one. A
 * start without a direction gets one once a second point exists, and removing points unwinds
 * trailing virtual points and the end.
 */
using DORBEDEX.Unity.Geometry.Curves;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlopeCreationPoints
{
  public SlopePathExtremity Start;
  public SlopePathExtremity End;
  public List<CurveControlPoint2D> Points;
  public List<bool> Virtual;

  public SlopeCreationPoints()
  {
    Start = null;
    End = null;
    Points = new List<CurveControlPoint2D>();
    Virtual = new List<bool>();
  }
}

public class SlopeCreationPointsBuilder
{
  private SlopeCreationPoints m_creationPoints;

  public SlopeCreationPointsBuilder(SlopeCreationPoints creationPoints)
  {
    m_creationPoints = creationPoints;
  }

  public void StartOnPath(PathSnapInfo pathSnap)
  {
    // Each start clears both lists, so starting again discards earlier points.
    m_creationPoints.Points.Clear();
    m_creationPoints.Virtual.Clear();
    Core.Debug["Slope/Creation"].Log.Write("StartOnPath");
    m_creationPoints.Start = new SlopePathExtremity()
    {
      Path = pathSnap.Path,
      PathNode = pathSnap.PathNode,
      Position = pathSnap.Position,
      PathTime = pathSnap.Time,
      HasDirection = true
    };
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = pathSnap.Position,
      Direction = pathSnap.Direction
    });
    m_creationPoints.Virtual.Add(false);
  }

  public void StartOnZone(ZoneSnapInfo zoneSnap)
  {
    m_creationPoints.Points.Clear();
    m_creationPoints.Virtual.Clear();
    Core.Debug["Slope/Creation"].Log.Write("StartOnZone");
    m_creationPoints.Start = new SlopePathExtremity()
    {
      AreaGroup = zoneSnap.AreaGroup,
      Position = zoneSnap.Position,
      HasDirection = true
    };
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = zoneSnap.Position,
      Direction = zoneSnap.Normal
    });
    m_creationPoints.Virtual.Add(false);
  }

  public void StartAtPosition(Vector2 position)
  {
    m_creationPoints.Points.Clear();
    m_creationPoints.Virtual.Clear();
    Core.Debug["Slope/Creation"].Log.Write("StartAtPosition");
    m_creationPoints.Start = new SlopePathExtremity()
    {
      Position = position,
      HasDirection = false
    };
    // The direction stays at its default until a second point is added.
    m_creationPoints.Points.Add(new CurveControlPoint2D() { Position = position });
    m_creationPoints.Virtual.Add(false);
  }

  public void AddVirtualPoint(Vector2 position, Vector2 direction)
  {
    Core.Debug["Slope/Creation"].Log.Write("AddVirtualPoint");
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = position,
      Direction = direction
    });
    m_creationPoints.Virtual.Add(true);
    // With a directionless start, the first point's direction is set to the unit vector toward the
    // second once there are exactly two points; e.g. (0,0) then (3,4) gives (0.6,0.8).
    if (m_creationPoints.Points.Count != 2 || m_creationPoints.Start.HasDirection)
      return;
    m_creationPoints.Points[0] = new CurveControlPoint2D()
    {
      Position = m_creationPoints.Points[0].Position,
      Direction = (m_creationPoints.Points[1].Position - m_creationPoints.Points[0].Position).normalized
    };
  }

  public void AddPoint(Vector2 position, Vector2 direction)
  {
    Core.Debug["Slope/Creation"].Log.Write("AddPoint");
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = position,
      Direction = direction
    });
    // Same first-direction rule as AddVirtualPoint, applied before the flag is added.
    if (m_creationPoints.Points.Count == 2 && !m_creationPoints.Start.HasDirection)
    {
      m_creationPoints.Points[0] = new CurveControlPoint2D()
      {
        Position = m_creationPoints.Points[0].Position,
        Direction = (m_creationPoints.Points[1].Position - m_creationPoints.Points[0].Position).normalized
      };
    }
    m_creationPoints.Virtual.Add(false);
  }

  public void RemoveLastPoint()
  {
    Core.Debug["Slope/Creation"].Log.Write("RemoveLastPoint");
    m_creationPoints.Points.RemoveAt(m_creationPoints.Points.Count - 1);
    m_creationPoints.Virtual.RemoveAt(m_creationPoints.Virtual.Count - 1);
    // Removal recurses while the new last point is virtual, so the list always ends on a real
    // point or is empty; e.g. real, virtual, virtual, real leaves only the first real point.
    if (m_creationPoints.Virtual.Count > 0 && m_creationPoints.Virtual.Last<bool>())
      this.RemoveLastPoint();
    // Any removal clears the end, and removing the last remaining point also clears the start.
    if (m_creationPoints.End != null)
      m_creationPoints.End = null;
    if (m_creationPoints.Start == null || m_creationPoints.Points.Count != 0)
      return;
    m_creationPoints.Start = null;
  }

  public void EndOnPath(PathSnapInfo pathSnap)
  {
    Core.Debug["Slope/Creation"].Log.Write("EndOnPath");
    m_creationPoints.End = new SlopePathExtremity()
    {
      Path = pathSnap.Path,
      PathNode = pathSnap.PathNode,
      Position = pathSnap.Position,
      PathTime = pathSnap.Time,
      HasDirection = true
    };
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = pathSnap.Position,
      Direction = pathSnap.Direction
    });
    m_creationPoints.Virtual.Add(false);
  }

  public void EndOnZone(ZoneSnapInfo zoneSnap)
  {
    Core.Debug["Slope/Creation"].Log.Write("EndOnZone");
    m_creationPoints.End = new SlopePathExtremity()
    {
      AreaGroup = zoneSnap.AreaGroup,
      Position = zoneSnap.Position,
      HasDirection = true
    };
    // The direction is the negated zone normal, the reverse of what StartOnZone uses.
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = zoneSnap.Position,
      Direction = -zoneSnap.Normal
    });
    m_creationPoints.Virtual.Add(false);
  }

  public void EndAtPosition(Vector2 position, Vector2 direction)
  {
    Core.Debug["Slope/Creation"].Log.Write("EndAtPosition");
    m_creationPoints.End = new SlopePathExtremity()
    {
      Position = position,
      FreePointDirection = direction,
      HasDirection = true
    };
    m_creationPoints.Points.Add(new CurveControlPoint2D()
    {
      Position = position,
      Direction = direction
    });
    m_creationPoints.Virtual.Add(false);
  }

  /// <summary>
  /// The last point is copied, removed together with any virtual points before it, and re-added
  /// through EndAtPosition with the same position and direction.
  /// </summary>
  public void EndAtLastPoint()
  {
    Core.Debug["Slope/Creation"].Log.Write("EndAtLastPoint");
    CurveControlPoint2D curveControlPoint2D = m_creationPoints.Points.Last<CurveControlPoint2D>();
    this.RemoveLastPoint();
    this.EndAtPosition(curveControlPoint2D.Position, curveControlPoint2D.Direction);
  }
}
