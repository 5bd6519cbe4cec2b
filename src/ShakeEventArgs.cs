/*
 * Event data naming the ShakeType of a shake event.
 */
using System;
using UnityEngine;

public class ShakeEventArgs : EventArgs
{
	public ShakeType type;
	
	public ShakeEventArgs(ShakeType type)
	{
		this.type = type;
	}
}
