using System;
using System.Windows.Forms;

namespace AlbeVel
{
    /// <summary>
    /// Scan-window used by BarCodeController: shows the expected bar-code and the description,
    /// takes the bar-code from the BarCode reader (or typed by hand) and sets the result in CheckBarCodeArgs.
    /// With no expected bar-code (GetBarCode) the detected bar-code is left in myDetected.
    /// </summary>
    public partial class frmCheckBarCode : Form
    {
        #region Var prive
        private CheckBarCodeArgs _Args;
        private DrvBarCodeReader _Reader;
        #endregion

        #region Api properties
        public string myDetected = "";
        #endregion

        #region costruttori
        public frmCheckBarCode(CheckBarCodeArgs pArgs)
        {
            InitializeComponent();
            _Args = pArgs;
            _Args.CheckBarCodeResult = E_BarCodeResult.FAILED;
            lblDescription.Text = _Args.Description;
            lblExpected.Text = _Args.ExpectedBarCode;
            btnOverride.Visible = _Args.ExpectedBarCode != "";
            _Reader = new DrvBarCodeReader(this, _Args.ExpectedBarCode, _Args.Description);
            _Reader.NewBarCode += new DrvBarCodeReader.NewBarCodeEventHandler(_Reader_NewBarCode);
            _Reader.Enabled = true;
        }
        #endregion

        #region Metodi Private
        private void EndCheck(string pBarCode, E_BarCodeResult pResultOk, bool pIsOk)
        {
            myDetected = pBarCode;
            _Args.CheckBarCodeResult = pIsOk ? pResultOk : E_BarCodeResult.FAILED;
            this.Close();
        }
        #endregion

        #region Eventi
        // arriva dal timer del buffer (thread del pool): si passa al thread della finestra
        private void _Reader_NewBarCode(object sender, NewBarCodeEventArgs e)
        {
            if (CheckBarCodeArgs.ListExcludeBarcode != null && CheckBarCodeArgs.ListExcludeBarcode.Contains(e.Sbuffer)) return;
            bool isOk = _Reader.Result;
            try
            {
                this.BeginInvoke(new MethodInvoker(delegate { EndCheck(e.Sbuffer, E_BarCodeResult.SCAN_DETECTED_OK, isOk); }));
            }
            catch { }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            EndCheck(txtManual.Text, E_BarCodeResult.MANUAL_DETECTED_OK, txtManual.Text.ToUpper() == _Args.ExpectedBarCode.ToUpper());
        }

        private void btnOverride_Click(object sender, EventArgs e)
        {
            _Reader.IsOverriden = true;
            _Args.CheckBarCodeResult = E_BarCodeResult.OVERRIDEN;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _Args.CheckBarCodeResult = E_BarCodeResult.FAILED;
            this.Close();
        }

        private void frmCheckBarCode_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Reader.Enabled = false;
        }
        #endregion
    }
}
