// Stands in for NGUI's UIDrawCall: one batch of a panel's widgets that share a material.
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}

	public Material material;
}
