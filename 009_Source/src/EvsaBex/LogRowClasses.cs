using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using SelbeBex.Statics;

namespace EvsaBex
{
	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDispenserFillUp : LogRowDispenserFamily
	{
		private int _CanisterNumber = 0;
		private double _FillUpQuantityMl = 0;
		private E_FillUpType _FillUpType = E_FillUpType.Unknown;

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDispenserFillUp()
		{
		}
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDispenserFillUp(string pOnFileRow)
			: base(pOnFileRow)
		{
		}
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDispenserFillUp(LogRowBase pLogRowBase)
			: base(pLogRowBase)
		{
		}

		#endregion

		#region Properties

		public int CanisterNumber
		{
			get { return _CanisterNumber; }
			set { _CanisterNumber = value; }
		}
		public double FillUpQuantity
		{
			get { return _FillUpQuantityMl; }
			set { _FillUpQuantityMl = value; }
		}
		public E_FillUpType FillUpType
		{
			get { return _FillUpType; }
			set { _FillUpType = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				//elaborazione delle info della stringa:
				//1)tipo/numero di refill
				if (_OnFileInformation.Equals("All", StringComparison.OrdinalIgnoreCase))
				{
					_FillUpType = E_FillUpType.All;
					_CanisterNumber = 0;
				}
				else   //numero canister
				{
					_FillUpType = E_FillUpType.Specified;
					// The type becomes Specified even when the text is not a number. In that case
					// the canister number keeps its previous value.
					try { _CanisterNumber = int.Parse(_OnFileInformation); }
					catch { }
				}

				//2)quantità di refill
				if (_OnFileAddition.Trim() != "")
				{
					try { _FillUpQuantityMl = double.Parse(_OnFileAddition.Replace(',', '.'), StringConversions.NFI); }
					catch { }
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();

				//FillUp Type and Can number
				switch (_FillUpType)
				{
					case E_FillUpType.All:
						OnFileInformation = "All";
						break;
					case E_FillUpType.Specified:
						OnFileInformation = _CanisterNumber.ToString();
						break;
				}

				//FillUp Quantity
				_OnFileAddition = _FillUpQuantityMl.ToString();
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che resetta il contenuto di tutti i campi pubblici della classe
		/// </summary>
		protected override void OnResettingAll()
		{
			base.OnResettingAll();

			//reset canister number
			_CanisterNumber = 0;
			//reset fill up quantity
			_FillUpQuantityMl = 0;
			//reset fill up type
			_FillUpType = E_FillUpType.Unknown;
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDispenserDispensingEvent : LogRowDispenserFamily
	{
		private string _EventDescription = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDispenserDispensingEvent()
		{
		}
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDispenserDispensingEvent(string pOnFileRow)
			: base(pOnFileRow)
		{
		}
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDispenserDispensingEvent(LogRowBase pLogRowBase)
			: base(pLogRowBase)
		{
		}

		#endregion

		#region Properties

		public string EventDescription
		{
			get { return _EventDescription; }
			set { _EventDescription = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();
				_EventDescription = _OnFileInformation;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();
				_OnFileInformation = _EventDescription;
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDispenserStartFormula : LogRowDispenserFamily
	{
		private List<string> _SFLevels;
		private List<string> _Keys;
		private string _BaseCode = "";
		private double _BaseMl = 0;
		private double _BaseG = 0;
		private string _CanCode = "";
		private double _CanMl = 0;
		private int _NCans = 0;
		private Formula _Formula = null;

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDispenserStartFormula() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDispenserStartFormula(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDispenserStartFormula(LogRowBase pLogRowBase) : base(pLogRowBase) { }

		#endregion

		#region Properties

		public List<string> SFLevels
		{
			get { return _SFLevels; }
			set { _SFLevels = value; }
		}
		public List<string> Keys
		{
			get { return _Keys; }
			set { _Keys = value; }
		}
		public string BaseCode
		{
			get { return _BaseCode; }
			set { _BaseCode = value; }
		}
		public double BaseMl
		{
			get { return _BaseMl; }
			set { _BaseMl = value; }
		}
		public double BaseG
		{
			get { return _BaseG; }
			set { _BaseG = value; }
		}
		public string CanCode
		{
			get { return _CanCode; }
			set { _CanCode = value; }
		}
		public double CanMl
		{
			get { return _CanMl; }
			set { _CanMl = value; }
		}
		public int NCans
		{
			get { return _NCans; }
			set { _NCans = value; }
		}
		public Formula Formula
		{
			get { return _Formula; }
			set { _Formula = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				//elaborazione delle info della stringa:
				string InfoString = _OnFileInformation.ToString();

				// Groups are wrapped in braces and joined back to back, so splitting on "}{"
				// leaves the outer brace on the first and last piece only. For example
				// "{a;b;}{c;}" splits into "{a;b;" and "c;}", and the two steps below strip those
				// leftover braces.
				string[] Rows = InfoString.Split(new string[] { "}{" }, StringSplitOptions.None);
				if (Rows.Length > 0)
				{
					// The empty check keeps Substring from running on an empty first piece, which
					// happens when the information string is empty.
					if (Rows[0] != "" && Rows[0].Substring(0, 1).Equals("{"))
						Rows[0] = Rows[0].Remove(0, 1);
					if (Rows[Rows.Length - 1].Length > 0 && Rows[Rows.Length - 1].Substring(Rows[Rows.Length - 1].Length - 1, 1).Equals("}"))
						Rows[Rows.Length - 1] = Rows[Rows.Length - 1].Remove(Rows[Rows.Length - 1].Length - 1, 1);
				}

				string[] Columns = null;
				for (int i = 0; i < Rows.Length; i++)
				{
					// An empty group is skipped, so its fields keep their previous values.
					// _SFLevels and _Keys stay null if their group is empty or missing.
					if (Rows[i].Length > 0)
					{
						//l'ultimo ';' chiude la lista, non apre un elemento vuoto
						Columns = (Rows[i].EndsWith(";") ? Rows[i].Remove(Rows[i].Length - 1) : Rows[i]).Split(new char[] { ';' }, StringSplitOptions.None);
						// The meaning of a group comes only from its position: 0 levels, 1 keys, 2
						// base, 3 can, 4 number of cans, 5 formula. Groups beyond the sixth are
						// ignored, so the order written in OnCalculatingAdditionalInformation must
						// match these indices.
						switch (i)
						{
							case 0:	//sflevels
								_SFLevels = new List<string>(Columns);
								break;
							case 1:	//keys
								_Keys = new List<string>(Columns);
								break;
							case 2: //base info
								// Split always returns at least one element, so Columns[0] exists.
								// A missing second or third column throws inside the try blocks
								// below, is swallowed, and leaves that number unchanged.
								_BaseCode = Columns[0].Trim();
								// Commas are turned into points before parsing, so "12,5" and
								// "12.5" read the same when NFI uses the point as decimal
								// separator.
								try { _BaseMl = double.Parse(Columns[1].Trim().Replace(",", "."), StringConversions.NFI); }
								catch { }
								try { _BaseG = double.Parse(Columns[2].Trim().Replace(",", "."), StringConversions.NFI); }
								catch { }
								break;
							case 3: //can info
								_CanCode = Columns[0].Trim();
								try { _CanMl = double.Parse(Columns[1].Trim().Replace(",", "."), StringConversions.NFI); }
								catch { }
								break;
							case 4: //n cans
								// int.Parse rejects a decimal value such as "3.0". _NCans then
								// keeps its previous value.
								try { _NCans = int.Parse(Columns[0].Trim().Replace(",", "."), StringConversions.NFI); }
								catch { }
								break;
							case 5: //formula
								// The formula gets the whole group text, not the split columns.
								// When this is the last group, its closing brace has already been
								// removed above.
								_Formula = new Formula(Rows[i].Trim());
								break;
							default:
								break;
						}
					}
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();
				// The pieces must stay in the index order read by
				// OnProcessingAdditionalInformation, or a round trip puts values into the wrong
				// fields. The number of cans is wrapped in braces here directly, not passed
				// through GetSeparatorString.
				_OnFileInformation =
					Common.GetSeparatorString(_SFLevels) +
					Common.GetSeparatorString(_Keys) +
					Common.GetSeparatorString(new List<string>(
						new string[] { _BaseCode, _BaseMl.ToString(), _BaseG.ToString() }
						)) +
					Common.GetSeparatorString(new List<string>(
						new string[] { _CanCode, _CanMl.ToString() }
						)) +
					"{" + _NCans.ToString() + "}" +
					(_Formula != null ? _Formula.GetSeparatorString() : "");
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDispenserDispensed : LogRowDispenserFamily
	{
		private int _NCan = 0;
		private int _TotalCans = 0;
		private Formula _DispensedFormula = null;

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDispenserDispensed() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDispenserDispensed(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDispenserDispensed(LogRowBase pLogRowBase) : base(pLogRowBase) { }

		#endregion

		#region Properties

		public int NCan
		{
			get { return _NCan; }
			set { _NCan = value; }
		}
		public int TotalCans
		{
			get { return _TotalCans; }
			set { _TotalCans = value; }
		}
		public Formula DispensedFormula
		{
			get { return _DispensedFormula; }
			set { _DispensedFormula = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				//elaborazione delle info della stringa:
				string InfoString = _OnFileInformation.ToString();

				// Same brace handling as in LogRowDispenserStartFormula. For example "{2;5}{...}"
				// gives NCan 2, TotalCans 5, and the second group as formula text.
				string[] Rows = InfoString.Split(new string[] { "}{" }, StringSplitOptions.None);
				if (Rows.Length > 0)
				{
					if (Rows[0] != "" && Rows[0].Substring(0, 1).Equals("{"))
						Rows[0] = Rows[0].Remove(0, 1);
					if (Rows[Rows.Length - 1].Length > 0 && Rows[Rows.Length - 1].Substring(Rows[Rows.Length - 1].Length - 1, 1).Equals("}"))
						Rows[Rows.Length - 1] = Rows[Rows.Length - 1].Remove(Rows[Rows.Length - 1].Length - 1, 1);
				}

				string[] Columns = null;
				for (int i = 0; i < Rows.Length; i++)
				{
					// Unlike LogRowDispenserStartFormula, empty groups are not skipped and a
					// trailing ';' is not removed. An empty second group still builds a Formula
					// from an empty string.
					Columns = Rows[i].Split(new char[] { ';' }, StringSplitOptions.None);
					switch (i)
					{
						case 0:	//numero can e totale can
							// A missing or non-numeric column is swallowed, and the field keeps
							// its previous value.
							try { _NCan = int.Parse(Columns[0].Trim()); }
							catch { }
							try { _TotalCans = int.Parse(Columns[1].Trim()); }
							catch { }
							break;
						case 1:	//formula dispensata
							_DispensedFormula = new Formula(Rows[i].Trim());
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();
				// Writes "{NCan;TotalCans}" followed by the formula groups. This is the layout
				// parsed back by OnProcessingAdditionalInformation.
				_OnFileInformation = "{" +
					_NCan.ToString() + ";" +
					_TotalCans.ToString() +
					"}" +
					(_DispensedFormula != null ? _DispensedFormula.GetSeparatorString() : "");
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDispenserEndFormula : LogRowDispenserFamily
	{
		private string _EventDescription = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDispenserEndFormula() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDispenserEndFormula(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDispenserEndFormula(LogRowBase pLogRowBase) : base(pLogRowBase) { }

		#endregion

		#region Properties
		
		public string EventDescription
		{
			get { return _EventDescription; }
			set { _EventDescription = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Groups a sequence of dispenser rows into one formula run: its start row, the events, the
	/// dispensed rows and the end row.
	/// </summary>
	public class LogRowsDispenserCompleteFormula
	{
		private LogRowDispenserStartFormula _StartFormulaRow = null;
		private LogRowDispenserEndFormula _EndFormula = null;

		private List<LogRowDispenserFamily> _Rows = new List<LogRowDispenserFamily>();
		private List<LogRowDispenserDispensed> _DispensedFormulaRows = new List<LogRowDispenserDispensed>();
		private List<LogRowDispenserDispensingEvent> _Events = new List<LogRowDispenserDispensingEvent>();

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowsDispenserCompleteFormula() { }
		/// <summary>
		/// Costruttore della classe
		/// </summary>
		/// <param name="pRows">Lista di righe di log da scompattare nei raggruppamenti propri di questa classe</param>
		public LogRowsDispenserCompleteFormula(List<LogRowDispenserFamily> pRows)
		{
			try
			{
				ProcessRows(pRows);
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Esegue il processamento delle righe in classi specifiche
		/// </summary>
		public List<LogRowDispenserFamily> Rows
		{
			get { return _Rows; }
			// Assigning Rows always regroups them, so the start, dispensed, event and end
			// properties follow the new list.
			set
			{
				try
				{
					ProcessRows(value);
				}
				catch (Exception ex) { throw ex; }
			}
		}
		/// <summary>
		/// Restituisce la riga di start formula singola
		/// </summary>
		public LogRowDispenserStartFormula StartFormulaRow
		{
			get { return _StartFormulaRow; }
		}
		/// <summary>
		/// Resituisce la riga o le righe di formule dispensate
		/// </summary>
		public List<LogRowDispenserDispensed> DispensedFormulaRows
		{
			get { return _DispensedFormulaRows; }
		}
		/// <summary>
		/// Restituisce le righe con eventi di dispenser dell'intera formula 
		/// </summary>
		public List<LogRowDispenserDispensingEvent> Events
		{
			get { return _Events; }
		}
		/// <summary>
		/// Restituisce la riga di end formula formula
		/// </summary>
		public LogRowDispenserEndFormula EndFormula
		{
			get { return _EndFormula; }
		}

		#endregion

		#region Private procedures

		/// <summary>
		/// Esegue il processamento delle righe in classi specifiche
		/// </summary>
		public void ProcessRows()
		{
			try
			{
				// The results are rebuilt from scratch, so calling ProcessRows again does not add
				// to a previous result.
				_StartFormulaRow = null;
				_DispensedFormulaRows = new List<LogRowDispenserDispensed>();
				_Events = new List<LogRowDispenserDispensingEvent>();
				_EndFormula = null;

				// Rows before the first start formula are ignored. After it, further start-formula
				// rows are ignored, the last end-formula row wins, and rows after the end formula
				// are still collected.
				foreach (LogRowDispenserFamily RowItem in _Rows)
				{
					if (_StartFormulaRow == null)		//ancora non ho trovato la start formula
					{
						if (RowItem is LogRowDispenserStartFormula)		//ora l'ho trovata!!!
							_StartFormulaRow = (LogRowDispenserStartFormula)RowItem;
					}
					else  //start formula OK!!!
					{
						if (RowItem is LogRowDispenserDispensingEvent)      //evento di erogazione
						{
							_Events.Add((LogRowDispenserDispensingEvent)RowItem);
						}
						else if (RowItem is LogRowDispenserDispensed)       //formule dispensate
						{
							_DispensedFormulaRows.Add((LogRowDispenserDispensed)RowItem);
						}
						else if (RowItem is LogRowDispenserEndFormula)      //end formula
						{
							_EndFormula = (LogRowDispenserEndFormula)RowItem;
						}
					}
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Esegue il processamento delle righe in classi specifiche
		/// </summary>
		/// <param name="pRows">Indica la lista di righe di log da processare</param>
		public void ProcessRows(List<LogRowDispenserFamily> pRows)
		{
			try
			{
				// The caller's list itself is kept, so later changes to it show in Rows until
				// ProcessRows runs again.
				_Rows = pRows;
				ProcessRows();
			}
			catch (Exception ex) { throw ex; }
		} 

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowBoardFamily : LogRowBase
	{
		private string _DataType = "";
		private string _DataValue = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowBoardFamily() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowBoardFamily(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowBoardFamily(LogRowBase pLogRowBase)
		{
			try
			{
				// This constructor does not chain to the base LogRowBase constructor. It copies
				// the data through GetFromLogRowBase instead.
				GetFromLogRowBase(pLogRowBase);
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion

		#region Properties

		public string DataType
		{
			get { return _DataType; }
			set { _DataType = value; }
		}
		public string DataValue
		{
			get { return _DataValue; }
			set { _DataValue = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				// For this family the row's type field holds the data type and the information
				// field holds the value.
				_DataType = _OnFileType;
				_DataValue = _OnFileInformation;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();

				_OnFileType = _DataType;
				_OnFileInformation = _DataValue;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che resetta il contenuto di tutti i campi pubblici della classe
		/// </summary>
		protected override void OnResettingAll()
		{
			base.OnResettingAll();

			_DataType = "";
			_DataValue = "";
		}

		/// <summary>
		/// Procedura che restituisce una classe di tipo LogRowBoardFamily
		/// </summary>
		/// <param name="pLogRowBase">Classe a partire dalla quale restituire la classe di tipo LogRowBoardFamily</param>
		/// <returns>Classe di tipo LogRowBoardFamily</returns>
		public static LogRowBoardFamily FromLogRowBase(LogRowBase pLogRowBase)
		{
			try { return new LogRowBoardFamily(pLogRowBase); }
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowRegistrationFamily : LogRowBase
	{
		private string _DataSource = "";
		private string _DataType = "";
		private string _DataAdditions = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowRegistrationFamily() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowRegistrationFamily(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowRegistrationFamily(LogRowBase pLogRowBase)
		{
			try
			{
				GetFromLogRowBase(pLogRowBase);
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion

		#region Properties

		public string DataSource
		{
			get { return _DataSource; }
			set { _DataSource = value; }
		}
		public string DataType
		{
			get { return _DataType; }
			set { _DataType = value; }
		}
		public string DataAdditions
		{
			get { return _DataAdditions; }
			set { _DataAdditions = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				// Maps the three on-file fields straight onto source, type and additions.
				// OnCalculatingAdditionalInformation writes them back in the same way.
				_DataSource = _OnFileType;
				_DataType = _OnFileInformation;
				_DataAdditions = _OnFileAddition;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();

				_OnFileType = _DataSource;
				_OnFileInformation = _DataType;
				_OnFileAddition = _DataAdditions;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che resetta il contenuto di tutti i campi pubblici della classe
		/// </summary>
		protected override void OnResettingAll()
		{
			base.OnResettingAll();

			_DataSource = "";
			_DataType = "";
			_DataAdditions = "";
		}

		/// <summary>
		/// Procedura che restituisce una classe di tipo LogRowRegistrationFamily
		/// </summary>
		/// <param name="pLogRowBase">Classe a partire dalla quale restituire la classe di tipo LogRowRegistrationFamily</param>
		/// <returns>Classe di tipo LogRowRegistrationFamily</returns>
		public static LogRowRegistrationFamily FromLogRowBase(LogRowBase pLogRowBase)
		{
			try { return new LogRowRegistrationFamily(pLogRowBase); }
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Classe base di tipo LogRowBase per la gestione dell'intera riga di log, con la
	/// possibilità di suddividerla nelle sottoinformazioni che compongono l'informazione
	/// aggiuntiva.
	/// </summary>
	public class LogRowDataChangedFamily : LogRowBase
	{
		private string _DataSource = "";
		private string _DataType = "";
		private string _DataValueFrom = "";
		private string _DataValueTo = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogRowDataChangedFamily() { }
		/// <summary>
		/// Costruttore della classe, con scompattamento del contenuto della riga di log passata come parametro.
		/// </summary>
		/// <param name="pOnFileRow">Riga di log da scompattare</param>
		public LogRowDataChangedFamily(string pOnFileRow) : base(pOnFileRow) { }
		/// <summary>
		/// Costruttore della classe da un oggetto di tipo LogRowBase.<br></br>
		/// </summary>
		/// <param name="pLogRowBase">Classe da cui prendere le informazioni che compongono la classe derivata.</param>
		public LogRowDataChangedFamily(LogRowBase pLogRowBase)
		{
			try
			{
				GetFromLogRowBase(pLogRowBase);
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion

		#region Properties

		public string DataSource
		{
			get { return _DataSource; }
			set { _DataSource = value; }
		}
		public string DataType
		{
			get { return _DataType; }
			set { _DataType = value; }
		}
		public string DataValueFrom
		{
			get { return _DataValueFrom; }
			set { _DataValueFrom = value; }
		}
		public string DataValueTo
		{
			get { return _DataValueTo; }
			set { _DataValueTo = value; }
		}

		#endregion

		#region Static members

		#endregion

		#region Inherited members

		/// <summary>
		/// Procedura che compatta le informazioni secondarie di stringa aggiornando i relativi campi pubblici di classe
		/// </summary>
		protected override void OnProcessingAdditionalInformation()
		{
			try
			{
				base.OnProcessingAdditionalInformation();

				_DataSource = _OnFileType;
				_DataType = _OnFileInformation;
				string Source = _OnFileAddition;
				// With RemoveEmptyEntries, "5 -> 7" gives From "5" and To "7". "->7" gives only
				// one entry, so it becomes From and To keeps its previous value.
				string[] Couple = Source.Split(new string[] { "->" }, StringSplitOptions.RemoveEmptyEntries);
				if (Couple.Length > 0)
				{
					_DataValueFrom = Couple[0].Trim();
				}
				if (Couple.Length > 1)
				{
					_DataValueTo = Couple[1].Trim();
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che scompatta le informazioni secondarie di stringa sui relativi campi pubblici di classe
		/// </summary>
		protected override void OnCalculatingAdditionalInformation()
		{
			try
			{
				base.OnCalculatingAdditionalInformation();

				_OnFileType = _DataSource;
				_OnFileInformation = _DataType;
				// The addition is rewritten only when both values are present. Otherwise the text
				// read from the file is kept as it was.
				if (_DataValueFrom != "" && _DataValueTo != "")
					_OnFileAddition = _DataValueFrom + "->" + _DataValueTo;
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che resetta il contenuto di tutti i campi pubblici della classe
		/// </summary>
		protected override void OnResettingAll()
		{
			base.OnResettingAll();

			_DataSource = "";
			_DataType = "";
			_DataValueFrom = "";
			_DataValueTo = "";
		}

		/// <summary>
		/// Procedura che restituisce una classe di tipo LogRowDataChangedFamily
		/// </summary>
		/// <param name="pLogRowBase">Classe a partire dalla quale restituire la classe di tipo LogRowDataChangedFamily</param>
		/// <returns>Classe di tipo LogRowDataChangedFamily</returns>
		public static LogRowDataChangedFamily FromLogRowBase(LogRowBase pLogRowBase)
		{
			try { return new LogRowDataChangedFamily(pLogRowBase); }
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}

	/// <summary>
	/// Holds the rows of one log file together with the time span they cover. Rows are read and
	/// written one per text line.
	/// </summary>
	public class LogFile : ICloneable
	{
		private LogPeriod _Period = null;
		private List<LogRowBase> _Rows = new List<LogRowBase>();
		private string _FullFileName = "";

		#region Constructors

		/// <summary>
		/// Costruttore della classe
		/// </summary>
		public LogFile() { }
		/// <summary>
		/// Costruttore della classe
		/// </summary>
		/// <param name="pFullFileName">Indica il nome completo del file di log da caricare ed elaborare</param>
		public LogFile(string pFullFileName)
		{
			LoadLogFile(pFullFileName);
		}
		/// <summary>
		/// Costruttore della classe
		/// </summary>
		/// <param name="pFullFileName">Indica il nome completo del file di log da caricare ed elaborare</param>
		/// <param name="pStartDateTime">Indica la data di inizio a partire dalla quale vengono lette le righe di log</param>
		public LogFile(string pFullFileName, DateTime pStartDateTime)
		{
			LoadLogFile(pFullFileName, pStartDateTime);
		}
		/// <summary>
		/// Costruttore della classe
		/// </summary>
		/// <param name="pFullFileName">Indica il nome completo del file di log da caricare ed elaborare</param>
		/// <param name="pPeriod">Indica il periodo di tempo entro il quale vengono lette le righe di log</param>
		public LogFile(string pFullFileName, LogPeriod pPeriod)
		{
			LoadLogFile(pFullFileName, pPeriod);
		}

		#endregion

		#region Properties

		public LogPeriod Period
		{
			get { return _Period; }
			set { _Period = value; }
		}
		public List<LogRowBase> Rows
		{
			get { return _Rows; }
			// Setting Rows recomputes the period. If that fails, the error is ignored and Period
			// keeps its previous value.
			set
			{
				_Rows = value;

				//(ri)calcolo del periodo
				try
				{
					CalculatePeriod();
				}
				catch { }
			}
		}
		public string FullFileName
		{
			get { return _FullFileName; }
			set { _FullFileName = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Carica le righe del file di log specificato come parametro
		/// </summary>
		/// <param name="pFullFileName">File di log da caricare ed elaborare</param>
		public void LoadLogFile(string pFullFileName)
		{
			try
			{
				LoadLogFile(pFullFileName, DateTime.MinValue, DateTime.MaxValue);
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Carica le righe dal file di log specificato come parametro, a partire da una certa data
		/// </summary>
		/// <param name="pFullFileName">File di log da caricare ed elaborare</param>
		/// <param name="pStartDateTime">Indica la data di inizio a partire dalla quale vengono lette le righe di log</param>
		public void LoadLogFile(string pFullFileName, DateTime pStartDateTime)
		{
			try
			{
				// Only this overload passes pExcludeTime as false, so the start is compared with
				// the full timestamp. The other overloads compare whole days.
				LoadLogFile(pFullFileName, pStartDateTime, DateTime.MaxValue, true, true, false);
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Carica le righe dal file di log specificato come parametro, in un periodo di tempo specificato
		/// </summary>
		/// <param name="pFullFileName">File di log da caricare ed elaborare</param>
		/// <param name="pPeriod">Indica il periodo di tempo entro il quale vengono lette le righe di log</param>
		public void LoadLogFile(string pFullFileName, LogPeriod pPeriod)
		{
			try
			{
				LoadLogFile(pFullFileName, pPeriod.StartDate, pPeriod.EndDate);
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Carica le righe dal file di log specificato come parametro, in un periodo di tempo specificato
		/// </summary>
		/// <param name="pFullFileName">File di log da caricare ed elaborare</param>
		/// <param name="pStartDateTime">Indica la data di inizio a partire dalla quale vengono lette le righe di log</param>
		/// <param name="pEndDateTime">Indica la data di fine fino alla quale vengono lette le righe di log</param>
		public void LoadLogFile(string pFullFileName, DateTime pStartDateTime, DateTime pEndDateTime)
		{
			try
			{
				LoadLogFile(pFullFileName, pStartDateTime, pEndDateTime, true, true, true);
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Carica le righe dal file di log specificato come parametro, in un periodo di tempo specificato secondo i parametri addizionali
		/// </summary>
		/// <param name="pFullFileName">File di log da caricare ed elaborare</param>
		/// <param name="pStartDateTime">Indica la data di inizio a partire dalla quale vengono lette le righe di log</param>
		/// <param name="pEndDateTime">Indica la data di fine fino alla quale vengono lette le righe di log</param>
		/// <param name="pStartDateIncluded">Indica se includere la data di inizio nell'elaborazione del file di log</param>
		/// <param name="pEndDateIncluded">Indica se includere la data di fine nell'elaborazione del file di log</param>
		/// <param name="pExcludeTime">Indica se assumere come valide le date sull'intera data o soltanto la parte del giorno</param>
		public void LoadLogFile(string pFullFileName, DateTime pStartDateTime, DateTime pEndDateTime,
			bool pStartDateIncluded, bool pEndDateIncluded, bool pExcludeTime)
		{
			try
			{
				_FullFileName = pFullFileName;
				_Rows = new List<LogRowBase>();
				// With whole-day comparison, both bounds and each row date are cut to midnight. A
				// start of 10:30 therefore still admits a row logged at 08:00 on the same day.
				if (pExcludeTime)
				{
					pStartDateTime = pStartDateTime.Date;
					pEndDateTime = pEndDateTime.Date;
				}
				// Encoding.Default is the system code page. SaveLogFile writes with the same
				// encoding, so non-ASCII characters come back as they were read.
				StreamReader srStreamReader = new StreamReader(_FullFileName, System.Text.Encoding.Default);
				while (!srStreamReader.EndOfStream)
				{
					string Row = srStreamReader.ReadLine();
					// Blank or whitespace-only lines are skipped before parsing.
					if (Row.Trim() != "")	//check OK!
					{
						try
						{
							//creazione della nuova classe di log con i campi estratti
							LogRowBase NewRow = new LogRowBase(Row).ToCastedClass();
							bool DateOk = false;
							DateTime DateToConsider = NewRow.Date;
							if (pExcludeTime)
							{
								DateToConsider = NewRow.Date.Date;
							}
							// The two flags decide whether each bound is inclusive. Both true
							// admits rows dated exactly on the start or end.
							if (pStartDateIncluded && pEndDateIncluded)
							{
								if ((DateToConsider >= pStartDateTime) && (DateToConsider <= pEndDateTime))
									DateOk = true;
							}
							else if (!pStartDateIncluded && !pEndDateIncluded)
							{
								if ((DateToConsider > pStartDateTime) && (DateToConsider < pEndDateTime))
									DateOk = true;
							}
							else if (pStartDateIncluded && !pEndDateIncluded)
							{
								if ((DateToConsider >= pStartDateTime) && (DateToConsider < pEndDateTime))
									DateOk = true;
							}
							else if (!pStartDateIncluded && pEndDateIncluded)
							{
								if ((DateToConsider > pStartDateTime) && (DateToConsider <= pEndDateTime))
									DateOk = true;
							}
							else
							{
								if ((DateToConsider >= pStartDateTime) && (DateToConsider <= pEndDateTime))
									DateOk = true;
							}

							if (DateOk)
								_Rows.Add(NewRow);
						}
						catch { } //pazienza, vuol dire che la riga non rispetta i canoni e quindi viene saltata
					}
				}
				srStreamReader.Close();
				//aggiornamento del periodo di tempo rappresentato dal file di log
				CalculatePeriod();
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Salva il file di log con la struttura completa nella cartella specificata, conservando il nome originario del file,
		/// ma facendo prima il ricalcolo completo delle righe di log che compongono l'informazione aggiuntiva
		/// </summary>
		/// <param name="pFolderFullPath">Indica il percorso completo della cartella in cui salvare il file di log</param>
		public void SaveLogFile(string pFolderFullPath)
		{
			try
			{
				// The file name comes from the current period, so a period must already exist, set
				// by a load or by CalculatePeriod.
				SaveLogFile(pFolderFullPath, true, _Period.LogFileName);
			}
			catch (Exception ex) { throw ex; }
		}
		/// <summary>
		/// Salva il file di log con la struttura interna nella cartella specificata, 
		/// specificando parametri addizionali
		/// </summary>
		/// <param name="pFolderFullPath">Indica il percorso completo della cartella in cui salvare il file di log</param>
		/// <param name="pCalculateRows">Indica se prima del salvataggio eseguire il ricalcolo dell'informazione aggiuntiva delle righe di log</param>
		/// <param name="pFileName">Indica il nome del file in cui salvare il file di log</param>
		public void SaveLogFile(string pFolderFullPath, bool pCalculateRows, string pFileName)
		{
			try
			{
				// _FullFileName now points at the new file, but _Period keeps the old name until
				// CalculatePeriod runs again.
				_FullFileName = Path.Combine(pFolderFullPath, pFileName);

				// Without recalculation each row's existing OnFileRow is written as is, so changes
				// made through the typed properties are not saved.
				if (pCalculateRows)
					CalculateAllRows();

				// The false argument overwrites any existing file instead of appending.
				StreamWriter swStreamWriter = new StreamWriter(_FullFileName, false, System.Text.Encoding.Default);
				for (int i = 0; i < _Rows.Count; i++)
				{
					swStreamWriter.WriteLine(_Rows[i].OnFileRow);
				}
				swStreamWriter.Close();
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Procedura che ricalcola il contenuto di ogni riga di log e lo inserisce nella relativa proprietà stringa OnFileRow
		/// </summary>
		public void CalculateAllRows()
		{
			try
			{
				for (int i = 0; i < _Rows.Count; i++)
				{
					_Rows[i].CalculateLogRow();
				}
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Effettua il calcolo dell'intervallo di tempo descritto dal file di log
		/// </summary>
		public void CalculatePeriod()
		{
			try
			{
				// With no rows, the period ends up with start MaxValue and end MinValue, so start
				// comes after end.
				DateTime minDate = DateTime.MaxValue;
				DateTime maxDate = DateTime.MinValue;
				foreach (LogRowBase RowItem in _Rows)
				{
					if (RowItem.Date < minDate)
						minDate = RowItem.Date;
					if (RowItem.Date > maxDate)
						maxDate = RowItem.Date;
				}

				// The period also carries the file name, which SaveLogFile(string) later uses as
				// the output name.
				_Period = new LogPeriod(minDate, maxDate, _FullFileName);
			}
			catch (Exception ex) { throw ex; }
		}

		/// <summary>
		/// Restituisce una copia clonata della classe corrente
		/// </summary>
		/// <returns>Classe di tipo LogFile</returns>
		public object Clone()
		{
			try
			{
				LogFile LogFile = new LogFile();
				// Clone needs a period: it fails on a LogFile that has none. Each row is cloned
				// separately, so the copy does not share row objects with the original.
				LogFile._Period = (LogPeriod)this._Period.Clone();
				LogFile._FullFileName = this._FullFileName;
				for (int i = 0; i < this._Rows.Count; i++)
				{
					LogFile._Rows.Add((LogRowBase)this._Rows[i].Clone());
				}

				return LogFile;
			}
			catch (Exception ex) { throw ex; }
		}

		#endregion
	}
}
