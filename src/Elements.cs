/*
 * Integer indices naming the first 21 element types. Counts, instance lists, prefabs and colors
 * are all indexed by these values, so their numbering matters wherever per-type arrays are read.
 */
using System;

public static class Elements
{
	public static int Spirit = 0;
	public static int Soul = 1;
	public static int Body = 2;
	public static int Fire = 3;
	public static int Water = 4;
	public static int Earth = 5;
	public static int Air = 6;
	public static int Steam = 7;
	public static int Lava = 8;
	public static int Smoke = 9;
	public static int Mud = 10;
	public static int Ice = 11;
	public static int Sand = 12;
	public static int Action = 13;
	public static int Thought = 14;
	public static int Space = 15;
	public static int Time = 16;
	public static int Plus = 17;
	public static int Minus = 18;
	public static int Life = 19;
	public static int Death = 20;
}
