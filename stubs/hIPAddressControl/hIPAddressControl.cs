// Stand-in for WelroRel.hIPAddressControl, an outside IP-address edit control (not this product's, served by no
// registry). Only the members frmConnectionSettings uses: AllowInternalTab, AutoHeight, BorderStyle, ReadOnly,
// Text ("a.b.c.d"; "..." when empty). One TextBox holds the address text.
using System.Windows.Forms;

namespace WelroRel
{
    public class hIPAddressControl : UserControl
    {
        private readonly TextBox _Box = new TextBox();

        public hIPAddressControl()
        {
            _Box.Dock = DockStyle.Fill;
            _Box.BorderStyle = BorderStyle.None;
            _Box.TextAlign = HorizontalAlignment.Center;
            Controls.Add(_Box);
        }

        public bool AllowInternalTab { get; set; }

        public bool AutoHeight { get; set; }

        public bool ReadOnly
        {
            get { return _Box.ReadOnly; }
            set { _Box.ReadOnly = value; }
        }

        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        public override string Text
        {
            get { return _Box.Text; }
            set { _Box.Text = value; }
        }
    }
}
