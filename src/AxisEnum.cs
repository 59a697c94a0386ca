/// <summary>
/// Names the axes that apply: X and Y together, or either one alone.
/// </summary>
public enum AxisEnum
{

    XY, X, Y

}
