/// <summary>
/// Immutable requirement for a number of units of one element type.
/// </summary>
public class ElementCost
{
	public readonly int elementType;
	public readonly int cost;

	public ElementCost(int elementType, int cost)
	{
		this.elementType = elementType;
		this.cost = cost;
	}
}
