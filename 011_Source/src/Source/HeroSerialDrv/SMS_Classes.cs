/*
 * Lift argument values stored as character codes; GoUp and GoDown are aliases for Up and Down.
 */
namespace VelvoVex
{
    public enum E_SMSPLiftArg
    {
        Up = 'U',
        Down = 'D',
        GoUp = Up,
        GoDown = Down,
        NotSpecified = 0,
    }
}
