/*
 * Two helpers. A MeshBuilder extension projects a Bounds2D's four corners through a terrain
 * service and draws them as a contour at a given height. A translation lookup returns the I2
 * translation, falling back to a default string or to the key itself.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using System.Collections.Generic;
using UnityEngine;

public static class DebugRendererExtensions
	{
		public static void Bounds2D(this MeshBuilder meshBuilder, Bounds2D bounds, float height, ITerrainService projector)
		{
			// Returns before projecting any corner when the builder is disabled.
			if (!meshBuilder.Enabled)
			{
				return;
			}
			List<Vector3> list = new List<Vector3>();
			list.Add(projector.Project(new Vector2(bounds.Min.x, bounds.Min.y)));
			list.Add(projector.Project(new Vector2(bounds.Min.x, bounds.Max.y)));
			list.Add(projector.Project(new Vector2(bounds.Max.x, bounds.Max.y)));
			list.Add(projector.Project(new Vector2(bounds.Max.x, bounds.Min.y)));
			meshBuilder.Contour3D(list, height);
		}
	}

public class LocalizationUtils
{
	public static string GetTranslation(string a_key, string a_default = "")
    {
		string l_tr = "";
	    if (!I2.Loc.LocalizationManager.TryGetTranslation(a_key, out l_tr))
		{
			// A null or empty default falls back to the key, so a missing key with no default
			// returns the key text.
			l_tr = string.IsNullOrEmpty(a_default) ? a_key : a_default;
	    }
		return l_tr;
	}
}
