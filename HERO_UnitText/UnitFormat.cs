using System;
using System.Globalization;

namespace HERO_UnitText
{
    /// <summary>
    /// Conversioni e costruttore completo di Unit, come li usano i chiamanti (011 VelvoVex, 006 TelbeLia):
    /// il valore interno (ml, mm, ms, ...) diviso per Factor è il valore mostrato con MaxDigitsShown decimali.
    /// </summary>
    public partial class Unit
    {
        public double FractionFactor { get; set; } = 1;

        public Unit(long pID, string pCode, string pDescription, E_UnitShowType pUnitShowType, double pFactor, double pFractionFactor, int pFirstFraction, string pEntireSymbol, int pMinDigitsShown, int pMaxDigitsShown, bool pByWeight, bool pAutoEdit)
            : this(pID, pCode, pDescription, pFactor, pMinDigitsShown, pMaxDigitsShown, pByWeight, pAutoEdit)
        {
            UnitShowType = pUnitShowType;
            FractionFactor = pFractionFactor;
            FirstFraction = pFirstFraction;
            EntireSymbol = pEntireSymbol;
        }

        /// <summary>Numero di formato .NET per il valore mostrato.</summary>
        public string NumberFormat
        {
            get { return "0." + new string('0', Math.Max(0, MinDigitsShown)) + new string('#', Math.Max(0, MaxDigitsShown - MinDigitsShown)); }
        }

        /// <summary>Testo del valore interno (ml) nell'unità.</summary>
        public string GetStringFromMl(double pMl)
        {
            return Math.Round(pMl / (Factor == 0 ? 1 : Factor), Math.Max(0, MaxDigitsShown)).ToString(NumberFormat, CultureInfo.CurrentCulture);
        }

        /// <summary>Valore interno (ml) dal testo nell'unità.</summary>
        public double GetMlFromString(string pText)
        {
            return double.Parse(pText.Trim(), NumberStyles.Float, CultureInfo.CurrentCulture) * (Factor == 0 ? 1 : Factor);
        }
    }
}
