/*
 * Version 1 save block holding a building's position and rotation.
 */
using UnityEngine;

public class SimpleBuildingParametersSaveData
{
	[SaveVersion(1)]
	public class V1 : ISaveDataBlockVersion
	{
		public Vector3 Position;
		public Vector3 Rotation;
	}
}
