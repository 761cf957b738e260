namespace TelbeLia
{
    /// <summary>
    /// ToleranceBased is 0 and is the default; the notes on each value say which cell suits it.
    /// </summary>
    public enum E_PCPGravimetricLowSpeedSelectionMode
    {
        ToleranceBased = 0,  //da usare celle di carico che si arrestano con la vibrazione (tipo Valence)
        AlwaysLowestOne = 1  //da usare con celle che ad ogni misura variano il peso indicato, 
    }
}
