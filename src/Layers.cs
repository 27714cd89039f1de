/*
 * Caches layer indices looked up by name on first access. -999 marks a layer not yet looked up,
 * because NameToLayer returns -1 for a missing layer, and that -1 is then cached.
 */
using UnityEngine;

public class Layers 
{
	const int UnassignedValue = -999;
	
	static int defaultLayer = UnassignedValue;
	public static int DefaultLayer 
	{
		get 
		{
			if (defaultLayer == UnassignedValue) 
			{
				defaultLayer = LayerMask.NameToLayer("Default");
			}
			return defaultLayer;
		}
	}
	
	static int uiLayer = UnassignedValue;
	public static int UILayer 
	{
		get 
		{
			if (uiLayer == UnassignedValue) 
			{
				uiLayer = LayerMask.NameToLayer("UI");
			}
			return uiLayer;
		}
	}
}
