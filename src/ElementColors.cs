using UnityEngine;

/// <summary>
/// Colour lookup by element type id.
/// </summary>
public static class ElementColors  {
	
	/// <summary>
	/// Gets the color of the element.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="elementType">Element type.</param>
	public static Color GetColor(int elementType)
	{
		// Indexes the table directly; an id outside the 21 entries throws.
		return colors[elementType];
	}

	/// <summary>
	/// One colour per Elements id 0..20, in the same order.
	/// </summary>
	private static Color[] colors = {new Color(1f, 0.617f, 0f), //Orange
										new Color(0.779f, 0f, 1f), //purple
										new Color(0.075f, 1f, 0f), //green
										new Color(1f, 0.103f, 0f), //red
										new Color(0f, 0.462f, 1f), //blue
										new Color(0.095f, 0.041f, 0f), //D. Brown
										new Color(0.867f, 0.867f, 0f), //Yellow
										new Color(0.816f, 0.816f, 0.816f),//Light Grey
										new Color(0.588f, 0f, 0f), //Dark Red
										new Color(0.213f, 0.213f, 0.213f), //Dark grey
										new Color(0.199f, 0.078f, 0f), //Dark brown
										new Color(0.191f, 0.996f, 1f), //light blue
										new Color(1f, 0.747f, 0.411f), //Light orange
										new Color(0.958f, 1f, 0.566f), //Light yellow
										new Color(0.357f, 0.169f, 0.36f), //Dak pink
										new Color(0f, 0f, 0f), //Black
										new Color(0.062f, 0.05f, 0.382f), //Navy
										new Color(0.06f, 0.301f, 0f), //Dark green
										new Color(0.235f, 0.024f, 0f), //Brown red
										new Color(1f, 0.5f, 0.5f), //Pink white
										new Color(0.191f, 0.184f, 0.375f)}; //Dark Blue
}
