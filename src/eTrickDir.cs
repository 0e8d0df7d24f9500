/// <summary>
/// Eight compass directions, numbered 0 to 7 from E; INVALID is -1 and MAX is 8.
/// </summary>
public enum eTrickDir
{
	INVALID = -1,
	E = 0,
	SE = 1,
	S = 2,
	SW = 3,
	W = 4,
	NW = 5,
	N = 6,
	NE = 7,
	MAX = 8,
}
