/*
 * Shows one grid row per pump: its circuit number, the colorant code of the matching canister and
 * its boost time. The edited times are written back into the settings. Load takes the parent's
 * translator if it is ready, builds the three columns and then fills the rows. Save commits any
 * pending cell edit, copies column 2 into the caller's array and assigns that array to
 * PumpBoostTime. The array passed in is changed in place, so the caller sees the new values
 * through its own reference too. Exit closes the form without reading the grid.
 */
#region Using directives

using System;
using System.Windows.Forms;

using HERO_Translater;
using HERO_UnitText;
using SelbeBex;

#endregion

namespace TelbeLia
{
    /// <summary>
    /// Boost time dedicato di ogni pompa (FrmSettings, pulsante "..." accanto al boost time di default).
    /// Il file originale manca: qui la forma più semplice, una riga per circuito; Save rimette la lista in
    /// AECSettings.PumpBoostTime, che FrmSettings poi salva (Save) e scrive sulle schede (WriteAll).
    /// </summary>
    public class FrmDedicatedPumpBoostTime : BaseFormGradient
    {
        #region Fields

        private AECSettings _Settings;
        /// <summary>
        /// This array belongs to the caller, and Save edits it in place.
        /// </summary>
        private int[] _PumpBoostTime;
        /// <summary>
        /// The number of rows requested. LoadData shows the smaller of this and the array length.
        /// </summary>
        private int _Count;

        /// <summary>
        /// The default translator, used until Load finds a ready one on the settings' parent.
        /// </summary>
        private TranslaterDrv _Translater = new TranslaterDrv();

        #endregion

        #region Constructor
        public FrmDedicatedPumpBoostTime(AECSettings pSettings, int[] pPumpBoostTime, int pCount)
        {
            InitializeComponent();
            _Settings = pSettings;
            _PumpBoostTime = pPumpBoostTime;
            _Count = pCount;
        }
        #endregion

        #region Base Form Methods

        #region PrepareDataGrid
        private void PrepareDataGrid()
        {
            try
            {
                UnitTextColumn col2;
                DataGridViewTextBoxColumn col;
                DataGridViewColumnCollection cols = dgBoostTime.Columns;
                // Clearing first lets this method run again without duplicate columns. LoadData
                // and Save address cells by index 0 to 2, so the column order must not change.
                cols.Clear();

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Circuit");
                col2.SetUnitFormat(new Unit(0, "", "", 1, 0, 3, false, true));
                col2.ReadOnly = true;
                cols.Add(col2);

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Colorant");
                col.ReadOnly = true;
                cols.Add(col);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Boost time") + " (sec)";
                col2.SetUnitFormat(new Unit(0, "sec", "sec", E_UnitShowType.NormalUnit, 1000, 1, 0, "", 0, 3, false, true));
                cols.Add(col2);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region LoadData
        private void LoadData()
        {
            try
            {
                dgBoostTime.Rows.Clear();
                // For example, _Count 8 with a 6-element array shows 6 rows.
                for (int i = 0; i < _Count && i < _PumpBoostTime.Length; i++)
                {
                    DataGridViewRow Row = dgBoostTime.Rows[dgBoostTime.Rows.Add()];
                    // Numbers are stored as double, and Save unboxes column 2 as double, so the
                    // stored type must stay double.
                    Row.Cells[0].Value = (double)(i + 1);
                    // The colorant cell stays empty when there is no parent, no canister list, or
                    // fewer canisters than pumps.
                    if (_Settings.Parent != null && _Settings.Parent.Canisters != null && i < _Settings.Parent.Canisters.Count)
                        Row.Cells[1].Value = _Settings.Parent.Canisters[i].Association.ColorantCode;
                    Row.Cells[2].Value = (double)_PumpBoostTime[i];
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #endregion

        #region Form Events

        private void FrmDedicatedPumpBoostTime_Load(object sender, EventArgs e)
        {
            try
            {
                if (_Settings.Parent != null && _Settings.Parent.Translater != null && _Settings.Parent.Translater.IsPluginReady)
                {
                    _Translater = _Settings.Parent.Translater;
                    _Translater.TranslateForm(this);
                }
                try
                {
                    // Switching TopMost off and back on applies it again. A failure here is
                    // ignored, so the grid still loads.
                    this.TopMost = false;
                    this.TopMost = true;
                }
                catch { }

                PrepareDataGrid();
                LoadData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // EndEdit commits the cell being edited, so that its value is included in the copy
                // below.
                dgBoostTime.EndEdit();
                for (int i = 0; i < dgBoostTime.Rows.Count && i < _PumpBoostTime.Length; i++)
                {
                    // The double is truncated toward zero, so 2.7 becomes 2. A cell that is not a
                    // double, such as null, throws; the form then stays open, PumpBoostTime is not
                    // assigned, and the rows already copied remain in the array.
                    _PumpBoostTime[i] = (int)(double)dgBoostTime.Rows[i].Cells[2].Value;
                }
                // Assigns the same array instance, so the settings end up holding the caller's
                // array.
                _Settings.PumpBoostTime = _PumpBoostTime;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closes without reading the grid, so the array keeps its loaded values.
            this.Close();
        }

        #endregion

        #region Component Designer generated code

        private System.Windows.Forms.DataGridView dgBoostTime;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnExit;

        /// <summary>
        /// Users cannot add or delete rows, so in Save each row index matches the array index that
        /// LoadData used.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgBoostTime = new System.Windows.Forms.DataGridView();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgBoostTime)).BeginInit();
            this.SuspendLayout();
            // 
            // dgBoostTime
            // 
            this.dgBoostTime.AllowUserToAddRows = false;
            this.dgBoostTime.AllowUserToDeleteRows = false;
            this.dgBoostTime.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgBoostTime.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgBoostTime.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgBoostTime.Location = new System.Drawing.Point(12, 12);
            this.dgBoostTime.Name = "dgBoostTime";
            this.dgBoostTime.RowHeadersVisible = false;
            this.dgBoostTime.Size = new System.Drawing.Size(376, 378);
            this.dgBoostTime.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnSave.Location = new System.Drawing.Point(148, 398);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(118, 40);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnExit.Location = new System.Drawing.Point(270, 398);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(118, 40);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // FrmDedicatedPumpBoostTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 450);
            this.Controls.Add(this.dgBoostTime);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FrmDedicatedPumpBoostTime";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dedicated pump boost time";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmDedicatedPumpBoostTime_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgBoostTime)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
