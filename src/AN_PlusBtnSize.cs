/// <summary>
/// Four size options, small, medium, tall and standard, with explicit values 0 to 3.
/// </summary>
public enum AN_PlusBtnSize
{
SIZE_SMALL = 0,
SIZE_MEDIUM = 1,
SIZE_TALL = 2,
SIZE_STANDARD = 3
}
