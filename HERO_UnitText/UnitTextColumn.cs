/*
 * A grid column whose cells store a double in internal units and show and accept it in the
 * column's Unit. Each cell reads the unit from its owning column when it formats or parses, so a
 * unit set with SetUnitFormat applies to every cell's later display and entry. A cell outside such
 * a column uses a default unit with factor 1.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace HERO_UnitText
{
    /// <summary>
    /// Colonna di griglia per quantità con unità: la cella tiene il valore interno (double) e mostra/legge
    /// il valore nell'unità data da SetUnitFormat.
    /// </summary>
    public class UnitTextColumn : DataGridViewColumn
    {
        public UnitTextColumn() : base(new UnitTextCell())
        {
        }

        public Unit Unit { get; private set; } = new Unit();

        public void SetUnitFormat(Unit pUnit)
        {
            Unit = pUnit ?? new Unit();
        }
    }

    /// <summary>Cella di UnitTextColumn.</summary>
    public class UnitTextCell : DataGridViewTextBoxCell
    {
        public override Type ValueType
        {
            get { return typeof(double); }
        }

        private Unit CellUnit
        {
            get { UnitTextColumn lCol = OwningColumn as UnitTextColumn; return lCol != null ? lCol.Unit : new Unit(); }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Only double values are converted; null or other types fall through to the base
            // formatting.
            if (value is double) { return CellUnit.GetStringFromMl((double)value); }
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            string lText = formattedValue as string;
            // An empty entry becomes 0 rather than an error. Other text goes to GetMlFromString,
            // which parses in the current culture and throws on text that is not a number.
            if (string.IsNullOrEmpty(lText)) { return 0.0; }
            return CellUnit.GetMlFromString(lText);
        }
    }
}
