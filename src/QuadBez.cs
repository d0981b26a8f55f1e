/*
 * Quadratic Bézier curve from st to en, bent toward ctrl, with point and derivative evaluation and
 * a gizmo drawing of its control lines, curve and tangent.
 */
using System;
using UnityEngine;

[Serializable]
public class QuadBez
{
    public Vector3 st, en, ctrl;
    public QuadBez(Vector3 st, Vector3 en, Vector3 ctrl)
    {
        this.st = st;
        this.en = en;
        this.ctrl = ctrl;
    }
	
    public Vector3 Interp(float t)
    {
		float u = 1.0f - t;
		return u * u * st + 2.0f * u * t * ctrl + t * t * en;
    }
	
    /// <summary>
    /// Derivative of Interp, 2(1-t)(ctrl-st) + 2t(en-ctrl); at t=0 it is 2(ctrl-st).
    /// </summary>
    public Vector3 Velocity(float t) {
        return (2.0f * st - 4.0f * ctrl + 2.0f * en) * t + (2.0f * ctrl) - (2.0f * st);
    }
	
	public void GizmoDraw(float t)
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(st, ctrl);
		Gizmos.DrawLine(ctrl, en);
		
		Gizmos.color = Color.white;
		Vector3 prev = st;
		for(int i=1; i<=20; ++i)
		{
			float bt = i/20.0f;
			Vector3 curr = Interp(bt);
			Gizmos.DrawLine(curr, prev);
			prev = curr;
		}
		
		Gizmos.color = Color.blue;
		Vector3 pt = Interp(t);
		Gizmos.DrawLine(pt, pt+Velocity(t));
	}
}
