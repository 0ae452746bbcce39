/*
 * When its object is selected, samples terrain height on a ResolutionX by ResolutionY grid
 * spanning Width by Height around the object. It then draws a wire box covering the range of
 * sampled heights.
 */
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using System.Linq;
using UnityEngine;
using Random = System.Random;

[ExecuteInEditMode]
public class ProceduralRock : ObstacleComponent
{
    [TitleGroup("Parameters - Terrain")]
    public float CliffAngle = 40;

    [TitleGroup("Parameters - Size")]
    public float Width = 50;
    [TitleGroup("Parameters - Size")]
    public float Height = 50;
    [TitleGroup("Parameters - Size")]
    public int ResolutionX = 5;
    [TitleGroup("Parameters - Size")]
    public int ResolutionY = 5;

    [TitleGroup("Parameters - Shape")]
    public float Offset = 4;
    [TitleGroup("Parameters - Shape")]
    public float Variation = 4;


    [TitleGroup("References")]
    [ReadOnly]
    public Mesh Mesh;

    public void Update()
    {
    }

    private void OnDrawGizmosSelected()
    {
        // Terrain height bounds
        float maxY = float.MinValue;
        float minY = float.MaxValue;

        for (int x = 0; x < ResolutionX; x++)
        {
            for (int y = 0; y < ResolutionY; y++)
            {
                // Maps grid indices 0 to ResolutionX-1 evenly onto -Width/2 to Width/2. With Width
                // 50 and ResolutionX 5 the step is 12.5, giving -25, -12.5, 0, 12.5 and 25. Both
                // resolutions need to be at least 2, or the divisor is zero.
                float xValue = x * Width / (ResolutionX - 1) - Width * 0.5f;
                float yValue = y * Height / (ResolutionY - 1) - Height * 0.5f;

                Vector3 heightVector = World.Terrain.GetExactPositionAt(transform.position.ToHorizontal() + new Vector2(xValue, yValue));
                maxY = Mathf.Max(maxY, heightVector.y);
                minY = Mathf.Min(minY, heightVector.y);
            }
        }

        // The box is centred horizontally on the object and vertically midway between the lowest
        // and highest samples, with 8 units added to the height span.
        Gizmos.DrawWireCube(new Vector3(transform.position.x, 0.5f * (maxY + minY), transform.position.z), new Vector3(Width, maxY - minY + 8, Height));
    }
}
