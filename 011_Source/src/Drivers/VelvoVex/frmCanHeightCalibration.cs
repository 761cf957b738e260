/*
 * Shows the driver's can list (code, description, capacity, height, width) in an editable grid and
 * writes it back to the driver's can height settings. OnLoad translates the form, builds the grid
 * columns and fills the rows from _Args.Drv.CanHeightManagementSettings; a button column per row
 * asks the driver to calibrate the height and puts the result in that row. _Loading keeps the grid
 * event handlers from marking changes while rows are filled by code, and _SaveNeeded records
 * unsaved edits. SaveOnClass replaces the settings list only if every row is complete; Save and
 * the closing prompt both go through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelvoVex
{
	public class frmCanHeightCalibration : SelbeBex.BaseFormGradient
	{
		/// <summary>
		/// Members follow the order in which PrepareDataGrid adds the grid columns, so each value
		/// equals the literal cell index used elsewhere; CalibrateHeight is the button column,
		/// index 4.
		/// </summary>
		private enum E_dgCansColumnIndex
		{
			Code,
			Description,
			Capacity,
			Height,
			CalibrateHeight,
			Width,
		}
		private System.ComponentModel.IContainer components;

		private DataGridView dgCans;

		public ImageList imageList1;

		private Button btnSave;

		private Button btnExit;

		private VelvoVex.frmCanHeightCalibrationArgs _Args;

		private HERO_Translater.TranslaterDrv _Translater;

		/// <summary>
		/// Set by grid edits, row changes and calibration, and cleared only after a successful
		/// Save; OnFormClosing uses it to decide whether to ask about saving.
		/// </summary>
		private bool _SaveNeeded;

		/// <summary>
		/// True while the grid is built in PrepareDataGrid, so its RowsAdded, RowsRemoved and
		/// CellEndEdit handlers neither fill defaults nor set _SaveNeeded.
		/// </summary>
		private bool _Loading;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(VelvoVex.frmCanHeightCalibration));
			this.dgCans = new DataGridView();
			this.imageList1 = new ImageList(this.components);
			this.btnSave = new Button();
			this.btnExit = new Button();
			((System.ComponentModel.ISupportInitialize)this.dgCans).BeginInit();
			base.SuspendLayout();
			this.dgCans.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.dgCans.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dgCans.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle.ForeColor = System.Drawing.Color.DodgerBlue;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle.WrapMode = DataGridViewTriState.False;
			this.dgCans.DefaultCellStyle = dataGridViewCellStyle;
			this.dgCans.Location = new System.Drawing.Point(8, 9);
			this.dgCans.Name = "dgCans";
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
			this.dgCans.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dgCans.Size = new System.Drawing.Size(730, 428);
			this.dgCans.TabIndex = 121;
			this.dgCans.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgCans_RowsAdded);
			this.dgCans.CellEndEdit += new DataGridViewCellEventHandler(this.dgCans_CellEndEdit);
			this.dgCans.CellClick += new DataGridViewCellEventHandler(this.dgCans_CellClick);
			this.dgCans.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.dgCans_RowsRemoved);
			this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)componentResourceManager.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "save.ico");
			this.imageList1.Images.SetKeyName(1, "undo.ico");
			this.imageList1.Images.SetKeyName(2, "Bilancia.ico");
			this.btnSave.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnSave.BackgroundImageLayout = ImageLayout.Stretch;
			this.btnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.btnSave.ForeColor = System.Drawing.Color.DarkOrange;
			this.btnSave.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnSave.ImageIndex = 0;
			this.btnSave.ImageList = this.imageList1;
			this.btnSave.Location = new System.Drawing.Point(412, 442);
			this.btnSave.Margin = new System.Windows.Forms.Padding(2);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(161, 63);
			this.btnSave.TabIndex = 123;
			this.btnSave.Text = "Save";
			this.btnSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnExit.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.btnExit.BackgroundImageLayout = ImageLayout.Stretch;
			this.btnExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.btnExit.ForeColor = System.Drawing.Color.DarkOrange;
			this.btnExit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.btnExit.ImageIndex = 1;
			this.btnExit.ImageList = this.imageList1;
			this.btnExit.Location = new System.Drawing.Point(577, 442);
			this.btnExit.Margin = new System.Windows.Forms.Padding(2);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(161, 63);
			this.btnExit.TabIndex = 122;
			this.btnExit.Text = "Cancel";
			this.btnExit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(742, 507);
			base.Controls.Add(this.btnSave);
			base.Controls.Add(this.btnExit);
			base.Controls.Add(this.dgCans);
			base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			base.Name = "frmCanHeightCalibration";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Can Height Calibration";
			((System.ComponentModel.ISupportInitialize)this.dgCans).EndInit();
			base.ResumeLayout(false);
		}

		public frmCanHeightCalibration(VelvoVex.frmCanHeightCalibrationArgs pArgs)
		{
			this.InitializeComponent();
			this._Args = pArgs;
			// Uses the driver's translator when one exists, so texts match the rest of the driver;
			// otherwise a new TranslaterDrv is made.
			if (this._Args.Drv != null && this._Args.Drv.Translater != null)
			{
				this._Translater = this._Args.Drv.Translater;
				return;
			}
			this._Translater = new HERO_Translater.TranslaterDrv();
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				this._Translater.TranslateForm(this);
				this.PrepareDataGrid();
				this.LoadFromClass();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			base.OnLoad(e);
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			try
			{
				if (this._SaveNeeded)
				{
					// Yes saves and keeps the form open if saving fails; No closes with
					// DialogResult Cancel; Cancel keeps the form open.
					DialogResult dialogResult = MessageBox.Show(this._Translater.GetString("Save data?"), this._Translater.GetString(this._Translater.GetString("Confirm")), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
					if (dialogResult != DialogResult.Cancel)
					{
						if (dialogResult != DialogResult.Yes)
						{
							if (dialogResult == DialogResult.No)
							{
								e.Cancel = false;
								base.DialogResult = DialogResult.Cancel;
							}
						}
						else
						{
							e.Cancel = !this.SaveOnClass();
							base.DialogResult = DialogResult.OK;
						}
					}
					else
					{
						e.Cancel = true;
					}
				}
				// The translator is released only when the form will really close, because a
				// cancelled close leaves the form in use.
				if (!e.Cancel)
				{
					this._Translater = null;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			base.OnFormClosing(e);
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			try
			{
				if (this.SaveOnClass())
				{
					// On a form shown with ShowDialog, setting DialogResult closes it; SaveOnClass
					// has already cleared _SaveNeeded, so OnFormClosing does not ask again.
					base.DialogResult = DialogResult.OK;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			try
			{
				base.Close();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void PrepareDataGrid()
		{
			try
			{
				this._Loading = true;
				DataGridViewTextBoxColumn dataGridViewTextBoxColumn = null;
				HERO_UnitText.UnitTextColumn unitTextColumn = null;
				DataGridViewButtonColumn dataGridViewButtonColumn = null;
				// The height and width columns are formatted with the "mm" unit and capacity with
				// the "Lt" unit.
				HERO_UnitText.Unit pCompleteUnit = new HERO_UnitText.Unit(0L, "mm", "mm", 1.0, 0, 2, false, false);
				HERO_UnitText.Unit pCompleteUnit2 = new HERO_UnitText.Unit(0L, "Lt", "Lt", 1000.0, 0, 5, false, false);
				this.dgCans.SuspendLayout();
				DataGridViewColumnCollection columns = this.dgCans.Columns;
				// Columns are rebuilt from empty, so their positions are exactly 0 to 5 as listed
				// in E_dgCansColumnIndex.
				columns.Clear();
				dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
				dataGridViewTextBoxColumn.HeaderText = this._Translater.GetString("Code");
				columns.Add(dataGridViewTextBoxColumn);
				dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
				dataGridViewTextBoxColumn.HeaderText = this._Translater.GetString("Description");
				columns.Add(dataGridViewTextBoxColumn);
				unitTextColumn = new HERO_UnitText.UnitTextColumn();
				unitTextColumn.HeaderText = this._Translater.GetString("Capacity");
				unitTextColumn.SetUnitFormat(pCompleteUnit2);
				columns.Add(unitTextColumn);
				unitTextColumn = new HERO_UnitText.UnitTextColumn();
				unitTextColumn.HeaderText = this._Translater.GetString("Height");
				unitTextColumn.SetUnitFormat(pCompleteUnit);
				columns.Add(unitTextColumn);
				dataGridViewButtonColumn = new DataGridViewButtonColumn();
				dataGridViewButtonColumn.HeaderText = this._Translater.GetString("Calibrate Height");
				columns.Add(dataGridViewButtonColumn);
				unitTextColumn = new HERO_UnitText.UnitTextColumn();
				unitTextColumn.HeaderText = this._Translater.GetString("Width");
				unitTextColumn.SetUnitFormat(pCompleteUnit);
				columns.Add(unitTextColumn);
				this.LoadFromClass();
				this.dgCans.ResumeLayout(true);
				this._Loading = false;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private bool LoadFromClass()
		{
			bool result;
			try
			{
				// Rows are cleared first so that row i is always the row just added for Cans[i].
				// Cell 4 is the button and gets no value. Any exception ends the fill and returns
				// false.
				this.dgCans.Rows.Clear();
				for (int i = 0; i < this._Args.Drv.CanHeightManagementSettings.Cans.Count; i++)
				{
					CanHeightItem canHeightItem = this._Args.Drv.CanHeightManagementSettings.Cans[i];
					this.dgCans.Rows.Add();
					this.dgCans.Rows[i].Cells[0].Value = canHeightItem.CanCode;
					this.dgCans.Rows[i].Cells[1].Value = canHeightItem.CanDescription;
					this.dgCans.Rows[i].Cells[2].Value = canHeightItem.CanCapacity;
					this.dgCans.Rows[i].Cells[3].Value = canHeightItem.CanHeight;
					this.dgCans.Rows[i].Cells[5].Value = canHeightItem.CanWidth;
				}
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		private bool SaveOnClass()
		{
			bool result;
			try
			{
				// flag ends the loop at the first incomplete row, and num keeps that row's index
				// for selection afterwards.
				bool flag = true;
				List<CanHeightItem> list = new List<CanHeightItem>();
				int num = -1;
				for (int i = 0; i < this.dgCans.Rows.Count && flag; i++)
				{
					if (!this.dgCans.Rows[i].IsNewRow)
					{
						CanHeightItem canHeightItem = new CanHeightItem();
						// Null cells and cells that do not hold a double leave the CanHeightItem
						// field at its default value.
						if (this.dgCans.Rows[i].Cells[0].Value != null)
						{
							canHeightItem.CanCode = (string)this.dgCans.Rows[i].Cells[0].Value;
						}
						if (this.dgCans.Rows[i].Cells[1].Value != null)
						{
							canHeightItem.CanDescription = (string)this.dgCans.Rows[i].Cells[1].Value;
						}
						if (this.dgCans.Rows[i].Cells[2].Value != null && this.dgCans.Rows[i].Cells[2].Value is double)
						{
							canHeightItem.CanCapacity = (double)this.dgCans.Rows[i].Cells[2].Value;
						}
						if (this.dgCans.Rows[i].Cells[3].Value != null && this.dgCans.Rows[i].Cells[3].Value is double)
						{
							canHeightItem.CanHeight = (double)this.dgCans.Rows[i].Cells[3].Value;
						}
						if (this.dgCans.Rows[i].Cells[5].Value != null && this.dgCans.Rows[i].Cells[5].Value is double)
						{
							canHeightItem.CanWidth = (double)this.dgCans.Rows[i].Cells[5].Value;
						}
                        flag = canHeightItem.HasNecessaryStoreInformation;
						if (flag)
						{
							list.Add(canHeightItem);
						}
						else
						{
							num = i;
						}
					}
				}
				// The stored list is replaced only when every row passed. Example: with three rows
				// and row 1 incomplete, row 0 is collected, row 1 sets num = 1 and stops the loop,
				// nothing is stored, and row 1's Code cell is selected.
				if (flag)
				{
					// Clearing and then adding in grid order keeps the settings in the same order
					// as the rows. If Save then fails, the in-memory list has already been
					// replaced but _SaveNeeded stays true.
					this._Args.Drv.CanHeightManagementSettings.Cans.Clear();
					for (int i = 0; i < list.Count; i++)
					{
						this._Args.Drv.CanHeightManagementSettings.AddCan(list[i]);
					}
					if (this._Args.Drv.CanHeightManagementSettings.Save())
					{
						this._SaveNeeded = false;
						result = true;
					}
					else
					{
						MessageBox.Show(this._Translater.GetString("Unable to save data"), this._Translater.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						result = false;
					}
				}
				else
				{
					MessageBox.Show(this._Translater.GetString("Unable to save data"), this._Translater.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					if (num >= 0)
					{
						// Selection is changed inside its own try, so a selection error cannot
						// hide the warning already shown.
						try
						{
							if (this.dgCans.SelectedCells != null)
							{
								for (int i = this.dgCans.SelectedCells.Count - 1; i >= 0; i--)
								{
									this.dgCans.SelectedCells[i].Selected = false;
								}
							}
							this.dgCans.Rows[num].Cells[0].Selected = true;
						}
						catch
						{
						}
					}
					result = false;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}

		private void dgCans_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			if (!this._Loading)
			{
				this._SaveNeeded = true;
			}
		}

		private void dgCans_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			if (!this._Loading)
			{
				try
				{
					// Capacity becomes 0.0 when it is null or not a double; height and width
					// become 0.0 when they are null. These zeros give SaveOnClass a double to read
					// for a new row.
					if (this.dgCans.Rows[e.RowIndex].Cells[2].Value == null || !(this.dgCans.Rows[e.RowIndex].Cells[2].Value is double))
					{
						this.dgCans.Rows[e.RowIndex].Cells[2].Value = 0.0;
					}
					if (this.dgCans.Rows[e.RowIndex].Cells[3].Value == null && !(this.dgCans.Rows[e.RowIndex].Cells[3].Value is double))
					{
						this.dgCans.Rows[e.RowIndex].Cells[3].Value = 0.0;
					}
					if (this.dgCans.Rows[e.RowIndex].Cells[5].Value == null && !(this.dgCans.Rows[e.RowIndex].Cells[5].Value is double))
					{
						this.dgCans.Rows[e.RowIndex].Cells[5].Value = 0.0;
					}
				}
				catch
				{
				}
				this._SaveNeeded = true;
			}
		}

		private void dgCans_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (!this._Loading)
			{
				this._SaveNeeded = true;
			}
		}

		private void dgCans_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				// Column 4 is the Calibrate Height button; RowIndex -1 is the header row and is
				// ignored.
				if (e.ColumnIndex == 4 && e.RowIndex >= 0)
				{
					CanHeightItem canHeightItem = new CanHeightItem();
					// The driver fills a new CanHeightItem, and only its CanHeight is copied into
					// the height cell of the clicked row.
					bool flag = this._Args.Drv.CalibrateCanHeight(canHeightItem, false);
					if (flag)
					{
						this.dgCans.Rows[e.RowIndex].Cells[3].Value = (double)canHeightItem.CanHeight;
						this._SaveNeeded = true;
					}
					else
					{
						MessageBox.Show(this._Translater.GetString("Calibration failed"), this._Translater.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			// This line also runs for clicks in any other cell, so every click marks the form as
			// needing a save.
			this._SaveNeeded = true;
		}
	}
}
