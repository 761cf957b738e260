/*
 * Describes one purge step: a volume in ml, a fixed speed percentage, a repetition count and
 * optional fixed forward and reverse step counts. GetDispensingFormulaComp turns the step into a
 * dispensing component for the circuit reached through its parent cycle and that cycle's parent
 * settings. PurgeStepList calls it once per repetition when building a purge formula.
 */
using System;
using System.Timers;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security.AccessControl;
using System.Security.Principal;

using SelbeBex;
using HERO_UnitText;

namespace VelvoVex
{
    #region PurgeStep
    [Serializable()]
    public class PurgeStep : IPurgeStep
    {
        #region Delegates
        #endregion Delegates
        #region Declaration, Instantiation
        protected double _Ml;
        protected double _SpeedPerc;
        /// <summary>
        /// Owning cycle, set by PurgeStepList.Add and Insert and needed by
        /// GetDispensingFormulaComp.
        /// </summary>
        protected IPurgeStepList _Parent;
        protected string _Name;
        protected int _Times;
        protected bool _UseFixedSteps;
        protected int _FixedStepsForward;
        protected int _FixedStepsReverse;

        public PurgeStep()
            : this(null)
        {
        }
        /// <summary>
        /// Defaults are an empty name, 1 ml, speed 0 and one repetition, with fixed steps off.
        /// </summary>
        public PurgeStep(IPurgeStepList pParent)
            : this(pParent, "", 1, 0, 1)
        {
        }
        public PurgeStep(IPurgeStepList pParent, string pName, double pMl, double pSpeedPerc, int pTimes)
            : this(pParent, pName, pMl, pSpeedPerc, pTimes, false, 0, 0)
        {
        }
        /// <summary>
        /// Assigns fields directly, so the range checks in the SpeedPerc and Times setters do not
        /// apply here. For example, a Times of 0 passed in makes the step produce no components.
        /// </summary>
        public PurgeStep(IPurgeStepList pParent, string pName, double pMl, double pSpeedPerc, int pTimes, bool pUseFixedSteps, int pFixedStepsForward, int pFixedStepsReverse)
        {
            this._Parent = pParent;
            this._Name = pName;
            this._Ml = pMl;
            this._SpeedPerc = pSpeedPerc;
            this._Times = pTimes;

            this._UseFixedSteps = pUseFixedSteps;
            this._FixedStepsForward = pFixedStepsForward;
            this._FixedStepsReverse = pFixedStepsReverse;
        }
        #endregion Declaration, Instantiation
        #region Properties
        public virtual double Ml
        {
            get
            {
                return this._Ml;
            }
            set
            {
                this._Ml = value;
            }
        }
        public virtual double SpeedPerc
        {
            get
            {
                return this._SpeedPerc;
            }
            set
            {
                // Values outside 0 to 100 are ignored and the previous value is kept.
                if (value >= 0 && value <= 100)
                {
                    this._SpeedPerc = value;
                }
            }
        }
        [XmlIgnore()]
        public virtual IPurgeStepList Parent
        {
            get
            {
                return this._Parent;
            }
            set
            {
                this._Parent = value;
            }
        }
        public virtual string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        public virtual int Times
        {
            get
            {
                return this._Times;
            }
            set
            {
                // Zero or negative counts are ignored and the previous count is kept.
                if (value > 0)
                {
                    this._Times = value;
                }
            }
        }
        public virtual bool UseFixedSteps
        {
            get
            {
                return this._UseFixedSteps;
            }
            set
            {
                this._UseFixedSteps = value;
            }
        }
        public virtual int FixedStepsForward
        {
            get
            {
                return this._FixedStepsForward;
            }
            set
            {
                this._FixedStepsForward = value;
            }
        }
        public virtual int FixedStepsReverse
        {
            get
            {
                return this._FixedStepsReverse;
            }
            set
            {
                this._FixedStepsReverse = value;
            }
        }

        #endregion Properties
        #region Metodos Estáticos
        #endregion Metodos Estáticos
        #region Methods
        /// <summary>
        /// Shallow copy: the clone still points at the old Parent until it is added to another
        /// list.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
        /// <summary>
        /// Needs both Parent and Parent.Parent, otherwise a NullReferenceException is rethrown. The
        /// component always uses a fixed speed taken from SpeedPerc and is marked as a purge
        /// component.
        /// </summary>
        public virtual DispensingFormulaComp GetDispensingFormulaComp()
        {
            try
            {
                DispensingFormulaComp vResult = new DispensingFormulaComp(this._Parent.Parent.Circuit, this.Ml, false);
                vResult.UseFixedSpeed = true;
                vResult.FixedSpeed = this.SpeedPerc;
                vResult.IsPurgeComp = true;
                vResult.UseFixedSteps = this.UseFixedSteps;
                vResult.FixedStepsForward = this.FixedStepsForward;
                vResult.FixedStepsReverse = this.FixedStepsReverse;
                return vResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion Methods
    }
    #endregion PurgeStep
}
