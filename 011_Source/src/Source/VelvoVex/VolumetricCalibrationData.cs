using System.Windows.Forms;
using System.Xml.Serialization;
using SelbeBex;
using HERO_UnitText;
using HERO_UnitText.FileNames;
using HERO_UnitText.DbDescriptions;

namespace VelvoVex
{
    #region Enums
    public enum E_SortingMode
    {
        /// <summary>
        /// Ascendent is 0, so an unset mode is Ascendent, not None.
        /// </summary>
        Ascendent,
        Descendent,
        None,
        SortingOrderByMLs,
        Type
    }
    /// <summary>
    /// Tipo de cálculo a aplicar para determinar la tolerancia
    /// </summary>
    public enum E_ToleranceCalculationType
    {
        /// <summary>
        /// All is 0 and so is the default for an unset field.
        /// </summary>
        All,//Absoluta + Física + Porcentual
        OneConditionEnough, //Basta con que se cumpla una de las tres formas de cálculo
        OnlyPercent, //solo con la conf.porcentual
        OnlyAbsolute, //Solo la absoluta
        OnlyPhysical //Solo con la física

    }
    #endregion
}
