/*
 * Shrinks the x and y scale of each direct child so that content laid out for preferredValue units
 * fits the RectTransform's width or height minus padding on both sides; it never enlarges.
 * OnCreate measures along adjustDirection and passes that size to Adjust.
 */
using UnityEngine;

public class AdjustChildren : MonoBehaviour 
{
	public enum Direction
	{
		Horizontal,Vertical
	};
	
	[SerializeField]
	private Direction adjustDirection;
	
	[SerializeField]
	private float padding;
	
	[SerializeField]
	private float preferredValue = 1080;
	
	public float ScaleValue{get; private set;}
	
	void OnCreate()
	{
		RectTransform rect=transform.GetComponent<RectTransform>();
		switch(adjustDirection)
		{
			case Direction.Horizontal:
				Adjust(rect.rect.width);
				break;
				
			case Direction.Vertical:
				Adjust(rect.rect.height);
				break;
		}
	}
	
	public void Adjust(float currentValue)
	{
		// Example: width 900, padding 30 and preferred 1080 give 840/1080 ≈ 0.78; a width of 1200
		// gives more than 1, so ScaleValue becomes 1 and the children are left as they are.
		float scale = (currentValue - padding * 2)/ preferredValue;
		if(scale >= 1)
		{
			ScaleValue = 1;
			return;
		}
		
		ScaleValue = scale;
		foreach(Transform t in transform)
		{
			Vector3 scaling = t.localScale;
			t.localScale = new Vector3(scaling.x*ScaleValue,scaling.y*ScaleValue,scaling.z);
		}
		
	}
}
