using System;
using System.Collections.Generic;
using SelbeBex;
using System.Runtime.InteropServices;

namespace VelvoVex
{
	[Serializable]
	public class TotalDispensedDispenserReferement : ICloneable
	{
		#region ATTRIBUTES

		private double _TotalDispG;
		private bool _IsTotalFromScale;
		private E_DispensingType _DispensingType = E_DispensingType.NotSet;
		private int _DispenserIndex = -1;

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// The defaults are an unset type and a dispenser index of -1. All fields are value types,
		/// so the memberwise clone is independent of the original.
		/// </summary>
		public TotalDispensedDispenserReferement()
		{
		}

		public TotalDispensedDispenserReferement(double pTotalDispG, bool pIsTotalFromScale, E_DispensingType pDispensingType, int pDispenserIndex)
		{
			_TotalDispG = pTotalDispG;
			_IsTotalFromScale = pIsTotalFromScale;
			_DispensingType = pDispensingType;
			_DispenserIndex = pDispenserIndex;
		}

		#endregion

		#region POPERTIES

		public double TotalDispG
		{
			get { return _TotalDispG; }
			set { _TotalDispG = value; }
		}

		public bool IsTotalFromScale
		{
			get { return _IsTotalFromScale; }
			set { _IsTotalFromScale = value; }
		}

		public E_DispensingType DispensingType
		{
			get { return _DispensingType; }
			set { _DispensingType = value; }
		}

		public int DispenserIndex
		{
			get { return _DispenserIndex; }
			set { _DispenserIndex = value; }
		}

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }


	[Serializable, Guid("1D21A7E8-E51A-69C1-954E-E12381276C38"), ClassInterface(ClassInterfaceType.None)]
	public class DispensingCanister : ComDispensingCanisterInterface, ICloneable
	{
		#region attributes

		//para almacenar si se ha dispensado habiendo otro adisetivo del formulado juntos
		public bool iCombinedDispensed = false;
		
		private int _Circuit;

		//realmente vale lo mismo que _ReqML (magnitud interna utilizada siempre en la dispensación) sólo lo guardamos al revés
		private double _ReqMl;
		//para guardar los cálculos de la cantidad requerida (nunca debe alterarse el valor con que se lanza la dispensación)
		private double _ReqG;

		//si la cantidad requerida se especifica en gramos
		private bool _ReqByWeight;

		//mismo caso, alamcenamos las equivalencias de la cantidad dispensada
		private double _DispMl;
		private double _DispG;

		//referencia a la lista padre que lo contiene
		private DispensingCanisterList _Parent;

		//cantidad que se ha dispensado antes de iniciarse esta dispensación
		private double _PreviousDispMl;
		private double _PreviousDispG;

		#endregion
		#region constructors

		public DispensingCanister()
		{
		}
		public DispensingCanister(DispensingCanisterList pParent) : this(pParent, 0, 0, false)
		{
		}

		public DispensingCanister(DispensingCanisterList pParent, int pCircuit) : this(pParent, pCircuit, 0, false)
		{
		}

		public DispensingCanister(DispensingCanisterList pParent, int pCircuit, double pReqML) : this(pParent, pCircuit, pReqML, false)
		{
		}

		public DispensingCanister(DispensingCanisterList pParent, int pCircuit, double pReqQty, bool pReqByWeight)
		{
			_Parent = pParent;
			_Circuit = pCircuit;
			_ReqByWeight = pReqByWeight;

			//llamamos a la propiedad en lugar de asignar directamente el atributo porque hay que rellenar también todos los atributos para 
			//mantener la consistencia entre atributos volumetricos y gravimétricos
			ReqQty = pReqQty;

		}

		#endregion
		#region properties

		public double ReqMl
		{
			get { return _ReqMl; }
			set
			{
				_ReqMl = value;
				double wLocalSw = 1.0;

				// Without a parent the SW is taken as 1, so grams and ml are equal. The other unit
				// is worked out only when a setter runs, so a later change of SW does not refresh
				// values already stored.
				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}
				
				if(wLocalSw > 0)
				{
					// The derived grams are rounded to 4 decimals. Example: 10 ml at SW 1.23456
					// gives 12.3456 g. The dispensed and previous setters below do not round.
					_ReqG = Math.Round(_ReqMl * wLocalSw,4);
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_ReqG = _ReqMl;
				}
			}
		}

