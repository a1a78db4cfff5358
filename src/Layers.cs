/// <summary>
/// Holds the physics layer numbers that collision checks compare a GameObject's layer against.
/// </summary>
public static class Layers {
    public static int Player = 8;
    public static int Element = 9;
}
