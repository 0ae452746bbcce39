/*
 * Holds a single static context that Initialise creates and logs; Instance is null until
 * Initialise is called.
 */
using UnityEngine;

public class SnowTycoon
{
	private static SnowTycoon m_instance = null;
	public static SnowTycoon Instance { get { return m_instance; } }

	//--------------------------------------------------------------------------
	
	public static void Initialise()
	{
        Debug.Log("----------------------------------------------");
		Debug.Log("SnowTycoon context is initialising");
		// Each call replaces the previous instance.
		m_instance = new SnowTycoon();
	}
}
