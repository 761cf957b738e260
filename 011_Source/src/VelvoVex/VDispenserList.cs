using System;
using System.Collections.Generic;

namespace VelvoVex
{
    /// <summary>Lista dei dispenser (VDispenser.ParentList).</summary>
    public class VDispenserList : List<VDispenser>
    {
    }
}
