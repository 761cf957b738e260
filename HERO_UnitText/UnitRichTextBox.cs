/*
 * A single-line rich text box that keeps a quantity as an internal value and shows it converted
 * through the current Unit. Setting Number or calling SetUnitFormat rewrites the text. A text
 * change that parses as a number updates the internal value by multiplying by the unit's factor,
 * and it raises NumberChanged only while the box has focus.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace HERO_UnitText
{
    /// <summary>
    /// Tipo di limite applicato al numero di un UnitRichTextBox.
    /// </summary>
    public enum E_UnitLimitType
    {
        None = 0,
        Ml = 1,
        G = 2,
    }

    /// <summary>
    /// Casella di testo per una quantità con unità (006 TelbeLia FrmSettings, frmAdvCanisters): Number è il valore
    /// interno, mostrato nell'unità data da SetUnitFormat; NumberChanged scatta quando l'utente lo cambia.
    /// </summary>
    public class UnitRichTextBox : RichTextBox
    {
        private Unit _Unit = new Unit();
        private double _Number;
        /// <summary>
        /// This flag is true while Number writes the text, so OnTextChanged does not parse the
        /// rounded display back into _Number.
        /// </summary>
        private bool _Setting;

        public event EventHandler NumberChanged;

        public UnitRichTextBox()
        {
            Multiline = false;
        }

        public HorizontalAlignment Aligment { get { return SelectionAlignment; } set { SelectionAlignment = value; } }
        public bool FixedHeight { get; set; }
        public E_UnitLimitType LimitType { get; set; }
        public double MaxLimit { get; set; }
        public double MinLimit { get; set; }
        public bool MaxLimitEnable { get; set; }
        public bool MinLimitEnable { get; set; }
        public bool MaxLimitIncluded { get; set; }
        public bool MinLimitIncluded { get; set; }
        public double NumberG { get; set; }
        public double NumberMl { get; set; }
        public double SW { get; set; } = 1;
        public Font NumbersFont { get { return Font; } set { Font = value; } }
        public Font SymbolsFont { get; set; }
        public Color NumbersForeColor { get { return ForeColor; } set { ForeColor = value; } }
        public Color SymbolsForeColor { get; set; }

        /// <summary>Valore interno (nell'unità base di Unit).</summary>
        public double Number
        {
            get { return _Number; }
            set
            {
                _Number = value;
                _Setting = true;
                try { base.Text = _Unit.GetStringFromMl(value); }
                finally { _Setting = false; }
            }
        }

        public void SetUnitFormat(Unit pUnit)
        {
            _Unit = pUnit ?? new Unit();
            // Reassigning the stored value redraws it in the new unit. A null unit falls back to a
            // default unit with factor 1.
            Number = _Number;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_Setting) { return; }
            double lNumber;
            // Both ',' and '.' are read as the decimal point with invariant parsing, so with
            // Factor 1000 the text "1,5" gives 1500. Text that does not parse leaves _Number
            // unchanged and raises no event.
            string lText = (Text ?? "").Trim().Replace(',', '.');
            if (double.TryParse(lText, NumberStyles.Float, CultureInfo.InvariantCulture, out lNumber))
            {
                _Number = lNumber * (_Unit.Factor == 0 ? 1 : _Unit.Factor);
                if (Focused) { NumberChanged?.Invoke(this, EventArgs.Empty); } // only the user's edits
            }
        }
    }
}
