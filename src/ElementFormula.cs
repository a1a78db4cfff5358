/*
 * A recipe that yields generatedElementType in a given amount, with a priority. It counts as met
 * once every listed cost is held, and MeetsCost checks a per-type count array for that.
 */
using UnityEngine;

public class ElementFormula {
	public readonly int priority;
	public readonly int generatedElementType;
	public readonly float generatedAmount;
	public readonly ElementCost[] cost;

	public ElementFormula(int priority, int generatedElementType, float generatedAmount, params ElementCost[] cost)
	{
		this.priority = priority;
		this.generatedElementType = generatedElementType;
		this.generatedAmount = generatedAmount;
		this.cost = cost;
	}

	public bool MeetsCost(int[] elementCollection)
	{
	    // A formula with no costs is never met.
	    if (cost == null || cost.Length == 0)
	    {
	        return false;
	    }

        for (int i = 0; i < cost.Length; i++)
	    {
	        var cost = this.cost[i];
	        if (elementCollection[cost.elementType] < cost.cost)
	        {
	            return false;
	        }
	    }
	    
		return true;
	}
}
