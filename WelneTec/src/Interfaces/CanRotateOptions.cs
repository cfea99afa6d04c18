/*
 * Choices for a piece's CanRotate setting, explicitly backed by int values 0 to 2.
 */
namespace WelneTec.Interfaces
{
    public enum CanRotateOptions : int
    {
        No = 0,
        Yes = 1,
        SameAsSheet = 2,
    }
}
