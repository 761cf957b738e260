/*
 * Lets the user review and edit a dispenser driver's canister data in a three-tab form: one grid
 * per circuit canister, one grid of external outputs, and four multicanister threshold boxes. On
 * Load the form translates itself, builds the grid columns, fills one row per driver item (row
 * index equals list index), and loads the thresholds. Cell edits are written straight into the
 * driver's objects, set a dirty flag, and the row is re-read from the model. Closing with any flag
 * set offers save, discard (reload from the driver) or cancel. `_Loading` mutes the
 * external-output row add/remove handlers while rows are filled in code.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using HERO_Translater;
using HERO_UnitText;
using SelbeBex;
using VelvoVex;

#endregion

namespace TelbeLia
{
    public class frmAdvCanisters : BaseFormGradient
    {
        #region Fields

        /// <summary>
        /// Maps each combo item's text to its enum value. The dispensing-type combo column holds
        /// only strings, so case 13 of dgCanisters_CellEndEdit turns the chosen text back into an
        /// E_DispensingType through this map. PrepareDataGrid rebuilds it on every call.
        /// </summary>
        private Dictionary<String, E_DispensingType> _DispensingTypeComboValues = new Dictionary<string, E_DispensingType>();

        /// <summary>
        /// Driver whose Canisters, Agitation, Calibration and Translater objects are edited in
        /// place. Unsaved edits therefore live in these objects until SaveData persists them or the
        /// No branch of FormClosing reloads them.
        /// </summary>
        private AECDispenser _Drv;

        /// <summary>
        /// Set by any canister cell edit, even one that changes nothing. Cleared only when
        /// Canisters.SaveAll returns true.
        /// </summary>
        private Boolean _NeedToSaveCanisters;
        /// <summary>
        /// Decides whether the colorant code, description and specific-weight cells can be edited,
        /// and whether associations are passed to SaveAll.
        /// </summary>
        private Boolean _AllowEditCode;
        /// <summary>
        /// Set by edits to columns 1–3 (colorant code, description, specific weight). It reaches
        /// SaveAll only together with _AllowEditCode.
        /// </summary>
        private Boolean _NeedToSaveAssociation;
        /// <summary>
        /// Set by external-output cell edits, row adds/removes and Validate. SaveData clears it
        /// after Agitation.Save whatever Save returns.
        /// </summary>
        private Boolean _NeedToSaveExtOutputs;
        /// <summary>
        /// Set through NumberChanged by any of the four threshold boxes, which all share one
        /// handler in InitializeComponent.
        /// </summary>
        private Boolean _NeedToSaveMultiCanister;  
        /// <summary>
        /// True while grids are filled or built in code. It stops
        /// dgExtOutputs_RowsAdded/RowsRemoved from adding or removing ExtCanisters entries for rows
        /// that were not created or deleted by the user.
        /// </summary>
        private Boolean _Loading;

        /// <summary>
        /// Local translator used until Load swaps in the driver's one, which only happens when that
        /// plugin is ready. Set to null once closing goes ahead.
        /// </summary>
        private TranslaterDrv _Translater = new TranslaterDrv();

        #endregion

        #region Constructor
        public frmAdvCanisters(AECDispenser pDrv, Boolean pAllowEditCode)
        {
            // InitializeComponent must run first because it creates the grids and boxes the rest
            // of the form uses.
            InitializeComponent();
            _Drv = pDrv;
            _AllowEditCode = pAllowEditCode;
        }
        #endregion

        #region Base Form Methods

        #region PrepareDataGrid
        /// <summary>
        /// Builds both grids' columns. The column order fixes the indexes that LoadCanisterRow,
        /// LoadExtCanisterRow and both CellEndEdit switches use. Canisters: 0 circuit, 1 code, 2
        /// description, 3 SW, 4 capacity, 5/6 level Lt/%, 7/8 minimum Lt/%, 9/10 advise Lt/%, 11
        /// display name, 12 linked canister, 13 dispensing type, 14 remote shared. Ext outputs: 0
        /// name, 1 board, 2 output, 3 on time, 4 off time, 5 pumps.
        /// </summary>
        private void PrepareDataGrid()
        {
            try
            {
                // Adding columns to dgExtOutputs, which allows user-added rows, creates its
                // new-row placeholder and raises RowsAdded. This flag keeps that event from
                // appending an ext canister.
                _Loading = true;

                DataGridViewTextBoxColumn col;
                UnitTextColumn col2;
                DataGridViewComboBoxColumn col3;
                DataGridView Grid = dgCanisters;

                // One Unit instance per kind of value, shared by every column of that kind.
                Unit LtUnit = new Unit(0, "Lt", "Lt", 1000, 1, 3, false, true);
                Unit SwUnit = new Unit(0, "sw", "g/ml", 1, 1, 9, false, true);
                Unit PercentUnit = new Unit(0, "Perc", "%", 1, 1, 2, false, true);
                Unit IntUnit = new Unit(0, "", "", 1, 0, 3, false, true);
                Unit TimeUnit = new Unit(0, "LtperMin", "Lt/min", 1, 1, 3, false, true);
                Unit SecUnit = new Unit(0, "min", "min", 60 * 1000, 0, 2, false, true);
                Unit TextUnit = new Unit(0, "", "", 1, 0, 0, false, false);

                Grid.SuspendLayout();
                DataGridViewColumnCollection cols = Grid.Columns;
                // Clearing first means a second call rebuilds the columns instead of appending
                // duplicates.
                cols.Clear();

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Circuit");
                col2.SetUnitFormat(IntUnit);
                col2.ReadOnly = true;
                cols.Add(col2);

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Colorant");
                // This column-level lock is only the default; LoadCanisterRow also sets ReadOnly
                // per cell for every row.
                col.ReadOnly = !_AllowEditCode;
                cols.Add(col);

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Description");
                col.ReadOnly = !_AllowEditCode;
                cols.Add(col);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Specific Weight");
                col2.SetUnitFormat(SwUnit);
                col2.ReadOnly = !_AllowEditCode;
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Capacity");
                col2.SetUnitFormat(LtUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Current level") + " (Lt)";
                col2.SetUnitFormat(LtUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Current level") + " (%)";
                col2.SetUnitFormat(PercentUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Minimum level") + " (Lt)";
                col2.SetUnitFormat(LtUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Minimum level") + " (%)";
                col2.SetUnitFormat(PercentUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Advise level") + " (Lt)";
                col2.SetUnitFormat(LtUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Advise level") + " (%)";
                col2.SetUnitFormat(PercentUnit);
                cols.Add(col2);

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Display name");
                cols.Add(col);

                // Shows LinkedCanisterIndex + 1 (1-based). For example, stored index 2 shows as 3,
                // and CellEndEdit subtracts 1 again.
                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Linked canister");
                col2.SetUnitFormat(TextUnit);
                cols.Add(col2);

                col3 = new DataGridViewComboBoxColumn();
                _DispensingTypeComboValues = new Dictionary<string, E_DispensingType>();
                // Each available type is cast to E_DispensingType by its underlying value, so the
                // item text is the E_DispensingType name for that same number.
                foreach ( E_PCPAvailableDispensingType dispType in E_PCPAvailableDispensingType.GetValues(typeof(E_PCPAvailableDispensingType)))
                {
                    _DispensingTypeComboValues.Add(((E_DispensingType)dispType).ToString(), (E_DispensingType)dispType);
                }
                // Undefined is appended after the available types. Dictionary.Add throws if that
                // name is already a key, and the catch below would then stop the column build.
                _DispensingTypeComboValues.Add(((E_DispensingType)E_DispensingType.Undefined).ToString(), E_DispensingType.Undefined);
                foreach (E_DispensingType dt in _DispensingTypeComboValues.Values)
                {
                    col3.Items.Add(dt.ToString());
                }
                cols.Add(col3);

                // This optional column is added last, as index 14, so all earlier indexes stay the
                // same whether or not it exists.
                if (_Drv.SharedCanisterEventsManaged)
                {
                    col2 = new UnitTextColumn();
                    col2.HeaderText = _Translater.GetString("Remote shared canister");
                    col2.SetUnitFormat(TextUnit);
                    cols.Add(col2);
                }

                dgExtOutputs.SuspendLayout();
                cols = dgExtOutputs.Columns;
                cols.Clear();

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Display Name");;
                cols.Add(col);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Board Index");
                // The board column shows BoardIndex + 1; dgExtOutputs_CellEndEdit subtracts 1 on
                // the way back.
                col2.SetUnitFormat(IntUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Output Index");
                col2.SetUnitFormat(IntUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Recirculation Time On");
                col2.SetUnitFormat(SecUnit);
                cols.Add(col2);

                col2 = new UnitTextColumn();
                col2.HeaderText = _Translater.GetString("Recirculation Time Off");
                col2.SetUnitFormat(SecUnit);
                cols.Add(col2);

                col = new DataGridViewTextBoxColumn();
                col.HeaderText = _Translater.GetString("Associated pumps");
                cols.Add(col);

                dgExtOutputs.ResumeLayout();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Reset outside the try, so the flag is cleared even after an exception.
            _Loading = false;
        }
        #endregion

        #region LoadCanisterSettings()
        /// <summary>
        /// Adds one row per canister in list order, so row n always shows _Drv.Canisters[n]. Each
        /// row is added before LoadCanisterRow runs so that its row-range check passes.
        /// </summary>
        private void LoadCanisterSettings()
        {
            try
            {
                DataGridView Grid = dgCanisters;

                Grid.SuspendLayout();
                Grid.Rows.Clear();
                for (int nRow = 0; nRow < _Drv.Canisters.Count; nRow++)
                {
                    Grid.Rows.Add();
                    LoadCanisterRow(nRow);
                }
                Grid.ResumeLayout();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message); ;
            }
        }
        #endregion

        #region LoadCanisterRow()
        /// <summary>
        /// Copies one canister into its row. Numeric values are boxed as double because CellEndEdit
        /// unboxes those cells as Double. A row index outside the grid is ignored.
        /// </summary>
        private void LoadCanisterRow(int pRowIndex)
        {
            try
            {
                if (pRowIndex >= 0 && pRowIndex < dgCanisters.Rows.Count)
                {
                    int BaseIndex = 0;
                    Canister Canister = _Drv.Canisters[pRowIndex];
                    DataGridViewRow Row = dgCanisters.Rows[pRowIndex];

                    // With BaseIndex at -1, BaseIndex + n addresses column n - 1. For example,
                    // BaseIndex + 1 is column 0 (circuit) and BaseIndex + 14 is column 13
                    // (dispensing type).
                    BaseIndex = -1;
                    Row.Cells[BaseIndex + 1].Value = (double)Canister.Circuit;
                    Row.Cells[BaseIndex + 2].Value = Canister.Association.ColorantCode;
                    Row.Cells[BaseIndex + 3].Value = Canister.Association.ColorantDescription;
                    Row.Cells[BaseIndex + 4].Value = Canister.Association.ColorantSW;
                    Row.Cells[BaseIndex + 5].Value = (double)Canister.Settings.Capacity;
                    Row.Cells[BaseIndex + 6].Value = (double)Canister.LocalData.CurrentLevel;
                    Row.Cells[BaseIndex + 7].Value = (double)Canister.LocalData.CurrentLevelPerc;
                    Row.Cells[BaseIndex + 8].Value = (double)Canister.Settings.MinimumLevel;
                    Row.Cells[BaseIndex + 9].Value = (double)Canister.Settings.MinimumLevelPerc;
                    Row.Cells[BaseIndex + 10].Value = (double)Canister.Settings.AdviseLevel;
                    Row.Cells[BaseIndex + 11].Value = (double)Canister.Settings.AdviseLevelPerc;
                    Row.Cells[BaseIndex + 12].Value = (string)Canister.CanisterName;
                    Row.Cells[BaseIndex + 13].Value = (double)(Canister.Settings.LinkedCanisterIndex + 1);
                    Row.Cells[BaseIndex + 14].Value = Canister.Settings.DefaultDispensingType.ToString();

                    // Cells 1–11 are unlocked with the default colour for a canister that is not a
                    // linked secondary, then cells 1 and 2 are locked again per _AllowEditCode. A
                    // linked secondary gets cells 1–11 locked and painted in the grid colour.
                    // Cells 0, 12 and 13 are not touched here.
                    if (!Canister.Settings.IsLinkedSecondaryCanister)
                    {
                        for (int nCell = 1; nCell < 12; nCell++)
                        {
                            Row.Cells[nCell].Style.BackColor = dgCanisters.DefaultCellStyle.BackColor;
                            Row.Cells[nCell].ReadOnly = false;
                        }
                        Row.Cells[BaseIndex + 2].ReadOnly = !_AllowEditCode;
                        Row.Cells[BaseIndex + 3].ReadOnly = !_AllowEditCode;
                    }
                    else
                    {
                        for (int nCell = 1; nCell < 12; nCell++)
                        {
                            Row.Cells[nCell].Style.BackColor = dgCanisters.GridColor;
                            Row.Cells[nCell].ReadOnly = true;
                        }
                    }
                    // 16 + BaseIndex is 15, so the write happens only when column index 14 (the
                    // remote shared canister column) exists.
                    if (_Drv.SharedCanisterEventsManaged && dgCanisters.Columns.Count >= 16 + BaseIndex)
                    {
                        Row.Cells[15 + BaseIndex].Value = (double)Canister.Settings.SharedCanisterNumberOnServer;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message); ;
            }
        }
        #endregion

        #region LoadExtCanisterSettings()
        /// <summary>
        /// `_Loading` keeps Rows.Clear and Rows.Add from mirroring row changes into
        /// _Drv.Agitation.ExtCanisters.
        /// </summary>
        private void LoadExtCanisterSettings()
        {
            try
            {
                _Loading = true;
                DataGridView Grid = dgExtOutputs;

                Grid.SuspendLayout();
                Grid.Rows.Clear();
                for (int nRow = 0; nRow < _Drv.Agitation.ExtCanisters.Count; nRow++)
                {
                    Grid.Rows.Add();
                    LoadExtCanisterRow(nRow);
                }
                Grid.ResumeLayout();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message); ;
            }
            _Loading = false;
        }
        #endregion

        #region LoadExtCanisterRow()
        private void LoadExtCanisterRow(int pRowIndex)
        {
            // Stores the caller's flag in a local of the same name and restores it at the end.
            // Called from LoadExtCanisterSettings the flag stays true; called from CellEndEdit or
            // RowsAdded it goes back to false.
            Boolean _Loading = this._Loading;
            try
            {
                this._Loading = true;
                if (pRowIndex >= 0 && pRowIndex < dgExtOutputs.Rows.Count)
                {
                    int BaseIndex = 0;
                    PCPExtCanisters Canister = _Drv.Agitation.ExtCanisters[pRowIndex];
                    DataGridViewRow Row = dgExtOutputs.Rows[pRowIndex];

                    BaseIndex = 0;
                    Row.Cells[BaseIndex + 0].Value = Canister.DisplayName;
                    // Board index is shown 1-based, while AuxOutput is shown unchanged.
                    Row.Cells[BaseIndex + 1].Value = (double)(Canister.BoardIndex + 1);
                    Row.Cells[BaseIndex + 2].Value =(double) Canister.AuxOutput;
                    Row.Cells[BaseIndex + 3].Value = (double)Canister.TimeOnMSec;
                    Row.Cells[BaseIndex + 4].Value = (double)Canister.TimeOffMSec;
                    Row.Cells[BaseIndex + 5].Value = (string)Canister.AssociatedCircuitsString;

                    // Validated outputs use the default background and all others are painted
                    // LightYellow. This is how the result of btnValidate_Click shows up in the
                    // grid.
                    if (Canister.IsValidated)
                    {
                        for (int i = 0; i < Row.Cells.Count; i++)
                        {
                            Row.Cells[i].Style.BackColor = dgExtOutputs.DefaultCellStyle.BackColor;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Row.Cells.Count; i++)
                        {
                            Row.Cells[i].Style.BackColor = Color.LightYellow;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            this._Loading = _Loading;
        }
        #endregion

        #region SaveData()
        /// <summary>
        /// Saves in a fixed order: multicanister thresholds, then canisters, then external outputs.
        /// External outputs are skipped once an earlier part fails. Example: if MultiCanister.Save
        /// returns false, canisters are still saved, ext outputs are not, the method returns false,
        /// and btnSave/FormClosing keep the form open. An exception shows its message and returns
        /// false.
        /// </summary>
        private Boolean SaveData()
        {
            try
            {
                Boolean OK = true;
                if (_NeedToSaveMultiCanister)
                {
                    // The box values are copied into the calibration object only now, at save
                    // time, not as they change.
                    _Drv.Calibration.MultiCanister.VolumetricThresholdML = utVolumetricThr.Number;
                    _Drv.Calibration.MultiCanister.GravimetricThresholdML = utGravimetricThr.Number;
                    _Drv.Calibration.MultiCanister.GravimetricSecurityML = utGravimetricSec.Number;
                    _Drv.Calibration.MultiCanister.CombinedThresholdML = utCombinedThr.Number;
                    OK = _Drv.Calibration.MultiCanister.Save();
                    if (OK)
                    {
                        _NeedToSaveMultiCanister = false;
                    }
                }
                if (_NeedToSaveCanisters)
                {
                    // Associations are written only if code editing is allowed and one of columns
                    // 1–3 was edited.
                    Boolean CanistersOK = _Drv.Canisters.SaveAll(true, true, _AllowEditCode && _NeedToSaveAssociation);
                    if (CanistersOK)
                    {
                        _NeedToSaveCanisters = false;
                        _NeedToSaveAssociation = false;
                    }
                    OK = OK && CanistersOK;
                }
                if (OK && _NeedToSaveExtOutputs)
                {
                    OK = _Drv.Agitation.Save();
                    _NeedToSaveExtOutputs = false;
                }
                return OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }
        #endregion

        #endregion

        #region Form Events

        #region PrepareUnitText
        /// <summary>
        /// All four threshold boxes are formatted in ml. This runs before LoadMultiCanisters so the
        /// values loaded there use this format.
        /// </summary>
        private void PrepareUnitText()
        {
            try
            {
                Unit MlUnit = new Unit(0, "ml", "ml", 1, 1, 3, false, true);
                Unit PercUnit = new Unit(0, "Perc", "%", 1, 1, 2, false, true);

                utVolumetricThr.SetUnitFormat(MlUnit);
                utGravimetricThr.SetUnitFormat(MlUnit);
                utGravimetricSec.SetUnitFormat(MlUnit);
                utCombinedThr.SetUnitFormat(MlUnit);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                
            }
        }
        #endregion

        #region LoadMultiCanisters()
        private void LoadMultiCanisters()
        {
            try
            {
                utVolumetricThr.Number = _Drv.Calibration.MultiCanister.VolumetricThresholdML;
                utGravimetricThr.Number = _Drv.Calibration.MultiCanister.GravimetricThresholdML;
                utGravimetricSec.Number = _Drv.Calibration.MultiCanister.GravimetricSecurityML;
                utCombinedThr.Number = _Drv.Calibration.MultiCanister.CombinedThresholdML;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                
            }
        }
        #endregion

        #region frmAdvCanisters_Load
        private void frmAdvCanisters_Load(object sender, EventArgs e)
        {
            try
            {
                // The driver's translator is used only when its plugin is ready; otherwise the
                // local TranslaterDrv created with the field stays in use.
                if (_Drv != null && _Drv.Translater != null && _Drv.Translater.IsPluginReady)
                {
                    _Translater = _Drv.Translater;
                    _Translater.TranslateForm(this);
                }
                // Keep this form in front of the main form
                try
                {
                    // The empty catch below means a failure here does not stop the form from
                    // loading.
                    this.TopMost = false;
                    this.TopMost = true;
                }
                catch
                {
                }

                if (!_Drv.IsExtOutputsSupported)
                {
                    // Only the tab is removed. LoadExtCanisterSettings still fills dgExtOutputs
                    // below.
                    tabControl1.TabPages.Remove(tpExtOutputs);
                }

                // The columns must exist before the row loaders write cells by index.
                PrepareDataGrid();
                LoadCanisterSettings();
                LoadExtCanisterSettings();
                PrepareUnitText();
                LoadMultiCanisters();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region frmAdvCanisters_FormClosing
        private void frmAdvCanisters_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Any of the three dirty flags triggers the prompt, whether the close comes from
                // Exit, Save or the window frame.
                if (_NeedToSaveCanisters || _NeedToSaveExtOutputs || _NeedToSaveMultiCanister)
                {
                    DialogResult Result = MessageBox.Show(_Translater.GetString("Save data?"), _Translater.GetString(_Translater.GetString("Confirm")), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (Result)
                    {
                        case DialogResult.Yes:
                            // The close is cancelled when saving fails, so the user keeps the
                            // unsaved edits.
                            e.Cancel = !SaveData();
                            break;

                        case DialogResult.No:
                            e.Cancel = false;
                            // Edits were written straight into the driver objects, so discarding
                            // them means reloading canisters and agitation data. The multicanister
                            // thresholds are not reloaded here.
                            _Drv.Canisters.LoadAll();
                            _Drv.Agitation.Load();
                            break;

                        case DialogResult.Cancel:
                            e.Cancel = true;
                            break;
                    }
                }
                if (!e.Cancel)
                {
                    _Translater = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region dgCanisters_CellEndEdit
        /// <summary>
        /// The flag is set before the switch. The switch runs on the column index, since BaseIndex
        /// is 0 here. Clearing a numeric cell leaves a null, which fails the Double unboxing; the
        /// catch then shows the error and the row is not reloaded.
        /// </summary>
        private void dgCanisters_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                int BaseIndex = 0;
                _NeedToSaveCanisters = true;
                Canister Canister = _Drv.Canisters[e.RowIndex];
                DataGridViewCell Cell = dgCanisters.Rows[e.RowIndex].Cells[e.ColumnIndex];

                switch (e.ColumnIndex - BaseIndex)
                {
                    case 1:
                        Canister.Association.ColorantCode = (String)Cell.Value;
                        _NeedToSaveAssociation = true;
                        break;
                    case 2:
                        Canister.Association.ColorantDescription = (String)Cell.Value;
                        _NeedToSaveAssociation = true;
                        break;
                    case 3:
                        Canister.Association.ColorantSW = (Double)Cell.Value;
                        _NeedToSaveAssociation = true;
                        break;
                    case 4:
                        Canister.Settings.Capacity = (Double)Cell.Value;
                        break;
                    case 5:
                        Canister.LocalData.CurrentLevel = (Double)Cell.Value;
                        break;
                    case 6:
                        Canister.LocalData.CurrentLevelPerc = (Double)Cell.Value;
                        break;
                    case 7:
                        Canister.Settings.MinimumLevel = (Double)Cell.Value;
                        break;
                    case 8:
                        Canister.Settings.MinimumLevelPerc = (Double)Cell.Value;
                        break;
                    case 9:
                        Canister.Settings.AdviseLevel = (Double)Cell.Value;
                        break;
                    case 10:
                        Canister.Settings.AdviseLevelPerc = (Double)Cell.Value;
                        break;
                    case 11:
                        String canisterName = (String)Cell.Value;
                        if (Canister.CanisterName != canisterName)
                        {
                            Canister.CanisterName = canisterName;
                        }
                        break;
                    case 12:
                        // The cell shows a 1-based number. For example, entering 3 stores
                        // LinkedCanisterIndex 2.
                        Canister.Settings.LinkedCanisterIndex = (int)(Double)Cell.Value - 1;
                        break;
                    case 13:
                        try
                        {
                            // The combo text is looked up in _DispensingTypeComboValues. A text
                            // that is not a key throws, the empty catch swallows it, and the
                            // previous type is kept.
                            Canister.Settings.DefaultDispensingType = _DispensingTypeComboValues[(String)Cell.Value];
                        }
                        catch
                        {
                        }
                        break;
                    case 14:
                        if (_Drv.SharedCanisterEventsManaged)
                        {
                            Canister.Settings.SharedCanisterNumberOnServer = (int)(Double)Cell.Value;
                        }
                        break;
                }
                // Re-reading the row shows what the canister objects hold after the setters ran,
                // and reapplies the lock state if the secondary-link status changed.
                LoadCanisterRow(e.RowIndex);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);                
            }
        }
        #endregion

        #region dgExtOutputs_CellEndEdit
        /// <summary>
        /// Row n maps to ExtCanisters[n], which RowsAdded and RowsRemoved keep in step. Column 1 is
        /// 1-based, so entering 2 stores BoardIndex 1. Columns 3 and 4 store the cell number as
        /// whole TimeOnMSec/TimeOffMSec values.
        /// </summary>
        private void dgExtOutputs_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                _NeedToSaveExtOutputs = true;
                PCPExtCanisters Canister = _Drv.Agitation.ExtCanisters[e.RowIndex];
                DataGridViewCell Cell = dgExtOutputs.Rows[e.RowIndex].Cells[e.ColumnIndex];

                switch (e.ColumnIndex - 0)
                {
                    case 0:
                        Canister.DisplayName = (String)Cell.Value;
                        break;
                    case 1:
                        Canister.BoardIndex = (int)(Double)Cell.Value - 1;
                        break;
                    case 2:
                        Canister.AuxOutput = (byte)(Double)Cell.Value;
                        break;
                    case 3:
                        Canister.TimeOnMSec = (int)(Double)Cell.Value;
                        break;
                    case 4:
                        Canister.TimeOffMSec = (int)(Double)Cell.Value;
                        break;
                    case 5:
                        Canister.AssociatedCircuitsString = (String)Cell.Value;
                        break;

                }
                LoadExtCanisterRow(e.RowIndex);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Each user-added row appends one default PCPExtCanisters, so rows and list entries stay
        /// aligned by index. The name uses the new count; for example, a third entry becomes
        /// "ExtOut 3".
        /// </summary>
        private void dgExtOutputs_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            try
            {
                if (!_Loading)
                {
                    _NeedToSaveExtOutputs = true;
                    PCPExtCanisters ext = new PCPExtCanisters();
                    _Drv.Agitation.ExtCanisters.Add(ext);
                    ext.DisplayName = "ExtOut " + _Drv.Agitation.ExtCanisters.Count;
                    LoadExtCanisterRow(_Drv.Agitation.ExtCanisters.Count - 1);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        private void dgExtOutputs_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            try
            {
                if (!_Loading && !this.Disposing) // Mono: the grid removes its rows when the form is disposed
                {
                    _NeedToSaveExtOutputs = true;
                    // Removing from the highest index down keeps the lower indexes valid. Example:
                    // RowIndex 2 with RowCount 3 removes entries 4, 3, then 2.
                    for (int i = e.RowIndex + e.RowCount - 1; i >= e.RowIndex; i--)
                    {
                        _Drv.Agitation.ExtCanisters.RemoveAt(i);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
           
        }
        #endregion

        #region btnValidate_Click
        private void btnValidate_Click(object sender, EventArgs e)
        {
            try
            {
                _NeedToSaveExtOutputs = true;
                _Drv.Agitation.ValidateExtCanisters();
                // The reload repaints each row's background from its IsValidated value.
                LoadExtCanisterSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region btnSave_Click
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Close runs only after a fully successful save. FormClosing then finds every flag
            // cleared and shows no prompt.
            if (SaveData())
            {
                this.Close();
            }
        }
        #endregion

        #region btnExit_Click
        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closing goes through frmAdvCanisters_FormClosing, which asks about unsaved changes.
            this.Close();
        }
        #endregion

        #region utVolumetricThr_NumberChanged
        private void utVolumetricThr_NumberChanged(object sender, EventArgs e)
        {
            // This one handler is attached to all four threshold boxes, so a change in any of them
            // marks the thresholds for saving.
            _NeedToSaveMultiCanister = true;
        }
        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Container that owns imageList1. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSave;
        public System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpCircuits;
        private System.Windows.Forms.TabPage tpExtOutputs;
        private System.Windows.Forms.DataGridView dgCanisters;
        private System.Windows.Forms.DataGridView dgExtOutputs;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.TabPage tabPage1;
        private HERO_UnitText.UnitRichTextBox utCombinedThr;
        private HERO_UnitText.UnitRichTextBox utGravimetricSec;
        private HERO_UnitText.UnitRichTextBox utGravimetricThr;
        private System.Windows.Forms.Label lblGravimetricSecurity;
        private System.Windows.Forms.Label lblCombinedThreshold;
        private System.Windows.Forms.Label lblGravimetricThreshold;
        private System.Windows.Forms.Label lblVolumetricThreshold;
        private HERO_UnitText.UnitRichTextBox utVolumetricThr;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is only disposed on an explicit Dispose, not when called
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdvCanisters));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnSave = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnExit = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpCircuits = new System.Windows.Forms.TabPage();
            this.dgCanisters = new System.Windows.Forms.DataGridView();
            this.tpExtOutputs = new System.Windows.Forms.TabPage();
            this.btnValidate = new System.Windows.Forms.Button();
            this.dgExtOutputs = new System.Windows.Forms.DataGridView();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.utCombinedThr = new HERO_UnitText.UnitRichTextBox();
            this.utGravimetricSec = new HERO_UnitText.UnitRichTextBox();
            this.utGravimetricThr = new HERO_UnitText.UnitRichTextBox();
            this.lblGravimetricSecurity = new System.Windows.Forms.Label();
            this.lblCombinedThreshold = new System.Windows.Forms.Label();
            this.lblGravimetricThreshold = new System.Windows.Forms.Label();
            this.lblVolumetricThreshold = new System.Windows.Forms.Label();
            this.utVolumetricThr = new HERO_UnitText.UnitRichTextBox();
            this.tabControl1.SuspendLayout();
            this.tpCircuits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCanisters)).BeginInit();
            this.tpExtOutputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgExtOutputs)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSave.ImageIndex = 0;
            this.btnSave.ImageList = this.imageList1;
            this.btnSave.Location = new System.Drawing.Point(371, 453);
            this.btnSave.Margin = new System.Windows.Forms.Padding(2);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(161, 63);
            this.btnSave.TabIndex = 120;
            this.btnSave.Text = "Save";
            this.btnSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "save.ico");
            this.imageList1.Images.SetKeyName(1, "undo.ico");
            this.imageList1.Images.SetKeyName(2, "Bilancia.ico");
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExit.ForeColor = System.Drawing.Color.DarkOrange;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnExit.ImageIndex = 1;
            this.btnExit.ImageList = this.imageList1;
            this.btnExit.Location = new System.Drawing.Point(536, 453);
            this.btnExit.Margin = new System.Windows.Forms.Padding(2);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(161, 63);
            this.btnExit.TabIndex = 119;
            this.btnExit.Text = "Exit";
            this.btnExit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tpCircuits);
            this.tabControl1.Controls.Add(this.tpExtOutputs);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(4, 6);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(692, 438);
            this.tabControl1.TabIndex = 121;
            // 
            // tpCircuits
            // 
            this.tpCircuits.Controls.Add(this.dgCanisters);
            this.tpCircuits.Location = new System.Drawing.Point(4, 22);
            this.tpCircuits.Name = "tpCircuits";
            this.tpCircuits.Padding = new System.Windows.Forms.Padding(3);
            this.tpCircuits.Size = new System.Drawing.Size(684, 412);
            this.tpCircuits.TabIndex = 0;
            this.tpCircuits.Text = "Circuits";
            this.tpCircuits.UseVisualStyleBackColor = true;
            // 
            // dgCanisters
            // 
            this.dgCanisters.AllowUserToAddRows = false;
            this.dgCanisters.AllowUserToDeleteRows = false;
            this.dgCanisters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgCanisters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.DodgerBlue;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgCanisters.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgCanisters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCanisters.Location = new System.Drawing.Point(3, 3);
            this.dgCanisters.Name = "dgCanisters";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgCanisters.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgCanisters.Size = new System.Drawing.Size(678, 406);
            this.dgCanisters.TabIndex = 6;
            this.dgCanisters.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCanisters_CellEndEdit);
            // 
            // tpExtOutputs
            // 
            this.tpExtOutputs.Controls.Add(this.btnValidate);
            this.tpExtOutputs.Controls.Add(this.dgExtOutputs);
            this.tpExtOutputs.Location = new System.Drawing.Point(4, 22);
            this.tpExtOutputs.Name = "tpExtOutputs";
            this.tpExtOutputs.Padding = new System.Windows.Forms.Padding(3);
            this.tpExtOutputs.Size = new System.Drawing.Size(684, 412);
            this.tpExtOutputs.TabIndex = 1;
            this.tpExtOutputs.Text = "Ext Outputs";
            this.tpExtOutputs.UseVisualStyleBackColor = true;
            // 
            // btnValidate
            // 
            this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValidate.Location = new System.Drawing.Point(573, 0);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(108, 26);
            this.btnValidate.TabIndex = 8;
            this.btnValidate.Text = "Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // dgExtOutputs
            // 
            this.dgExtOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dgExtOutputs.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgExtOutputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.DodgerBlue;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgExtOutputs.DefaultCellStyle = dataGridViewCellStyle3;
            this.dgExtOutputs.Location = new System.Drawing.Point(3, 26);
            this.dgExtOutputs.Name = "dgExtOutputs";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgExtOutputs.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgExtOutputs.Size = new System.Drawing.Size(678, 380);
            this.dgExtOutputs.TabIndex = 7;
            this.dgExtOutputs.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgExtOutputs_RowsAdded);
            this.dgExtOutputs.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgExtOutputs_CellEndEdit);
            this.dgExtOutputs.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgExtOutputs_RowsRemoved);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.utCombinedThr);
            this.tabPage1.Controls.Add(this.utGravimetricSec);
            this.tabPage1.Controls.Add(this.utGravimetricThr);
            this.tabPage1.Controls.Add(this.lblGravimetricSecurity);
            this.tabPage1.Controls.Add(this.lblCombinedThreshold);
            this.tabPage1.Controls.Add(this.lblGravimetricThreshold);
            this.tabPage1.Controls.Add(this.lblVolumetricThreshold);
            this.tabPage1.Controls.Add(this.utVolumetricThr);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(684, 412);
            this.tabPage1.TabIndex = 2;
            this.tabPage1.Text = "Multicanister thresholds";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // utCombinedThr
            // 
            this.utCombinedThr.Aligment = System.Windows.Forms.HorizontalAlignment.Center;
            this.utCombinedThr.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.utCombinedThr.FixedHeight = false;
            this.utCombinedThr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utCombinedThr.ForeColor = System.Drawing.Color.DodgerBlue;
            this.utCombinedThr.LimitType = HERO_UnitText.E_UnitLimitType.None;
            this.utCombinedThr.Location = new System.Drawing.Point(240, 282);
            this.utCombinedThr.MaxLimit = 0;
            this.utCombinedThr.MaxLimitEnable = false;
            this.utCombinedThr.MaxLimitIncluded = true;
            this.utCombinedThr.MinLimit = 0;
            this.utCombinedThr.MinLimitEnable = true;
            this.utCombinedThr.MinLimitIncluded = true;
            this.utCombinedThr.Multiline = false;
            this.utCombinedThr.Name = "utCombinedThr";
            this.utCombinedThr.Number = 0;
            this.utCombinedThr.NumberG = 0;
            this.utCombinedThr.NumberMl = 0;
            this.utCombinedThr.NumbersFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utCombinedThr.NumbersForeColor = System.Drawing.Color.DodgerBlue;
            this.utCombinedThr.Size = new System.Drawing.Size(164, 24);
            this.utCombinedThr.SW = 1;
            this.utCombinedThr.SymbolsFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utCombinedThr.SymbolsForeColor = System.Drawing.Color.DodgerBlue;
            this.utCombinedThr.TabIndex = 15;
            this.utCombinedThr.Text = "0,0";
            this.utCombinedThr.NumberChanged += new System.EventHandler(this.utVolumetricThr_NumberChanged);
            // 
            // utGravimetricSec
            // 
            this.utGravimetricSec.Aligment = System.Windows.Forms.HorizontalAlignment.Center;
            this.utGravimetricSec.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.utGravimetricSec.FixedHeight = false;
            this.utGravimetricSec.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricSec.ForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricSec.LimitType = HERO_UnitText.E_UnitLimitType.None;
            this.utGravimetricSec.Location = new System.Drawing.Point(240, 188);
            this.utGravimetricSec.MaxLimit = 0;
            this.utGravimetricSec.MaxLimitEnable = false;
            this.utGravimetricSec.MaxLimitIncluded = true;
            this.utGravimetricSec.MinLimit = 0;
            this.utGravimetricSec.MinLimitEnable = true;
            this.utGravimetricSec.MinLimitIncluded = true;
            this.utGravimetricSec.Multiline = false;
            this.utGravimetricSec.Name = "utGravimetricSec";
            this.utGravimetricSec.Number = 0;
            this.utGravimetricSec.NumberG = 0;
            this.utGravimetricSec.NumberMl = 0;
            this.utGravimetricSec.NumbersFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricSec.NumbersForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricSec.Size = new System.Drawing.Size(164, 24);
            this.utGravimetricSec.SW = 1;
            this.utGravimetricSec.SymbolsFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricSec.SymbolsForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricSec.TabIndex = 14;
            this.utGravimetricSec.Text = "0,0";
            this.utGravimetricSec.NumberChanged += new System.EventHandler(this.utVolumetricThr_NumberChanged);
            // 
            // utGravimetricThr
            // 
            this.utGravimetricThr.Aligment = System.Windows.Forms.HorizontalAlignment.Center;
            this.utGravimetricThr.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.utGravimetricThr.FixedHeight = false;
            this.utGravimetricThr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricThr.ForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricThr.LimitType = HERO_UnitText.E_UnitLimitType.None;
            this.utGravimetricThr.Location = new System.Drawing.Point(240, 132);
            this.utGravimetricThr.MaxLimit = 0;
            this.utGravimetricThr.MaxLimitEnable = false;
            this.utGravimetricThr.MaxLimitIncluded = true;
            this.utGravimetricThr.MinLimit = 0;
            this.utGravimetricThr.MinLimitEnable = true;
            this.utGravimetricThr.MinLimitIncluded = true;
            this.utGravimetricThr.Multiline = false;
            this.utGravimetricThr.Name = "utGravimetricThr";
            this.utGravimetricThr.Number = 0;
            this.utGravimetricThr.NumberG = 0;
            this.utGravimetricThr.NumberMl = 0;
            this.utGravimetricThr.NumbersFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricThr.NumbersForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricThr.Size = new System.Drawing.Size(164, 24);
            this.utGravimetricThr.SW = 1;
            this.utGravimetricThr.SymbolsFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utGravimetricThr.SymbolsForeColor = System.Drawing.Color.DodgerBlue;
            this.utGravimetricThr.TabIndex = 13;
            this.utGravimetricThr.Text = "0,0";
            this.utGravimetricThr.NumberChanged += new System.EventHandler(this.utVolumetricThr_NumberChanged);
            // 
            // lblGravimetricSecurity
            // 
            this.lblGravimetricSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGravimetricSecurity.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGravimetricSecurity.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblGravimetricSecurity.Location = new System.Drawing.Point(104, 165);
            this.lblGravimetricSecurity.Name = "lblGravimetricSecurity";
            this.lblGravimetricSecurity.Size = new System.Drawing.Size(442, 20);
            this.lblGravimetricSecurity.TabIndex = 11;
            this.lblGravimetricSecurity.Text = "Gravimetric security";
            this.lblGravimetricSecurity.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblCombinedThreshold
            // 
            this.lblCombinedThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCombinedThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCombinedThreshold.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblCombinedThreshold.Location = new System.Drawing.Point(104, 259);
            this.lblCombinedThreshold.Name = "lblCombinedThreshold";
            this.lblCombinedThreshold.Size = new System.Drawing.Size(442, 20);
            this.lblCombinedThreshold.TabIndex = 10;
            this.lblCombinedThreshold.Text = "Combined threshold";
            this.lblCombinedThreshold.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblGravimetricThreshold
            // 
            this.lblGravimetricThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGravimetricThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGravimetricThreshold.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblGravimetricThreshold.Location = new System.Drawing.Point(104, 109);
            this.lblGravimetricThreshold.Name = "lblGravimetricThreshold";
            this.lblGravimetricThreshold.Size = new System.Drawing.Size(442, 20);
            this.lblGravimetricThreshold.TabIndex = 9;
            this.lblGravimetricThreshold.Text = "Gravimetric threshold";
            this.lblGravimetricThreshold.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblVolumetricThreshold
            // 
            this.lblVolumetricThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVolumetricThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVolumetricThreshold.ForeColor = System.Drawing.Color.DodgerBlue;
            this.lblVolumetricThreshold.Location = new System.Drawing.Point(104, 19);
            this.lblVolumetricThreshold.Name = "lblVolumetricThreshold";
            this.lblVolumetricThreshold.Size = new System.Drawing.Size(442, 20);
            this.lblVolumetricThreshold.TabIndex = 8;
            this.lblVolumetricThreshold.Text = "Volumetric threshold";
            this.lblVolumetricThreshold.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // utVolumetricThr
            // 
            this.utVolumetricThr.Aligment = System.Windows.Forms.HorizontalAlignment.Center;
            this.utVolumetricThr.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.utVolumetricThr.FixedHeight = false;
            this.utVolumetricThr.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utVolumetricThr.ForeColor = System.Drawing.Color.DodgerBlue;
            this.utVolumetricThr.LimitType = HERO_UnitText.E_UnitLimitType.None;
            this.utVolumetricThr.Location = new System.Drawing.Point(240, 42);
            this.utVolumetricThr.MaxLimit = 0;
            this.utVolumetricThr.MaxLimitEnable = false;
            this.utVolumetricThr.MaxLimitIncluded = true;
            this.utVolumetricThr.MinLimit = 0;
            this.utVolumetricThr.MinLimitEnable = true;
            this.utVolumetricThr.MinLimitIncluded = true;
            this.utVolumetricThr.Multiline = false;
            this.utVolumetricThr.Name = "utVolumetricThr";
            this.utVolumetricThr.Number = 0;
            this.utVolumetricThr.NumberG = 0;
            this.utVolumetricThr.NumberMl = 0;
            this.utVolumetricThr.NumbersFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utVolumetricThr.NumbersForeColor = System.Drawing.Color.DodgerBlue;
            this.utVolumetricThr.Size = new System.Drawing.Size(164, 24);
            this.utVolumetricThr.SW = 1;
            this.utVolumetricThr.SymbolsFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.utVolumetricThr.SymbolsForeColor = System.Drawing.Color.DodgerBlue;
            this.utVolumetricThr.TabIndex = 12;
            this.utVolumetricThr.Text = "0,0";
            this.utVolumetricThr.NumberChanged += new System.EventHandler(this.utVolumetricThr_NumberChanged);
            // 
            // frmAdvCanisters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(700, 518);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "frmAdvCanisters";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Advanced Canisters settings";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmAdvCanisters_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAdvCanisters_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tpCircuits.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCanisters)).EndInit();
            this.tpExtOutputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgExtOutputs)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
