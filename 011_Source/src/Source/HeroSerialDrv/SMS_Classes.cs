namespace VelvoVex
{
    public enum E_SMSPLiftArg
    {
        Up = 'U',
        Down = 'D',
    }
}
