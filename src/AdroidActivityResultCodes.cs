/// <summary>
/// RESULT_OK is set to -1, so CANCELED and FIRST_USER follow implicitly as 0 and 1.
/// </summary>
public enum AdroidActivityResultCodes
{
RESULT_OK = -1,
RESULT_CANCELED,
RESULT_FIRST_USER
}
