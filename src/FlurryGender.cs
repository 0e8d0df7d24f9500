/// <summary>
/// Two gender values: MALE is 0 and FEMALE is 1.
/// </summary>
public enum FlurryGender
{
	MALE = 0,
	FEMALE = 1,
}
