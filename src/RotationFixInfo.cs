/*
 * Holds an id and two z values, set once by the constructor.
 */
using UnityEngine;


public struct RotationFixInfo
{
	public readonly int id;
	public readonly float z1;
	public readonly float z2;
	public RotationFixInfo(int id, float z1, float z2)
	{
		this.id = id;
		this.z1 = z1;
		this.z2 = z2;
	}
}