		public double ReqG
		{
			get { return _ReqG; }
			set
			{
				_ReqG = value;

				double wLocalSw = 1.0;

				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}

				if(wLocalSw > 0)

				{
					_ReqMl = Math.Round(_ReqG / wLocalSw, 4);
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_ReqMl = _ReqG;
				}
			}
		}

		/// <summary>
		/// Propiedad que devuelve la cantidad requerida en unidades de peso si ReqByWeight == true,
		/// y en volumen si ReqByWeight == false
		/// </summary>
		public double ReqQty
		{
			get
			{ 
				if(_ReqByWeight)
				{
					return _ReqG;
				}
				else
				{
					return _ReqMl;
				}
			}
			set
			{
				if(_ReqByWeight)
				{
					ReqG = value;
				}
				else
				{
					ReqMl = value;
				}
			}
		}

		public double DispMl
		{
			get { return _DispMl; }
			set
			{
				_DispMl = value;
				double wLocalSw = 1.0;

				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}
				
				if(wLocalSw > 0)
				{
					_DispG = _DispMl * wLocalSw;
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_DispG = _DispMl;
				}
			}
		}

		public double DispG
		{
			get { return _DispG; }
			set
			{
				_DispG = value;

				double wLocalSw = 1.0;

				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}

				if(wLocalSw > 0)

				{
					_DispMl = _DispG / wLocalSw;
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_DispMl = _DispG;
				}

			}

		}

		/// <summary>
		/// Propiedad que devuelve la cantidad dispensada en unidades de peso si ReqByWeight == true,
		/// y en volumen si ReqByWeight == false
		/// </summary>
		public double DispQty
		{
			get
			{
				if(_ReqByWeight)
				{
					return _DispG;
				}
				else
				{
					return _DispMl;
				}
			}
			set
			{
				if(_ReqByWeight)
				{
					DispG = value;
				}
				else
				{
					DispMl = value;
				}

			}
		}

		public double PreviousDispMl
		{
			get { return _PreviousDispMl; }
			set
			{
				_PreviousDispMl = value;
				double wLocalSw = 1.0;

				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}
				
				if(wLocalSw > 0)
				{
					_PreviousDispG = _PreviousDispMl * wLocalSw;
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_PreviousDispG = _PreviousDispMl;
				}
			}
		}

		public double PreviousDispG
		{
			get { return _PreviousDispG; }
			set
			{
				_PreviousDispG = value;

				double wLocalSw = 1.0;

				if(_Parent != null)
				{
					wLocalSw = _Parent.SW;
				}

				if(wLocalSw > 0)

				{
					_PreviousDispMl = _PreviousDispG / wLocalSw;
				}
				else
				{
					//si el peso es 0 lo hacemos coincidir
					_PreviousDispMl = _PreviousDispG;
				}

			}

		}

		public int Circuit
		{
			get { return _Circuit; }
			set { _Circuit = value; }
		}

		public DispensingCanisterList Parent
		{
			get { return _Parent; }
			set { _Parent = value; }
		}


		#endregion

		#region ICloneable Members

		/// <summary>
		/// Para clonar un objeto DispensingCanister
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return this.MemberwiseClone();
		}

		#endregion

	}

	[Serializable, Guid("91C1A7E8-E51A-69C1-954E-F52B81276C38"), ClassInterface(ClassInterfaceType.None)]
	public class DispensingCanisterList : List<DispensingCanister>, ComDispensingCanisterListInterface, ICloneable
	{
		#region attributes

		//referencia al componente que contiene la lista
		private DispensingFormulaComp _Parent;


		#endregion

		#region constructors

		public DispensingCanisterList() : base()
		{
		}

		public DispensingCanisterList(DispensingFormulaComp pParent) : base()
		{
			_Parent = pParent;
		}

		#endregion

		#region properties

		public DispensingFormulaComp Parent
		{
			get{ return _Parent;}
			set{_Parent = value;}
		}

		public double SW
		{
			get
			{
                // Without an owning component the SW reads as 1, and the setter below does
                // nothing.
                if (_Parent != null)
                {
                    return _Parent.Sw;
                }
                else
                {
                    return 1.0;
                }
			}
			set
			{
                if (_Parent != null)
                {
					_Parent.Sw = value;
                }
			}
		}

		#endregion

		#region methods

		public new void Add(DispensingCanister item)
		{
            try
            {
                if(item != null)
                {
                    // The parent link is set before storing so the canister converts units with
                    // this list's SW. A null item is still added.
                    item.Parent = this;
                }
                base.Add(item);
            }
            catch(Exception ex)
            {
                throw ex;
            }

		}

		public new void Clear()
		{
			base.Clear();
		}

		public new int Count
		{
			get{return base.Count;}
		}

		public DispensingCanister GetItem(int pIndex)
		{
			return base[pIndex];
		}

		public void SetItem(DispensingCanister pComp, int pIndex)
		{
			base[pIndex] = pComp;
		}

		public void RemoveItem(int pIndex)
		{
			RemoveAt(pIndex);
		}

		#endregion

		#region ICloneable Members
		/// <summary>
		/// Para clonar un objeto DispensingCanisterList
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
            try
            {
                // The copy keeps the same owning component as this list.
                DispensingCanisterList wCanisterList = new DispensingCanisterList(_Parent);

                for (int i = 0; i < this.Count; i++)
                {
                    wCanisterList.Add((DispensingCanister)this[i].Clone());
                    wCanisterList[wCanisterList.Count - 1].Parent = this;
                }

                return wCanisterList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}
		#endregion
	}

	[Serializable, Guid("1D56A3E8-ABCD-6969-948E-E72A21276C38"), ClassInterface(ClassInterfaceType.None)]
	public class DispensingFormula : List<DispensingFormulaComp>, ComDispensingFormulaInterface, System.ICloneable
	{
		#region attributes


		private E_DispensingType _DispensingType = E_DispensingType.NotSet;

		private bool _IsPurgeFormula;
		private List<int> _NowDispensing = new List<int>();

		private int _ID;

		private bool _IsCorrection;

		//guarda las marcas de la ultima referencia de cada cuba o forumulacion
		private List<int> _OrderBookMark = new List<int>();

		private DispensingFormulaInformation _Information = new DispensingFormulaInformation();

		//numero de bote actual (si es un formula multi-bote)
		private int _CurrentCan;
		//numero de botes totales
		private int _TotalCans;

		#endregion
		#region constructors

		public DispensingFormula()
		{

		}

		public DispensingFormula(E_DispensingType pDispensingType) : this()
		{
			_DispensingType = pDispensingType;
		}

		#endregion

		#region properties

		public List<int> NowDispensing
		{
			get{return _NowDispensing;}
			set{_NowDispensing = value;}
		}

		public int[] NowDispensingArray
		{
			get
			{
                try
                {
                    // This returns a copy, so changing the array does not alter NowDispensing.
                    int[] wRet = new int[_NowDispensing.Count];
                    for (int i = 0; i < _NowDispensing.Count; i++)
                    {
                        wRet[i] = _NowDispensing[i];
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}


		public E_DispensingType DispensingType
		{
			get{return _DispensingType;}
			set{_DispensingType = value;}
		}
		
		public bool IsPurgeFormula
		{
			get{return _IsPurgeFormula;}
			set{_IsPurgeFormula = value;}
		}

		public List<int> OrderBookMark
		{
			get{return _OrderBookMark;}
			set{_OrderBookMark = value;}
		}

		public int ID
		{
			get{return _ID;}
			set{_ID = value;}
		}

		/// <summary>
		/// Propiedad para saber si una fórmula es de dispensador único o no.
		/// 
		/// Categoría pb
		/// </summary>
		public bool IsOneDispenserFormula
		{
			get 
			{
                try
                {
                    bool wRet = true; 
                    // Only the number of referements within each component is checked. Components
                    // pointing at different single dispensers still count as one-dispenser. An
                    // empty formula gives true.
                    for(int i = 0;i < this.Count && wRet != false;i++)
                    {
                        if(this[i].DispensersReferement != null && this[i].DispensersReferement.Count > 1)
                        {
                            wRet = false;
                        }
                    }

                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		/// <summary>
		/// True si existen componentes de la formula que podrían desencadenar mas de una pistola.
		/// 
		/// Categoría pb
		/// </summary>
		public bool IsMoreDispenserReferement
		{
			get
			{
                try
                {
                    int wFirst = -1;
                    bool wRet = false;

                    for (int i = 0; i < this.Count && !wRet; i++)
                    {
                        if (this[i].DispensersReferement != null)
                        {
                            if (this[i].DispensersReferement.Count > 1)
                            {
                                wRet = true;
                            }
                            else if (this[i].DispensersReferement.Count > 0)
                            {
                                // The first single-dispenser component fixes the reference
                                // dispenser. Any later one pointing elsewhere makes the result
                                // true. Example: dispensers 2, 2 give false, and 2, 3 give true.
                                if (wFirst != this[i].DispensersReferement[0].DispenserIndex)
                                {
                                    if (wFirst >= 0)
                                    {
                                        wRet = true;
                                    }
                                    else
                                    {
                                        wFirst = this[i].DispensersReferement[0].DispenserIndex;
                                    }
                                }
                            }

                        }
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		public DispensingFormulaInformation Information
		{
			get{return _Information;}
			set{_Information = value;}
		}

		public bool IsCorrection
		{
			get{return _IsCorrection;}
			set{_IsCorrection = value;}
		}

		/// <summary>
		/// Cantidad de componentes que se dispensan externamente (manualmente) en la formula
		/// </summary>
		public int DispenseExternallyCount
		{
			get
			{
                try
                {
                    int wRet = 0;
                    for (int i = 0; i < this.Count; i++)
                    {
                        if (this[i].DispenseExternally)
                        {
                            wRet++;
                        }
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		/// <summary>
		/// Propiedad CUT.
		/// 
		/// Propiedad para saber si la fómula en su totalidad es fomula para dispensación manual.
		/// 
		/// True indica que es manual (externa).
		/// 
		/// False indica que no, es decir que hay que dispensar algún componente por medios automáticos.
		/// </summary>
		public bool IsAllExternally
		{
			get
			{
                bool wRet = false;
                try
                {
                    // An empty formula gives 0 == 0 and so counts as entirely external.
                    wRet = (this.Count == this.DispenseExternallyCount);
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		public virtual double TotalToDispenseReqG
		{
			get
			{
				double wRet = 0;

				//calculamos sólo los que se dispensan computerizado
				for(int i = 0; i < this.Count;i++)
				{

					// Only components dispensed by the machine are summed. Externally dispensed
					// ones are left out here but included in TotalReqG.
					if(!this[i].DispenseExternally)
					{
						wRet += this[i].ReqG;
					}
				}
				return wRet;
			}
			// Totals are derived from the components and cannot be set.
			set{throw new NotSupportedException();}
		}

		public virtual double TotalReqG
		{
			get
			{
				double wRet = 0;

				for(int i = 0; i < this.Count;i++)
				{
						wRet += this[i].ReqG;
				}
				return wRet;
			}
			set{throw new NotSupportedException();}
		}

		public virtual double TotalToDispenseReqMl
		{
			get
			{
                try
                {
                    double wRet = 0;

                    //calculamos sólo los que se dispensan computerizado
                    for (int i = 0; i < this.Count; i++)
                    {

                        if (!this[i].DispenseExternally)
                        {
                            wRet += this[i].ReqMl;
                        }
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		public virtual double TotalReqMl
		{
			get
			{
                try
                {
                    double wRet = 0;

                    for (int i = 0; i < this.Count; i++)
                    {
                            wRet += this[i].ReqMl;
                        
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		public int CurrentCan
		{
			get{return _CurrentCan;}
			set{_CurrentCan = value;}
		}

		public int TotalCans
		{
			get{return _TotalCans;}
			set{_TotalCans = value;}
		}

		/// <summary>
		/// Propiedad que indica si es esta fórmula la última de un grupo 
		/// de botes sucesivo
		/// </summary>
		public bool IsLastCan
		{
			get
			{
				// CurrentCan 3 of TotalCans 3 gives true. A CurrentCan of 0 never counts as the
				// last can, even when TotalCans is also 0.
				return(_CurrentCan >= _TotalCans && _CurrentCan != 0);
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Método que actualiza todas las cantidades PreviousDispQty de todos los componentes para prepararlos para una nueva
		/// dispensación, guardando las cantidades actuales dispensadas.
		/// </summary>
		public void SetPreviousDispQty()
		{
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // Call this before starting a new dispense, so what was already dispensed is
                    // kept as the previous amount.
                    this[i].SetPreviousDispensedQty();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
		}

		/// <summary>
		/// Método que devuelve el peso específico global y teórico de la fórmula, calculado según ReqMl y ReqG.
		/// 
		/// Cuidado con los botes.. si las cantidades son parciales no devolverá un buen resultado.
		/// 
		/// ¡¡¡ NO UTILIZAR para calcular el resultado sw real !!!
		/// </summary>
		/// <returns></returns>
		public double GetFormulaTheoreticalSW()
		{
            try
            {
                double wRet = 0;
                double wG = 0, wML = 0;

                for (int i = 0; i < this.Count; i++)
                {
                    wG += this[i].ReqG;
                    wML += this[i].ReqMl;
                }

                // With no volume required, SW falls back to 1 instead of dividing by zero.
                // Example: 12 g over 10 ml gives 1.2.
                if (wML > 0)
                {
                    wRet = wG / wML;
                }
                else
                {
                    wRet = 1;
                }
                return wRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		/// <summary>
		/// Pone las cantidades dispensadas a 0
		/// </summary>
		public void ResetDispensedQty()
		{
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // These are set through the quantity properties so both the gram and the ml
                    // values are zeroed.
                    this[i].DispQty = 0;
                    this[i].PreviousDispQty = 0;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

        /// <summary>
        /// Controla si la furmula esta en la parte estable de la curva 
        /// </summary>
        /// <param name="pDrv"></param>
        /// <returns></returns>
        public ControlFormulaResult ControlFormula(VDispenser pDrv)
        {
            try
            {
                return Utilities.ControlFormula(this, pDrv);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		/// <summary>
		/// Método para obtener la cantidad de componentes de la fórmula que son de determinado tipo
		/// </summary>
		/// <param name="pType"></param>
		/// <returns></returns>
		public int GetDispensingTypeComponentsCount(E_DispensingType pType)
		{
            try
            {
                int wRet = 0;
                int i = 0;
                E_DispensingType wCompType;

                for (i = 0; i < this.Count; i++)
                {
                    // A component's own dispensing type overrides the formula's type unless it is
                    // NotSet.
                    wCompType = _DispensingType;

                    if (this[i] != null && this[i].DispensingType != E_DispensingType.NotSet)
                    {
                        wCompType = this[i].DispensingType;
                    }

                    if(wCompType != E_DispensingType.Combined)
                    {
                        if (this[i] != null && (this[i].DispensingType == pType || (this[i].DispensingType == E_DispensingType.NotSet && this.DispensingType == pType)))
                        {
                            wRet++;
                        }
                    }
                    else
                    {
                        // A combined component counts as volumetric when it was dispensed
                        // combined, and as gravimetric otherwise. For any other requested type it
                        // is not counted.
                        switch(pType)
                        {
                            case E_DispensingType.Volumetric:
                                if(this[i].iCombinedDispensed || this[i].DispensingType == E_DispensingType.Volumetric)
                                {
                                    wRet++;
                                }
                                break;
                            case E_DispensingType.Gravimetric:
                                if(!this[i].iCombinedDispensed || this[i].DispensingType == E_DispensingType.Gravimetric)
                                {
                                    wRet++;
                                }
                                break;
                        }
                    }
                }
                return wRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		/// <summary>
		/// CUT.
		/// 
		/// Método para generar una submrcula de la fórmula que contenga sólo los componentes referidos a un dispensador en concreto.
		/// </summary>
		/// <param name="pDispenserIndex"></param>
		/// <returns></returns>
		public DispensingFormula GetSubFormula(int pDispenserIndex)
		{
            try
            {
                DispensingFormula wRet = new DispensingFormula(this.DispensingType);

                wRet.Information = (DispensingFormulaInformation)this.Information.Clone();
                wRet.CurrentCan = this.CurrentCan;
                wRet.TotalCans = this.TotalCans;

                for (int i = 0; i < this.Count; i++)
                {
                    DispensingFormulaComp wComp = (DispensingFormulaComp)this[i].Clone();
                    // This keeps the position in this formula so results on the sub-formula can be
                    // mapped back.
                    wComp.ParentFormulaIndex = i;
                    wComp.DispensersReferement = new List<DispensingFormulaDispensersReferement>();

                    // A component with no dispenser referements goes whole into every sub-formula.
                    // One whose referements all name other dispensers is left out.
                    if (this[i].DispensersReferement == null || this[i].DispensersReferement.Count == 0)
                    {
                        wRet.Add(wComp);
                    }
                    else
                    {
                        for (int j = 0; j < this[i].DispensersReferement.Count; j++)
                        {

                            if (this[i].DispensersReferement[j].DispenserIndex == pDispenserIndex)
                            {
                                // The requested quantity becomes that dispenser's share, and the
                                // dispensed amount starts again from zero.
                                wComp.ReqQty = this[i].DispensersReferement[j].ReqQty;
                                wComp.DispQty = 0;

                                if (this[i].DispensersReferement[j].MaximumTolerance != null)
                                {
                                    wComp.MaximumTolerance = this[i].DispensersReferement[j].MaximumTolerance;
                                }

                                if (this[i].DispensersReferement[j].Code != null && this[i].DispensersReferement[j].Code != "")
                                {
                                    wComp.ColorantCode = this[i].DispensersReferement[j].Code;
                                }

                                // This writes into the referement of this formula, not of the
                                // copy, so it records where the component sits in the sub-formula
                                // being built.
                                this[i].DispensersReferement[j].DispenserFormulaIndex = wRet.Count;
                                wRet.Add(wComp);
                            }
                        }
                    }
                }

                // Callers get null rather than an empty formula when nothing applies to the
                // dispenser.
                if (wRet.Count <= 0)
                {
                    wRet = null;
                }

                return wRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		/// <summary>
		/// Resetea todos las marcas que indican si un aditivo se ha dispensado combinado con otro.
		/// </summary>
		public void ResetCombinedFlags()
		{
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    this[i].iCombinedDispensed = false;
                    // Multi-canister components also carry the flag on each canister, and both
                    // levels are reset.
                    if (this[i].IsMultiCanister)
                    {
                        for (int j = 0; j < this[i].CanisterList.Count; j++)
                        {
                            this[i].CanisterList[j].iCombinedDispensed = false;
                        }
                    }
                }
            }
            catch { }
		}

		public new void Clear()
		{
			base.Clear();
			// Bookmarks are indexes into this list, so they are cleared with it.
			_OrderBookMark.Clear();
		}

		public new int Count
		{
			get{return base.Count;}
		}

		public DispensingFormulaComp GetItem(int pIndex)
		{
			return base[pIndex];
		}

		public void SetItem(DispensingFormulaComp pComp, int pIndex)
		{
			base[pIndex] = pComp;
		}

		public void AddItem(DispensingFormulaComp pComp)
		{
			this.Add(pComp);
		}

		public void AddItemValues(string pColorantCode, double pReqQty, bool pReqByWeight)	
		{
            try
            {
                DispensingFormulaComp wComp = new DispensingFormulaComp(pColorantCode, pReqQty, pReqByWeight);
                Add(wComp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		public void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, bool pUseFixedSpeed, double pFixedSpeed)
		{
            try
            {
                DispensingFormulaComp wComp = new DispensingFormulaComp();
                wComp.Circuit = pCircuit;
                wComp.DispensingType = this._DispensingType;
                wComp.ReqQty = pReqQty;
                wComp.ReqByWeight = pReqByWeight;
                wComp.Sw = pSw;
                wComp.UseFixedSpeed = pUseFixedSpeed;
                wComp.FixedSpeed = pFixedSpeed;
                Add(wComp);
                wComp = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		public void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw)
		{
            try
            {
                AddItemValues(pCircuit, pReqQty, pReqByWeight, pSw, false, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		public void AddItemValues(int pCircuit, double pReqQty, bool pReqByWeight, double pSw, DispensingTolerance pAdviseTolerance, DispensingTolerance pMaximumTolerance)
		{
            try
            {
                DispensingFormulaComp wComp = new DispensingFormulaComp();
                wComp.Circuit = pCircuit;
                wComp.DispensingType = this._DispensingType;
                wComp.ReqQty = pReqQty;
                wComp.ReqByWeight = pReqByWeight;
                wComp.Sw = pSw;
                wComp.AdviseTolerance = pAdviseTolerance;
                wComp.MaximumTolerance = pMaximumTolerance;
                wComp.UseFixedSpeed = false;
                wComp.FixedSpeed = 0;
                Add(wComp);
                wComp = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		public void RemoveItem(int pIndex)
		{
			RemoveAt(pIndex);
		}

		/// <summary>
		/// Guarda en OriginalIndex el índice original de cada elemento
		/// </summary>
		public void SetOrginalIndexes()
		{
			try
			{
				for(int i = 0;i < this.Count;i++)
				{
					this[i].OriginalIndex = i;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Para ordenar el formulado por ReqQty
		/// </summary>
		/// <param name="pSortingMode"></param>
		/// <returns></returns>
		public bool SortByReqQty(E_SortingMode pSortingMode)
		{
			bool wRet = false;
			try
			{
				// Bottle tags are assigned before sorting, so each component keeps the range it
				// had by its original position once the order changes.
				ArrangeOrderBookMark();
				if(pSortingMode == E_SortingMode.Ascendent)
				{				
					this.Sort(DispensingFormulaComp.CompareByReqQtyASC);
				}
				else if(pSortingMode == E_SortingMode.Descendent)
				{
					this.Sort(DispensingFormulaComp.CompareByReqQtyDESC);
				}
				wRet = true;
			}
			catch
			{
				wRet = false;
			}
			return wRet;
		}


		/// <summary>
		/// Guardamos en botes el bote al que se refieren
		/// </summary>
		public void ArrangeOrderBookMark()
		{
			try
			{
				// Every tag is cleared first, so with no bookmarks all items end up referring to
				// 0.
				for(int i = 0; i < this.Count;i++)
				{
					this[i].ReferredOrderBookMark = 0;
				}

				if(_OrderBookMark != null && _OrderBookMark.Count > 0)
				{
					// This sorts the stored bookmark list in place, so callers see it reordered
					// afterwards. A duplicate mark yields an empty range, and a mark past Count is
					// cut off by the bound check below.
					_OrderBookMark.Sort();

					int wBottle = 0;
					for(int i = 0; i < _OrderBookMark.Count;i++)
					{
						// Each item is tagged with the start index of the bookmark range it falls
						// in, not with a bottle counter. Example: marks {5, 2} and 7 items sort to
						// {2, 5}, so items 0-1 get 0, items 2-4 get 2 and items 5-6 get 5.
						for(int j = wBottle; j < _OrderBookMark[i] ;j++)
						{
							if(j < this.Count)
							{
								this[j].ReferredOrderBookMark = wBottle;
							}
						}

						wBottle = _OrderBookMark[i];
					}

					// Items after the last mark belong to the last range. If that mark is at or
					// beyond Count, this loop does nothing.
					for(int j = wBottle; j < this.Count ;j++)
					{
						this[j].ReferredOrderBookMark = wBottle;
					}
				}
				

			}
			catch(Exception ex)
			{
					throw ex;
			}
		}

	
		#endregion

		#region ICloneable Members

        /// <summary>
        /// Para clonar una fórmula (deberá ser usado en los módulos que la necesiten).
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            try
            {
                DispensingFormula wFormula = new DispensingFormula(_DispensingType);

                wFormula._IsPurgeFormula = _IsPurgeFormula;
                wFormula._ID = _ID;

                wFormula._IsCorrection = _IsCorrection;
                wFormula._CurrentCan = _CurrentCan;
                wFormula._TotalCans = _TotalCans;

                if (this.Information != null)
                {
                    wFormula.Information = (DispensingFormulaInformation)this.Information.Clone();
                }

                for (int i = 0; i < this.Count; i++)
                {
                    wFormula.Add((DispensingFormulaComp)this[i].Clone());
                }

                // Bookmarks are copied one by one, so sorting the clone's bookmark list does not
                // reorder this one. NowDispensing is not copied and starts empty in the clone.
                for (int i = 0; i < this._OrderBookMark.Count; i++)
                {
                    wFormula.OrderBookMark.Add(_OrderBookMark[i]);
                }
                return wFormula;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Para clonar una fórmula (deberá ser usado en los módulos que la necesiten).
        /// Hace un shallow copy
        /// </summary>
        /// <returns></returns>
        public DispensingFormula MemberwiseClone()
        {
            // This is a shallow copy: Information, NowDispensing and the bookmark list are the
            // same instances in both objects.
            return (DispensingFormula)base.MemberwiseClone();
        }

		#endregion
	}

	[Serializable, Guid("1D56A3E8-ABCD-6969-920E-E72A21276A69"), ClassInterface(ClassInterfaceType.None)]
	public class DispensingFormulaReport : DispensingFormula, ComDispensingFormulaReportInterface
	{
		#region attributes

		
		private E_DispenseResult _eResult;
		private IGetStatusResult _LastStatus;

		//se puede utilizar para guardar algún valor soportado por el dispensador que queramos guardar, para comprobaciones, etc.
		//TAU (número de tau) o GISS (número de dispensación global).
		private int _AuxInformation1;

		//Cantidad total dispensada
		private double _TotalDispG;

		//True indica que _TotalDispG es dato real recogido de la báscula
		private bool _IsTotalFromScale;



		private List<TotalDispensedDispenserReferement> _TotalDispenserReferement;


		#endregion
		#region constructors

		public DispensingFormulaReport()
		{
		}

		/// <summary>
		/// Constructor que rellena los datos de la fórmula PADRE (pFormula) en el objeto.
		/// </summary>
		/// <param name="pFormula"></param>
		public DispensingFormulaReport(DispensingFormula pFormula)
		{
			GetFromFormula(pFormula);
		}

		#endregion
		#region methods

		/// <summary>
		/// Devuelve el peso específico real de la fórmula, cálculado según los valores DispML y DispG.
		/// 
		/// Cuidado con los botes.. si las cantidades son parciales no devolverá un buen resultado.
		/// </summary>
		/// <returns></returns>
		public double GetFormulaRealSW()
		{
            try
            {
                double wRet = 0;
                double wG = 0, wML = 0;

                for (int i = 0; i < this.Count; i++)
                {
                    wG += this[i].DispG;
                    wML += this[i].DispMl;
                }

                // This is the same fallback as the theoretical SW, but it uses dispensed amounts.
                // A report with nothing dispensed reads 1.
                if (wML > 0)
                {
                    wRet = wG / wML;
                }
                else
                {
                    wRet = 1;
                }
                return wRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}


		/// <summary>
		/// Para rellenar los datos propios de la fórmula y sus componentes según los de otra.
		/// No vale para los de referencias a otros dispensadores.
		/// </summary>
		/// <param name="pFormula"></param>
		/// <returns></returns>
		public bool GetFromFormula(DispensingFormula pFormula)
		{
            bool wRet = false;
            try
            {
                this.DispensingType = pFormula.DispensingType;
                this.ID = pFormula.ID;
                this.CurrentCan = pFormula.CurrentCan;
                this.TotalCans = pFormula.TotalCans;

                // Clear also empties the bookmarks, and they are not copied from pFormula. Purge
                // and correction flags are not copied either.
                this.Clear();

                if (pFormula.Information != null)
                {
                    this.Information = (DispensingFormulaInformation)pFormula.Information.Clone();
                }

                for (int i = 0; i < pFormula.Count; i++)
                {
                    this.Add((DispensingFormulaComp)pFormula[i].Clone());
                }

                // Dispensed and previous amounts are zeroed after copying, so a report built from
                // a formula starts with nothing dispensed.
                this.ResetDispensedQty();


                wRet = true;
            }
            catch
            {
                wRet = false;
            }
            return wRet;
		}

		/// <summary>
		/// Para obtener una fracción de la fórmula con la cantidad que falta por pesar.
		/// </summary>
		/// <returns></returns>
		public DispensingFormula GetCorrectionFormula()
		{
            try
            {
                DispensingFormula wCorrectionFormula = new DispensingFormula(this.DispensingType);

                wCorrectionFormula.IsCorrection = true;
                // A correction formula always starts with ID 0 and is marked as a correction.
                wCorrectionFormula.ID = 0;

                if (this.Information != null)
                {
                    wCorrectionFormula.Information = (DispensingFormulaInformation)this.Information.Clone();

                    // The three string lists are rebuilt as new lists, so editing the correction
                    // formula's information leaves this report's lists untouched.
                    wCorrectionFormula.Information.SelectionList = new List<string>();

                    wCorrectionFormula.Information.SelectionList.Clear();
                    for (int st = 0; st < this.Information.SelectionList.Count; st++)
                    {
                        wCorrectionFormula.Information.SelectionList.Add(this.Information.SelectionList[st]);
                    }

                    wCorrectionFormula.Information.KeyList = new List<string>();

                    wCorrectionFormula.Information.KeyList.Clear();
                    for (int kst = 0; kst < this.Information.KeyList.Count; kst++)
                    {
                        wCorrectionFormula.Information.KeyList.Add(this.Information.KeyList[kst]);
                    }

                    wCorrectionFormula.Information.NoteList = new List<string>();

                    wCorrectionFormula.Information.NoteList.Clear();
                    for (int nst = 0; nst < this.Information.NoteList.Count; nst++)
                    {
                        wCorrectionFormula.Information.NoteList.Add(this.Information.NoteList[nst]);
                    }
                }

                for (int i = 0; i < this.Count; i++)
                {
                    // Only components that are out of tolerance and under-dispensed are corrected.
                    // Over-dispensed ones are never added, because nothing can be taken back.
                    // Example: required 10 and dispensed 7 gives a correction of 3 with dispensed
                    // 0.
                    if (!this[i].IsInTolerance() && this[i].ReqQty > this[i].DispQty)
                    {
                        DispensingFormulaComp wComp = (DispensingFormulaComp)this[i].Clone();

                        #region SET DISPENSERS REFERENMCES INFORMTION
                        if (wComp.DispensersReferement != null)
                        {
                            // The loop walks backwards so RemoveAt does not shift entries that are
                            // still to be visited. A referement is dropped when it is within
                            // tolerance or already at or above its request.
                            for (int j = wComp.DispensersReferement.Count - 1; j >= 0; j--)
                            {
                                if (wComp.DispensersReferement[j].IsInTolerance())
                                {
                                    wComp.DispensersReferement.RemoveAt(j);
                                }
                                else if (wComp.DispensersReferement[j].ReqQty > wComp.DispensersReferement[j].DispQty)
                                {
                                    wComp.DispensersReferement[j].ReqQty -= wComp.DispensersReferement[j].DispQty;
                                    wComp.DispensersReferement[j].DispQty = 0;
                                }
                                else
                                {
                                    wComp.DispensersReferement.RemoveAt(j);
                                }
                            }
                        }
                        #endregion

                        wComp.ReqQty -= wComp.DispQty;
                        wComp.DispQty = 0;
                        wCorrectionFormula.Add(wComp);
                    }
                }

                return wCorrectionFormula;

            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		/// <summary>
		/// Devuelve true si lo dispensado está dentro de lo inicialmente requerido (se usa con el tema de las toleranaces indicadas en la fórmula).
		/// </summary>
		/// <returns></returns>
		public bool IsInTolerance()
		{
            try
            {
                return IsInTolerance(E_ToleranceCalculationType.OnlyPercent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		/// <summary>
		/// Devuelve true si lo dispensado está dentro de lo inicialmente requerido (se usa con el tema de las toleranaces indicadas en la fórmula).
		/// </summary>
		/// <returns></returns>
		public bool IsInTolerance(E_ToleranceCalculationType pType)
		{
            try
            {
                bool wRet = false;

                // With a scale total, tolerance is checked once on the sum, not per component.
                // Example: ReqG 10 with a 0.5 g tolerance plus ReqG 5 with none gives a window of
                // 14.5 to 15.5 g for the weighed total.
                if (_IsTotalFromScale)
                {
                    double wMin = 0;
                    double wMax = 0;

                    for (int i = 0; i < this.Count; i++)
                    {
                        if (this[i].MaximumTolerance != null)
                        {
                            // Each term is rounded to 3 decimals before summing, so the window is
                            // built from milligram-rounded values.
                            double wFinalTolGrams = Math.Round(this[i].MaximumTolerance.GetToleranceG(this[i].ReqG, pType), 3);

                            wMin += Math.Round(this[i].ReqG - wFinalTolGrams, 3);
                            wMax += Math.Round(this[i].ReqG + wFinalTolGrams, 3);
                        }
                        else
                        {
                            wMin += Math.Round(this[i].ReqG, 3);
                            wMax += Math.Round(this[i].ReqG, 3);
                        }
                    }

                    double wRealGrams = Math.Round(this.TotalDispG, 3);

                    wRet = (wRealGrams >= wMin && wRealGrams <= wMax);
                }
                else
                {
                    // Without a scale total, every component must pass, and the check stops at the
                    // first failure. An empty formula counts as in tolerance.
                    wRet = true;

                    for (int i = 0; (i < this.Count && wRet != false); i++)
                    {
                        wRet = this[i].IsInTolerance(pType);
                    }
                }

                return wRet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		#endregion

		#region properties

		public E_DispenseResult eResult
		{
			get{return _eResult;}
			set{_eResult = value;}
		}
		
		public IGetStatusResult LastStatus
		{
			get{return _LastStatus;}
			set{_LastStatus = value;}
		}

		/// <summary>
		/// True si todas las pistolas de todos sus componentes ya han reportado
		/// </summary>
		public bool AllDispensersReported
		{
			get
			{
                try
                {
                    bool wRet = true;

                    for (int i = 0; i < this.Count && wRet != false; i++)
                    {
                        if (this[i].DispensersReferement != null)
                        {
                            // A component with no referement list is skipped, so a formula with
                            // none reports true. The scan stops at the first dispenser that has
                            // not reported.
                            for (int j = 0; j < this[i].DispensersReferement.Count && wRet != false; j++)
                            {
                                wRet = this[i].DispensersReferement[j].HasDispensed;
                            }
                        }
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}
		}

		/// <summary>
		/// Se puede utilizar para guardar algún valor soportado por el dispensador que queramos guardar, para comprobaciones, etc.
		/// TAU (número de tau) o GISS (número de dispensación global).
		/// </summary>
		public int AuxInformation1
		{
            get { return _AuxInformation1; }
            set { _AuxInformation1 = value; }
		}

		/// <summary>
		/// Cantidad total dispensada
		/// </summary>
		public double TotalDispG
		{
			get
			{
				double wRet = 0;

				// The stored scale total is used only while IsTotalFromScale is set. Otherwise the
				// setter's value is ignored and the sum of component grams is returned.
				if(_IsTotalFromScale)
				{
					wRet = _TotalDispG;
				}
				else
				{
					for(int i = 0; i < Count;i++)
					{
						wRet += this[i].DispG;
					}
				}
				return wRet;
			}	
			set{_TotalDispG = value;}
		}

		public double TotalDispMl
		{
			get
			{
                try
                {
                    double wRet = 0;

                    if (_IsTotalFromScale)
                    {
                        // The scale grams are turned into ml with the real SW from the dispensed
                        // components. If no volume has been dispensed, that SW is 1 and ml equals
                        // grams.
                        wRet = this.TotalDispG / this.GetFormulaRealSW();
                    }
                    else
                    {
                        for (int i = 0; i < Count; i++)
                        {
                            wRet += this[i].DispMl;
                        }
                    }
                    return wRet;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
			}	
		}

		/// <summary>
		/// True indica que _TotalDispG es dato real recogido de la báscula
		/// </summary>
		public bool IsTotalFromScale
		{
			get{return _IsTotalFromScale;}
			set{_IsTotalFromScale = value;}
		}



		/// <summary>
		/// Contiene las cantidades totales dispensadas por dispensador.
		/// </summary>
		public List<TotalDispensedDispenserReferement> TotalDispenserReferement
		{
			get{return _TotalDispenserReferement;}
			set{_TotalDispenserReferement = value;}
		}


		#endregion

		#region ICloneable Members

		/// <summary>
		/// Para clonar una fórmula (deberá ser usado en los módulos que la necesiten).
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
            try
            {
                DispensingFormulaReport wFormula = new DispensingFormulaReport();

                wFormula.DispensingType = this.DispensingType;
                wFormula.IsPurgeFormula = this.IsPurgeFormula;
                wFormula.ID = this.ID;

                wFormula.IsCorrection = this.IsCorrection;
                wFormula.CurrentCan = this.CurrentCan;
                wFormula.TotalCans = this.TotalCans;

                if (this.Information != null)
                {
                    wFormula.Information = (DispensingFormulaInformation)this.Information.Clone();
                }

                for (int i = 0; i < this.Count; i++)
                {
                    wFormula.Add((DispensingFormulaComp)this[i].Clone());
                }

                for (int i = 0; i < this.OrderBookMark.Count; i++)
                {
                    wFormula.OrderBookMark.Add(this.OrderBookMark[i]);
                }

                wFormula.eResult = this._eResult;
                wFormula.LastStatus = this._LastStatus;
                wFormula.AuxInformation1 = this._AuxInformation1;
                // The raw field is copied rather than the property, so a clone keeps the stored
                // scale total instead of freezing the component sum into it.
                wFormula.TotalDispG = this._TotalDispG;
                wFormula.IsTotalFromScale = this._IsTotalFromScale;

                // The per-dispenser totals list is assigned, not copied, so the clone and this
                // report share one list instance.
                wFormula.TotalDispenserReferement = this._TotalDispenserReferement;

                return wFormula;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		#endregion

	}
}
