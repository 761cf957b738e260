/*
 * Declares the display modes for a quantity and the unit record itself. The record is a plain data
 * class whose members are all settable, with defaults of factor 1, first fraction 1, whole-number
 * display and empty strings.
 */
using System;

namespace HERO_UnitText
{
    /// <summary>
    /// Modo in cui una quantità viene mostrata: intero, con una frazione, ...
    /// </summary>
    public enum E_UnitShowType
    {
        shwEntire = 0,
        shwOneFract = 1,
        NormalUnit = 2,
        NoSymbol = 3,
    }

    /// <summary>
    /// Unità di misura HERO: fattore verso l'unità base, cifre mostrate, simbolo.
    /// </summary>
    [Serializable]
    public partial class Unit
    {
        public long ID { get; set; }
        public string Code { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>
        /// Factor 1 leaves the internal value unchanged; the conversion code also treats a factor
        /// of 0 as 1.
        /// </summary>
        public double Factor { get; set; } = 1;
        public int MinDigitsShown { get; set; }
        public int MaxDigitsShown { get; set; }
        public bool ByWeight { get; set; }
        public bool AutoEdit { get; set; } = true;
        public int FirstFraction { get; set; } = 1;
        public E_UnitShowType UnitShowType { get; set; } = E_UnitShowType.shwEntire;
        public string EntireSymbol { get; set; } = "";

        public Unit()
        {
        }

        /// <summary>
        /// This constructor leaves UnitShowType, FirstFraction and EntireSymbol at their defaults.
        /// The longer constructor chains here and then sets them.
        /// </summary>
        public Unit(long pID, string pCode, string pDescription, double pFactor, int pMinDigitsShown, int pMaxDigitsShown, bool pByWeight, bool pAutoEdit)
        {
            ID = pID;
            Code = pCode;
            Description = pDescription;
            Factor = pFactor;
            MinDigitsShown = pMinDigitsShown;
            MaxDigitsShown = pMaxDigitsShown;
            ByWeight = pByWeight;
            AutoEdit = pAutoEdit;
        }
    }
}
