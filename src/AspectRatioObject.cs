/*
 * Moves an object, or its children, by a per-aspect-ratio vector chosen from the screen shape.
 * Start fixes the aspect bucket and records the world, local and child positions, and Update
 * rebuilds the position from those records every frame. There are three modes. In child mode each
 * child's start position is scaled. With use_native_offset the vector is added to the start
 * position. Otherwise the start position is scaled. Outside child mode the result can then be
 * snapped to camera viewport edges before it is written to the world or local transform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu ("Common/AspectR Object")]
public class AspectRatioObject : MonoBehaviour 
{
	public enum ALIGNS_H {NONE, LEFT, RIGHT}
	public enum ALIGNS_V {NONE, TOP, BOTTOM}
	public bool use_native_offset = false;
	public bool scale_offset_the_childs = false;
	public bool transform_local = false;
	public Vector3 pos_scale_4_3 = Vector3.one;
	public Vector3 pos_scale_3_2 = Vector3.one;
	public Vector3 pos_scale_16_10 = Vector3.one;
	public Vector3 pos_scale_16_9 = Vector3.one;
	public Camera align_camera;
	public AspectRatioObject.ALIGNS_H horizontal_align;
	public float offsetH = 0f;
	public AspectRatioObject.ALIGNS_V vertical_align = AspectRatioObject.ALIGNS_V.NONE;
	public float offsetV = 0f;
	
	
	/// <summary>
	/// Start-time world and local positions; the non-child branches of Update build from these
	/// rather than the current transform, so results do not accumulate frame to frame.
	/// </summary>
	private Vector3 defpos;
	private Vector3 defpos_loc;
	/// <summary>
	/// Set once in Start, so later screen size changes do not change the chosen vector.
	/// </summary>
	private int ar;
	public const int AR_43 = 0;
	public const int AR_32 = 1;
	public const int AR_1610 = 2;
	public const int AR_169 = 3;
	
	private List<Vector3> childpos; 
	private bool scale_offset_the_childs_old = false;
	
	/// <summary>
	/// Maps the screen's width/height ratio to one of the AR_ constants by nearest distance.
	/// </summary>
	public static int CalculateAspect()
	{
		int ar = 0;
		float ar_16_9 = 16f/9f;
		float ar_4_3 = 4f/3f;
		float ar_3_2 = 3f/2f;
		float ar_16_10 = 16f/10f;
		float ratio=(float)Screen.width/Screen.height;
		float ar_4_3err=Mathf.Abs(ar_4_3 - ratio);
		float ar_3_2err=Mathf.Abs(ar_3_2 - ratio);
		float ar_16_10err=Mathf.Abs(ar_16_10 - ratio);
		float ar_16_9err=Mathf.Abs(ar_16_9 - ratio);
		
		// Each test needs a strict win over all three others, so any tie falls through to AR_32,
		// as does a zero screen height, which makes every error infinite or NaN. Example:
		// 1920x1080 gives 1.778, error 0 against 16:9, so AR_169.
		if((ar_4_3err < ar_16_9err && ar_4_3err < ar_16_10err && ar_4_3err < ar_3_2err))
			ar=AspectRatioObject.AR_43;
		else if((ar_16_10err < ar_16_9err && ar_16_10err < ar_4_3err && ar_16_10err < ar_3_2err))
			ar=AspectRatioObject.AR_1610;
		else if((ar_16_9err < ar_4_3err && ar_16_9err < ar_16_10err && ar_16_9err < ar_3_2err))
			ar=AspectRatioObject.AR_169;
		else
			ar=AspectRatioObject.AR_32;
		
		return ar;
	}
	
	
	void Start () 
	{
		ar=CalculateAspect();
		defpos=transform.position;
		defpos_loc = transform.localPosition;
		scale_offset_the_childs_old = scale_offset_the_childs;
		LoadChilds();
	}
	
	void LoadChilds()
	{
		childpos = new List<Vector3>();
		for (int i=0; i < transform.childCount; i++) 
		{
			childpos.Add(transform.GetChild(i).localPosition);
		}
	}
	
	
	void Update () 
	{
		Vector3 npos = Vector3.zero;
		
		if (scale_offset_the_childs)
		{
			for (int i=0; i < transform.childCount; i++) 
			{
				// childpos is indexed by the current child count, so there must be no more
				// children than when LoadChilds ran. Example: start position (10,4,0) with
				// pos_scale (1.2,1,1) becomes (12,4,0).
				npos=childpos[i];
				
				switch(ar)
				{
				case AR_43:
					npos.Scale(pos_scale_4_3);
					break;
				case AR_32:
					npos.Scale(pos_scale_3_2);
					break;	
				case AR_1610:	
					npos.Scale(pos_scale_16_10);
					break;
				case AR_169:
					npos.Scale(pos_scale_16_9);
					break;
				}
				
				Vector3 cpos=transform.GetChild(i).localPosition;
				if (cpos.x!=npos.x || cpos.y!=npos.y || cpos.z!=npos.z)
					transform.GetChild(i).localPosition = npos;
			}
		}
		else if (use_native_offset) 
		{

			// This overwrites the stored local start permanently, so in local mode the offset
			// vector alone becomes the local position.
			if (transform_local)
				defpos_loc = Vector3.zero;

			switch(ar)
			{
			case AR_43:
				npos=pos_scale_4_3;
				break;
			case AR_32:
				npos=pos_scale_3_2;
				break;	
			case AR_1610:	
				npos=pos_scale_16_10;
				break;
			case AR_169:
				npos=pos_scale_16_9;
				break;
			}
			
			// Example: defpos (100,50,0) plus pos_scale_16_9 (20,0,0) gives (120,50,0).
			if (transform_local)
				npos += defpos_loc;
			else
				npos += defpos;
			
		} 
		else
		{
			// Example: defpos (100,50,0) scaled by (1.2,1,1) gives (120,50,0).
			if (transform_local)
				npos = defpos_loc;
			else
				npos = defpos;
			switch(ar)
			{
			case AR_43:
				npos.Scale(pos_scale_4_3);
				break;
			case AR_32:
				npos.Scale(pos_scale_3_2);
				break;	
			case AR_1610:	
				npos.Scale(pos_scale_16_10);
				break;
			case AR_169:
				npos.Scale(pos_scale_16_9);
				break;
			}			
		}
		
		
		if (!scale_offset_the_childs) {
			if (transform_local) {
				if (horizontal_align != ALIGNS_H.NONE || vertical_align != ALIGNS_V.NONE)
				{
					// This check runs every frame and returns before any write, so the object
					// stays where it is while both are set.
					Debug.LogError ("AspectRatioObject ERROR: 'transform_local' + 'align' is not compatible!");
					return;
				}
			}

			// With neither transform_local nor an alignment, npos is computed but never written to
			// the transform.
			if (transform_local) {
				
				Vector3 cpos2 = transform.localPosition;
				if (cpos2.x!=npos.x || cpos2.y!=npos.y || cpos2.z!=npos.z)
					transform.localPosition = npos;
				
			} else if (horizontal_align != ALIGNS_H.NONE || vertical_align != ALIGNS_V.NONE) {
				
				Vector3 lb = Vector3.zero;
				Vector3 rt = Vector3.zero;
				// World points of the camera's bottom-left and top-right viewport corners, so
				// align_camera must be assigned whenever an alignment is chosen. LEFT and BOTTOM
				// offsets push inward from lb, RIGHT and TOP offsets inward from rt, and an axis
				// with no alignment keeps the value computed above.
				lb = align_camera.ViewportToWorldPoint (Vector3.zero);
				rt = align_camera.ViewportToWorldPoint (Vector3.one);
				
				if(horizontal_align == ALIGNS_H.LEFT)
					npos.x = lb.x + offsetH;
				if(horizontal_align == ALIGNS_H.RIGHT)
					npos.x = rt.x - offsetH;
				if(vertical_align == ALIGNS_V.BOTTOM)
					npos.y = lb.y + offsetV;
				if(vertical_align == ALIGNS_V.TOP)
					npos.y = rt.y - offsetV;
				
				Vector3 cpos3 = transform.position;
				if (cpos3.x!=npos.x || cpos3.y!=npos.y || cpos3.z!=npos.z)
					transform.position = npos;
			} 
		}
	}
}
