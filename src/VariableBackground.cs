using UnityEngine;

/// <summary>
/// A background sized around its content: NGUI widgets take their size from the local scale.
/// </summary>
public class VariableBackground : MonoBehaviour
{
	// The size after the last Variable.
	public Vector3 variable;

	/// <summary>
	/// Size plus border on every side; isFixedWidth or isFixedHeight keeps that side as it is.
	/// </summary>
	public void Variable(Vector3 size, float border, bool isFixedWidth, bool isFixedHeight)
	{
		Vector3 scale = transform.localScale;
		if (!isFixedWidth)
		{
			scale.x = size.x + border * 2f;
		}
		if (!isFixedHeight)
		{
			scale.y = size.y + border * 2f;
		}
		transform.localScale = scale;
		variable = scale;
	}
}
