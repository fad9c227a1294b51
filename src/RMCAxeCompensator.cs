using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Keeps the axe attached to the pelvis through root-motion correction, then moves it so its grip
/// sits between both hands.
/// </summary>
public class RMCAxeCompensator : MonoBehaviour
{
	public RMCComputer rmcComputer;
	
	public Transform axeTransform;
	public Transform axeHandCenter;
	
	public Transform rightHand;
	public Transform leftHand;
	
	public float maxDot = .85f;	
	
	// Use this for initialization
	void Start ()
	{
		rmcComputer.Initialize();
	}
	
	void LateUpdate ()
	{
		// Captured before the RMC moves the pelvis, so the axe keeps its pelvis-relative offset
		// afterwards.
		Vector3 axePelvisOffset = axeTransform.position - rmcComputer.pelvis.position;
		rmcComputer.ComputeRootMotion();
		rmcComputer.ResetPelvisPosition();
		
		// Restore the distance between the axe and the pelivs, so the pelvis offset never gets changed by the RMC
		axeTransform.position = rmcComputer.pelvis.position + axePelvisOffset;
		
		if(rightHand && leftHand)
		{
			Debug.DrawLine(rightHand.position, leftHand.position, Color.cyan);
			
			Vector3 relDirectionAxe = axeTransform.forward;
			Vector3 relDirectionHands = (rightHand.position - leftHand.position).normalized;
			
			Vector3 axeHandAverage = Math.Average(rightHand.position, leftHand.position);

			Debug.DrawLine(axeHandAverage, axeHandAverage + Vector3.up * 0.05f);
			Debug.DrawLine(axeHandAverage, axeHandAverage - Vector3.up * 0.05f);
			
			Debug.DrawLine(axeHandAverage, axeHandAverage + Vector3.right * 0.05f);
			Debug.DrawLine(axeHandAverage, axeHandAverage - Vector3.right * 0.05f);			
			
			// rotate towards to hands first, because we know the hands are the best bet...
			float dot = Vector3.Dot(relDirectionAxe, relDirectionHands);
			
			
			// Re-aims only when the axe already lies within maxDot of the hand line, either way
			// round. The sign keeps the same end of the axe pointing forward.
			if(Mathf.Abs(dot) > maxDot)
			{
				float sign = Mathf.Sign(dot);
				float fac = Mathf.Ceil(Mathf.Abs(dot));
			
				Vector3 projNeg = relDirectionHands * sign * fac;
			
				Vector3 upAxe = axeTransform.up;
				Quaternion newRot = Quaternion.LookRotation(projNeg, upAxe);
				
				axeTransform.rotation = newRot;
			}
			// calc offset
			Vector3 diff = axeHandAverage - axeHandCenter.position; 
			
			axeTransform.position += diff;
		}
	}
}
